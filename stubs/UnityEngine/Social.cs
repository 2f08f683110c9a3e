// Stand-in for the Unity engine's Social API: the local user signs in at once on the active platform;
// reported scores and achievement progress are kept, and the Show...UI calls print them.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
	}

	public class LocalUser
	{
		public bool authenticated;

		public void Authenticate(Action<bool> a_callback)
		{
			// Sign-in succeeds whenever any platform is set; in Unity the platform itself decides,
			// and Social.Active never reads null there, falling back to a default platform.
			authenticated = Social.Active != null;
			a_callback(authenticated);
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active;
		public static LocalUser localUser = new LocalUser();
		public static SortedDictionary<string, long> scores = new SortedDictionary<string, long>();
		public static SortedDictionary<string, double> achievements = new SortedDictionary<string, double>();

		internal static void reset()
		{
			Active = null;
			localUser = new LocalUser();
			scores.Clear();
			achievements.Clear();
		}

		public static void ReportScore(long a_score, string a_board, Action<bool> a_callback)
		{
			scores[a_board] = a_score;
			a_callback(true);
		}

		public static void ReportProgress(string a_achievement, double a_progress, Action<bool> a_callback)
		{
			achievements[a_achievement] = a_progress;
			a_callback(true);
		}

		public static void ShowLeaderboardUI()
		{
			Console.WriteLine("leaderboards:");
			foreach (KeyValuePair<string, long> score in scores) {
				Console.WriteLine("  " + score.Key + " " + score.Value);
			}
		}

		public static void ShowAchievementsUI()
		{
			Console.WriteLine("achievements:");
			foreach (KeyValuePair<string, double> achievement in achievements) {
				Console.WriteLine("  " + achievement.Key + " " + achievement.Value.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) + "%");
			}
		}
	}
}
