/*
 * Checks the menu scene end to end by driving a fresh player through Session. Each test starts
 * from its own prefs and sends text commands such as wait, click, touch and call. It then asserts
 * on the printed scene dump, on console lines the player writes, or on engine and singleton state.
 * Timing matters throughout, so most tests wait 1 before acting.
 */
using System.IO;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Session;

public class MenuTests
{
	/// <summary>
	/// True when the lock image, the third child of the world's jacket, is enabled.
	/// </summary>
	private static bool locked(int a_world)
	{
		return find("word" + a_world + "Jacket").transform.GetChild(2).GetComponent<Image>().enabled;
	}

	[Fact]
	public void menuOpensWithNamesBestsLocksAndLastWorld()
	{
		start("hsMonde1=1600 nbParties=20");
		// Before the first second the black image is still present; it has gone by the next check.
		Assert.Contains("New Game Object [image #000000", run("show"));
		string screen = run("wait 1; show");
		Assert.DoesNotContain("New Game Object", screen);
		Assert.Contains("word1Jacket\n      name \"Dropone\"\n      score \"1600m\"\n      lock [image off]", screen);
		// World 3 sits 812 to the right, two jacket widths of 406, with an empty score and its
		// lock on because no best is stored for world 2.
		Assert.Contains("word3Jacket (812, 0)\n      name \"Splitus\"\n      score \"\"\n      lock [image]", screen);
		Assert.Contains("name \"Coming soon!\"", screen);
		Assert.Contains("playing: menu music;", screen);
		Assert.Contains("jacketContainer (0, 42)", screen);

		// A best of 1600 opens world 4, so this plays it and returns home; the carousel then
		// stands at 406 instead of the 0 a fresh menu shows.
		run("click word4Jacket; wait 1; call pauseHomeButton; wait 1");
		Assert.Contains("jacketContainer (406, 42)", run("show"));
	}

	[Fact]
	public void startUpRunsOnceAfterTheFirstFadeIn()
	{
		start();
		// Nothing is scheduled 0.2 seconds in. After one more second, every pending notification
		// has been cancelled and three new ones are set for 1, 4 and 15 days.
		Assert.DoesNotContain("notification", run("wait 0.2"));
		string output = run("wait 1");
		Assert.Matches("notifications: all cancelled\nnotification in 1 days: [^\n]*: Your tower is waiting for you!\nnotification in 4 days: [^\n]*: Come back and beat your best height!\nnotification in 15 days: [^\n]*: New heights are waiting: come and stack!\n", output);
		Assert.True(Chartboost.hasInterstitial(CBLocation.HomeScreen) && Chartboost.hasRewardedVideo(CBLocation.HomeScreen));
		Assert.Equal(new[] { "noads" }, AndroidInAppPurchaseManager.instance.products);
		Assert.True(Social.localUser.authenticated);

		// Coming back to the menu from a game must not run this start-up a second time.
		Assert.DoesNotContain("notification", run("click word1Jacket; wait 1; call homeButton; wait 2"));
	}

	[Fact]
	public void swipeMovesTheCarouselAndTheTapAfterItIsIgnored()
	{
		start();
		// Dragging from the middle to 0.2 of the width moves the carousel one jacket left, and the
		// click right after the release must not open world 1.
		run("wait 1; touch 0.5 0.5; touch 0.2 0.5; wait 0.1; release; click word1Jacket; wait 1");
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.Contains("jacketContainer (-406, 42)", run("show"));
	}

	[Fact]
	public void carouselStopsAtWorldFiveAndAtTheFutureJacket()
	{
		start();
		run("wait 1");
		// Four rightward swipes are made, but the carousel stops after two steps, at 812 = 2 ×
		// 406.
		for (int i = 0; i < 4; i++) {
			run("touch 0.5 0.5; touch 0.8 0.5; wait 0.1; release; wait 0.2");
		}
		Assert.Contains("jacketContainer (812, 42)", run("show"));
		// Leftward swipes stop at -2436, six jackets of 406 past world 1.
		for (int i = 0; i < 10; i++) {
			run("touch 0.5 0.5; touch 0.2 0.5; wait 0.1; release; wait 0.2");
		}
		Assert.Contains("jacketContainer (-2436, 42)", run("show"));
	}

	[Fact]
	public void unlockedWorldOpens()
	{
		start();
		run("wait 1; click word1Jacket");
		// The click plays a sound at once, and the level loads about half a second later.
		Assert.True(ManagerAudio.instance.bonus1.isPlaying);
		Assert.Equal("menu", Application.loadedLevelName);
		run("wait 0.5");
		Assert.Equal("world1", Application.loadedLevelName);
	}

	[Fact]
	public void lockedWorldTellsWhatUnlocksIt()
	{
		// A best of exactly 1500 is not enough, since unlocking needs a best over 1500.
		start("hsMonde1=1500");
		run("wait 1; click word2Jacket; wait 1");
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.Equal("Reach 1500m in Dropone to unlock this world!", text("unlockText"));
		// Hiding the message first lets the next click reach world 5, whose text names the world
		// that opens it.
		run("call hide unlockContainer; click word5Jacket");
		Assert.Equal("Reach 1500m in Multigone to unlock this world!", text("unlockText"));
	}

	[Theory]
	[InlineData(1, new[] { 2, 4 })]
	[InlineData(2, new[] { 3 })]
	[InlineData(4, new[] { 5 })]
	[InlineData(3, new[] { 6 })]
	[InlineData(6, new[] { 7 })]
	[InlineData(7, new[] { 8 })]
	public void aBestOver1500UnlocksTheNextWorlds(int a_world, int[] a_unlocked)
	{
		// Each row stores a best of 1501 in one world, and every world from 2 to 8 must then be
		// locked unless listed. For example, a best in world 1 opens worlds 2 and 4 and leaves 3,
		// 5, 6, 7 and 8 locked.
		start("hsMonde" + a_world + "=1501");
		run("wait 1");
		for (int world = 2; world <= 8; world++) {
			Assert.Equal(System.Array.IndexOf(a_unlocked, world) < 0, locked(world));
		}
	}

	[Fact]
	public void soundOffIsKeptAcrossRuns()
	{
		start();
		run("wait 1; click audioButton");
		Assert.False(ManagerAudio.instance.music.isPlaying);
		Assert.Contains("audioButton [off]\n    audioImage [image sound_off]", run("show"));
		// The choice is written to the prefs file, which restart reads back.
		Assert.Contains("isAudioOff=1", File.ReadAllText(prefs));

		restart();
		run("wait 1; click word1Jacket");
		// After a restart on the same prefs, neither the music nor the world's click sound plays.
		Assert.False(ManagerAudio.instance.music.isPlaying || ManagerAudio.instance.bonus1.isPlaying);
		Assert.Contains("audioButton [off]", run("show"));
		run("click audioButton");
		Assert.True(ManagerAudio.instance.music.isPlaying);
	}

	[Fact]
	public void helpOpensWorldOneWithItsHelp()
	{
		start("nbParties=20");
		run("wait 1; call help_button; wait 1");
		Assert.Equal("world1", Application.loadedLevelName);
		Assert.NotNull(find("helpContainer"));
	}

	[Fact]
	public void achievementsAndLeaderboardShowWhatWasReported()
	{
		start();
		// Plays one game of world 1 to its end so that scores get reported before the buttons are
		// tried.
		run("wait 1; click word1Jacket; wait 1; call hideHelp; wait 5; call validateGameButton; wait 6; call homeButton; wait 1");
		string output = run("call achievements_button; call leaderboard_button");
		Assert.Contains("achievements:\n  ACHIEVEMENT_ID_1 ", output);
		// The leaderboard shows the best height stored for world 1 by the game just played.
		Assert.Contains("leaderboards:\n  LEADERBOARD_ID_1 " + MySingletonCenter.instance.getHsWorld(1) + "\n", output);
	}

	[Fact]
	public void purchaseIsUnavailableAndRestoreFindsNothing()
	{
		start();
		run("wait 1");
		// Buying fails with a message and changes nothing: the full version flag stays false and
		// world 2 stays locked.
		Assert.Matches("message box: [^\n]*: Purchase unavailable\\. Please try again later\\.", run("call launchFullVersionInAppPuchase; wait 1"));
		Assert.False(MySingletonCenter.instance.isFullVersion);
		Assert.True(locked(2));

		run("call restore; wait 0.1");
		// Restoring briefly shows the overlay; once it has gone, the state is still unchanged.
		Assert.Contains("New Game Object", run("show"));
		run("wait 1");
		Assert.False(MySingletonCenter.instance.isFullVersion);
		Assert.True(locked(2));
	}

	[Fact]
	public void linksOpenTheirAddresses()
	{
		start();
		string output = run("wait 1; call rate_button; call like_button; call twitter_button; call more_apps");
		// The four buttons print one open line each, in click order; only the first address is
		// matched loosely.
		Assert.Matches(@"open market://details\?id=\S+\nopen https://www\.facebook\.com/belratix\nopen https://twitter\.com/BelratixGaming\nopen market://search\?q=pub:Belratix\n", output);
	}

	[Fact]
	public void creditsShowAndHide()
	{
		start();
		run("wait 1; call credit_button");
		Assert.NotNull(find("creditContainer"));
		run("call hide creditContainer");
		// GameObject.Find sees only active objects, so null means the container is no longer
		// shown.
		Assert.Null(find("creditContainer"));
	}

	[Fact]
	public void backFromAGameByPauseHomeShowsAnAd()
	{
		start("nbParties=20");
		run("wait 1; click word1Jacket; wait 1; call pauseHomeButton");
		// After 20 games, leaving by the pause menu's home button shows a home-screen interstitial
		// within a second. Leaving by the end-of-game home button right after does not.
		Assert.Contains("ad: interstitial at Home Screen", run("wait 1"));
		Assert.DoesNotContain("ad:", run("click word1Jacket; wait 1; call homeButton; wait 1"));
	}
}
