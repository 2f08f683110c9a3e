// Stand-in for Google Play Games (GooglePlayGames): activating it makes the engine stand-in's
// Social API the active platform; nothing reaches a server.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		public static PlayGamesPlatform Activate()
		{
			PlayGamesPlatform platform = new PlayGamesPlatform();
			Social.Active = platform;
			return platform;
		}
	}
}
