// Stand-in for the Chartboost ad SDK (ChartboostSDK): caching makes an ad ready at once, showing one
// prints it and uses it up, and a rewarded video closes as soon as it is shown. No ad is fetched.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation HomeScreen = new CBLocation("Home Screen");

		private string m_name;

		private CBLocation(string a_name)
		{
			m_name = a_name;
		}

		public override string ToString()
		{
			return m_name;
		}
	}

	public class Chartboost : MonoBehaviour
	{
		private static HashSet<CBLocation> m_interstitials = new HashSet<CBLocation>();
		private static HashSet<CBLocation> m_rewardedVideos = new HashSet<CBLocation>();

		public static event Action<CBLocation> didCloseRewardedVideo;

		public static void reset()
		{
			m_interstitials.Clear();
			m_rewardedVideos.Clear();
			didCloseRewardedVideo = null;
		}

		public static void cacheInterstitial(CBLocation a_location)
		{
			m_interstitials.Add(a_location);
		}

		public static bool hasInterstitial(CBLocation a_location)
		{
			return m_interstitials.Contains(a_location);
		}

		public static void showInterstitial(CBLocation a_location)
		{
			if (m_interstitials.Remove(a_location)) {
				Console.WriteLine("ad: interstitial at " + a_location);
			}
		}

		public static void cacheRewardedVideo(CBLocation a_location)
		{
			m_rewardedVideos.Add(a_location);
		}

		public static bool hasRewardedVideo(CBLocation a_location)
		{
			return m_rewardedVideos.Contains(a_location);
		}

		public static void showRewardedVideo(CBLocation a_location)
		{
			if (m_rewardedVideos.Remove(a_location)) {
				Console.WriteLine("ad: rewarded video at " + a_location);
				if (didCloseRewardedVideo != null) {
					didCloseRewardedVideo(a_location);
				}
			}
		}
	}
}
