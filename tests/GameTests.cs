/*
 * Runs the game end to end under xUnit on the stubbed engine. Each test opens the game through
 * Session's start, or through world with a world number and optional prefs text. It then advances
 * game time with run scripts made of wait, click, touch, release, call, fps and background steps,
 * or polls a condition with until. Assertions read scene objects by name, label texts, the
 * GameScene1, MySingletonCenter and ManagerAudio singletons, the prefs file, the stub's Social
 * records, and the printed text that run and log give back. Engine and Social state is static and
 * shared by every test.
 */
using System.Collections.Generic;
using System.IO;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Session;

public class GameTests
{
	/// <summary>
	/// Reads the Text on the child at a_index of the named object; it throws if the object is
	/// absent or has fewer children, so call it only once the container is known to exist.
	/// </summary>
	private static string child(string a_name, int a_index)
	{
		return find(a_name).transform.GetChild(a_index).GetComponent<Text>().text;
	}

	[Fact]
	public void helpShowsDuringTheFirstGamesThenPlayStarts()
	{
		// With no saved prefs the help shows, the timer holds at 120s and no brick falls until
		// hideHelp; after 2 s of play it reads 118s.
		start();
		run("wait 1; click word1Jacket; wait 1");
		Assert.Equal("Touch the right or left of the screen to move the brick.", find("helpItem2").transform.GetChild(1).GetComponent<Text>().text);
		Assert.Equal("120s", text("timerLabel"));
		Assert.Equal("0m", text("hauteurLabel"));
		Assert.Null(current());
		run("call hideHelp; wait 2");
		Assert.Null(find("helpContainer"));
		Assert.NotNull(current());
		Assert.Equal("118s", text("timerLabel"));
	}

	[Fact]
	public void afterNineGamesPlayStartsAtOnce()
	{
		// nbParties=9 is passed in prefs format; at that count the help is skipped, so a brick is
		// falling a second after the click.
		start("nbParties=9");
		run("wait 1; click word1Jacket; wait 1");
		Assert.Null(find("helpContainer"));
		Assert.NotNull(current());
	}

	[Fact]
	public void brickFallsAndFollowsTheFinger()
	{
		world(1);
		Bloc brick = current();
		Vector3 start = brick.transform.localPosition;
		Assert.True(start.y > 10f);
		Assert.Single(named("comet(Clone)"));
		run("wait 0.2");
		Vector3 now = brick.transform.localPosition;
		Assert.True(now.y < start.y && now.x == start.x);
		// A touch at x 0.9 of the screen pushes the brick right and one at 0.1 pushes it left,
		// each by over one unit in 0.2 s.
		run("touch 0.9 0.5; wait 0.2");
		Assert.True(brick.transform.localPosition.x > now.x + 1f);
		now = brick.transform.localPosition;
		run("touch 0.1 0.5; wait 0.2");
		Assert.True(brick.transform.localPosition.x < now.x - 1f);
		now = brick.transform.localPosition;
		// A touch near the top-right corner is expected not to move the brick, so x stays where
		// the left push left it.
		run("touch 0.97 0.97; wait 0.2; release; wait 0.2");
		Assert.Equal(now.x, brick.transform.localPosition.x);
	}

	[Fact]
	public void landedBrickStaysAndTheHeightAndCameraFollowThePile()
	{
		world(1);
		Bloc first = current();
		Assert.True(until(() => !first.isCurrent, 10));
		Assert.True(current().transform.localPosition.y > 15f);
		run("wait 1");
		// Once landed, the brick's centre rests at its half-height, to 3 decimals, and the label
		// shows height2*2*59 cut to an int; for example, height2 0.5 gives 59m.
		Assert.Equal(first.height2, first.transform.localPosition.y, 3);
		Assert.Equal((int)(first.height2 * 2 * 59) + "m", text("hauteurLabel"));
		Camera camera = MySingletonCenter.instance.camera;
		// The camera follows only as the pile grows, so it is polled, up to 60 in steps of 1,
		// until it is over one unit above camheight2.
		Assert.True(until(() => camera.transform.localPosition.y > MySingletonCenter.instance.camheight2 + 1f, 60, 1f));
	}

	[Fact]
	public void reachingTheTimerBarGivesTimeAndSpeed()
	{
		world(1);
		int start = timer();
		run("wait 2");
		// The timer loses one per second of play, so a 2 s wait takes exactly 2 off.
		Assert.Equal(start - 2, timer());
		float before = fallSpeed();
		Transform bar = named("timerBar(Clone)")[0].transform;
		int last = timer();
		// True only on a poll where the timer rose above its previous reading, which marks the
		// bonus from the bar, since otherwise it only falls.
		Assert.True(until(() => {
			bool jumped = timer() > last;
			last = timer();
			return jumped;
		}, 60));
		Assert.Equal("+40s", child("bonusMalusContainer", 0));
		Assert.True(ManagerAudio.instance.bonus1.isPlaying);
		// The bar then sits at 8.677966 * 2, about 17.356, to 3 decimals.
		Assert.Equal(8.677966f * 2, bar.localPosition.y, 3);
		// Waits for a fresh brick above y 14, so its speed is sampled before it lands; that speed
		// must beat the earlier one by over 10%.
		until(() => current() != null && current().transform.localPosition.y > 14f, 10);
		Assert.True(fallSpeed() > before * 1.1f);
	}

	private static float fallSpeed()
	{
		Bloc brick = current();
		float y = brick.transform.position.y;
		run("wait 0.1");
		return (y - brick.transform.position.y) / 0.1f;
	}

	[Fact]
	public void timerTurnsRedAndBlinksAtAQuarter()
	{
		world(1);
		// Holding a touch on the right pushes each brick off the pile, as
		// lostBrickExplodesAndCostsItsTime relies on, so the timer runs down.
		run("touch 0.9 0.5");
		Assert.True(until(() => timer() <= 30, 60, 1f));
		Text label = find("timerLabel").GetComponent<Text>();
		// 239/255, about 0.937, is the red part. 30 of the starting 120 is the quarter, and the
		// alpha must change within 0.25 s as the label blinks.
		Assert.Equal(239 / 255f, label.color.r, 3);
		float alpha = label.color.a;
		run("wait 0.25");
		Assert.NotEqual(alpha, label.color.a);
	}

	[Fact]
	public void lostBrickExplodesAndCostsItsTime()
	{
		world(1);
		run("touch 0.9 0.5");
		int before = timer();
		// The first malus label appears once the pushed brick is lost; it reads -3s, and the timer
		// has dropped by at least 3 since the touch.
		Assert.True(until(() => find("bonusMalusContainer").transform.childCount > 0, 5));
		Assert.Equal("-3s", child("bonusMalusContainer", 0));
		Assert.True(timer() <= before - 3);
		Assert.NotEmpty(named("explo(Clone)"));
		Assert.True(ManagerAudio.instance.blast2.isPlaying);
	}

	[Fact]
	public void passingTheBestBurstsItsBar()
	{
		// PLAYED is joined with a world 1 best of 100 in prefs format; the burst is told apart
		// from other explosions by its maxParticles of 10000.
		world(1, PLAYED + " hsMonde1=100");
		Assert.True(until(() => height() > 100, 30));
		Assert.True(ManagerAudio.instance.bonus1.isPlaying);
		Assert.Equal(0f, named("hsBar(Clone)")[0].GetComponent<SpriteRenderer>().color.a);
		Assert.Contains(named("explo(Clone)"), go => go.GetComponent<ParticleSystem>().maxParticles == 10000);
	}

	[Fact]
	public void passingABestOver1500OffersARewardedVideo()
	{
		// Passing a best over 1500, here 1600, is expected to log a rewarded video offer and to
		// leave the pause screen up.
		world(1, PLAYED + " hsMonde1=1600");
		Assert.True(until(() => height() > 1600, 200, 1f));
		Assert.Contains("ad: rewarded video", log.ToString());
		Assert.NotNull(find("pauseContainer"));
	}

	[Fact]
	public void validateCountsDownThenSavesANewBest()
	{
		world(1);
		until(() => height() > 0, 10);
		// validateGameButton first shows a countdown. 1 + 4.1 s later, the game-over screen shows
		// the score, which with no earlier best is also the new best.
		run("call validateGameButton; wait 1");
		Assert.NotNull(find("countDown"));
		Assert.Null(find("gameOverContainer"));
		run("wait 4.1");
		int score = GameScene1.instance.score;
		Assert.True(score > 0);
		Assert.Equal("" + score, text("score"));
		Assert.Equal("" + score, text("best"));
		Assert.Equal("New best!", text("bestTitle"));
		// The new best is checked in the prefs file, on the world 1 leaderboard and in five
		// achievement reports.
		Assert.Contains("hsMonde1=" + score, File.ReadAllText(prefs));
		Assert.Equal(score, Social.scores["LEADERBOARD_ID_1"]);
		Assert.Equal(5, Social.achievements.Count);
		// The interstitial is printed within the next second, so the text run returns for that
		// wait is searched.
		Assert.Contains("ad: interstitial", run("wait 1"));
	}

	[Fact]
	public void aScoreUnderTheBestKeepsTheBest()
	{
		world(2, PLAYED + " hsMonde2=2500");
		run("call validateGameButton; wait 6");
		Assert.Equal("Best", text("bestTitle"));
		Assert.Equal("2500", text("best"));
		Assert.Equal(2500, MySingletonCenter.instance.getHsWorld(2));
		Assert.Equal(2500, Social.scores["LEADERBOARD_ID_2"]);
		// Progress for ACHIEVEMENT_ID_6 to ACHIEVEMENT_ID_10, that is 6 + i for i from 0 to 4, is
		// compared to one decimal; the world 2 best of 2500 stands because the game's score is
		// lower.
		double[] progress = { 100, 100, 83.33, 62.5, 50 };
		for (int i = 0; i < 5; i++) {
			Assert.Equal(progress[i], Social.achievements["ACHIEVEMENT_ID_" + (6 + i)], 1);
		}
	}

	[Fact]
	public void extraTimeVideoAddsFortySecondsAndResumes()
	{
		world(1);
		run("touch 0.9 0.5");
		Assert.True(until(() => find("extraTimeContainer") != null, 60, 0.25f));
		Assert.Null(current());
		// release ends the held touch first. The rewarded video then leaves the timer at exactly
		// 40, and play resumes with no countdown.
		Assert.Contains("ad: rewarded video", run("release; call extraTimeButton; wait 0.5"));
		Assert.Equal(40, timer());
		Assert.Null(find("countDown"));
		Assert.NotNull(current());
		run("wait 6");
		Assert.Null(find("gameOverContainer"));
	}

	[Fact]
	public void extraTimeWithoutAVideoShowsNoVideoThenGameOver()
	{
		world(1);
		// A rewarded video is shown up front, so the later extra-time request is expected to find
		// none; the button goes, and game over follows within 5 s.
		Chartboost.showRewardedVideo(CBLocation.HomeScreen);
		run("touch 0.9 0.5");
		Assert.True(until(() => find("extraTimeContainer") != null, 60, 0.25f));
		run("call extraTimeButton");
		Assert.Equal("No video available", text("noVideo"));
		Assert.Null(find("extraTimeButton"));
		run("wait 5");
		Assert.NotNull(find("gameOverContainer"));
	}

	[Fact]
	public void pauseHoldsEverythingUntilReplay()
	{
		world(2);
		run("wait 1; call pauseGameButton");
		Assert.NotNull(find("pauseContainer"));
		Assert.False(ManagerAudio.instance.music.isPlaying);
		Vector3 brick = current().transform.localPosition;
		Vector3 platform = named("suspendu(Clone)")[0].transform.localPosition;
		int time = timer();
		run("wait 2");
		// While paused, the brick, the moving platform and the timer must stay exactly as they
		// were across 2 s.
		Assert.Equal(brick, current().transform.localPosition);
		Assert.Equal(platform, named("suspendu(Clone)")[0].transform.localPosition);
		Assert.Equal(time, timer());
		run("call pauseReplayButton; wait 0.5");
		Assert.Null(find("pauseContainer"));
		Assert.True(ManagerAudio.instance.music.isPlaying);
		Assert.NotEqual(platform, named("suspendu(Clone)")[0].transform.localPosition);
		// Validating from the pause screen leads to the same countdown as the validate button.
		run("call pauseGameButton; call pauseValidateButton");
		Assert.NotNull(find("countDown"));
	}

	[Fact]
	public void gameOverButtons()
	{
		world(3);
		until(() => height() > 0, 10);
		run("call validateGameButton; wait 6");
		int score = GameScene1.instance.score;
		string output = run("call fbButtonPressed; call twButtonPressed; call rateButton; call noAdsButton");
		// The share text embeds the score as a height in metres.
		Assert.Contains("share (face): I stacked a " + score + "m tower! Can you beat it? [picture 768x1024]\nshare (twi): ", output);
		// Rating opens a market link with any non-blank id, and the no-ads purchase ends in a
		// failure message box.
		Assert.Matches(@"open market://details\?id=\S+\nmessage box: [^\n]*: Purchase unavailable\.", output);
		Assert.Contains("achievements:\n  ACHIEVEMENT_ID_11 ", run("call showAchievements"));
		Assert.Contains("leaderboards:\n  LEADERBOARD_ID_3 " + score, run("call showLeaderboard"));
		// After hideDown, a touch hides the game-over screen, and the release brings it back.
		run("call hideDown; touch 0.5 0.5");
		Assert.Null(find("gameOverContainer"));
		run("release");
		Assert.NotNull(find("gameOverContainer"));
		// restartGameScene reloads world3 with a full 120s timer; homeButton after a second game
		// over loads the menu.
		run("call restartGameScene; wait 1");
		Assert.Equal("world3", Application.loadedLevelName);
		Assert.Equal("120s", text("timerLabel"));
		run("call validateGameButton; wait 6; call homeButton; wait 1");
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void validationTutorialShowsOnceOver500()
	{
		world(1, "nbParties=20 isTutoRetryDone=1");
		// With 20 games played and the retry tutorial done, the validation tutorial appears once
		// the score passes 500; the condition is polled in steps of 1 for up to 120.
		Assert.True(until(() => find("tutoValidationContainer") != null, 120, 1f));
		Assert.True(GameScene1.instance.score > 500);
		Assert.Equal("Well done! Validate your tower now to save your score.", child("tutoValidationContainer", 0));
		run("call tutoValidationDone; wait 6");
		Assert.NotNull(find("gameOverContainer"));
		run("call restartGameScene; wait 1");
		// Passes if, in the second game, the tutorial has not shown by the time the height passes
		// 600 or the poll ends, since the And is false whenever the container is absent.
		Assert.False(until(() => find("tutoValidationContainer") != null || height() > 600, 120, 1f) && find("tutoValidationContainer") != null);
	}

	[Fact]
	public void slowDeviceStopsTheGame()
	{
		world(1);
		run("fps 5");
		// At 5 frames per second, the overload screen must not appear within the first 9 of
		// polling, but must appear within the next 3.
		Assert.False(until(() => find("overloadContainer") != null, 9, 0.2f));
		Assert.True(until(() => find("overloadContainer") != null, 3, 0.2f));
		Assert.Equal("Your device is too slow for this tower. Your score is validated.", child("overloadContainer", 0));
		Assert.True(ManagerAudio.instance.error.isPlaying);
		run("fps 60; call overloadValidationButton; wait 6");
		Assert.NotNull(find("gameOverContainer"));
	}

	[Fact]
	public void goingToTheBackgroundPauses()
	{
		world(1);
		run("wait 1; background");
		Assert.NotNull(find("pauseContainer"));
		Assert.True(GameScene1.instance.isPausedGame);
	}

	[Fact]
	public void retryTutorialShowsAfterTheTowerFalls()
	{
		world(1, "nbParties=20 isTutoValidationDone=1");
		Assert.True(until(() => height() > 1000, 60, 1f));
		// Every landed brick above y 3 is moved to x 10, off the base, so the pile falls and the
		// height drops under 500.
		foreach (Bloc brick in bricks()) {
			if (!brick.isCurrent && brick.transform.localPosition.y > 3f) {
				brick.transform.localPosition = new Vector3(10f, brick.transform.localPosition.y, 0f);
			}
		}
		Assert.True(until(() => find("tutoRetryContainer") != null, 3));
		Assert.True(height() < 500);
		Assert.Equal("Your tower fell! Pause the game to validate or start again.", child("tutoRetryContainer", 0));
		run("call tutoRetryDone");
		Assert.Null(find("tutoRetryContainer"));
		Assert.NotNull(find("pauseContainer"));
		Assert.Contains("isTutoRetryDone=1", File.ReadAllText(prefs));
	}

	/// <summary>
	/// Each row gives a world, its socle count, its platform count and the countdown colour as
	/// Color.ToString prints it; the trailing CC is alpha 204/255, that is 0.8.
	/// </summary>
	[Theory]
	[InlineData(1, 1, 0, "#019B9BCC")]
	[InlineData(2, 1, 1, "#1C8DCFCC")]
	[InlineData(3, 2, 1, "#F7C802CC")]
	[InlineData(4, 3, 2, "#BA56C2CC")]
	[InlineData(5, 1, 0, "#61D205CC")]
	[InlineData(6, 1, 0, "#162134CC")]
	[InlineData(7, 1, 0, "#FF7B00CC")]
	[InlineData(8, 1, 5, "#019B9BCC")]
	public void worldHasItsSoclesPlatformsAndColour(int a_world, int a_socles, int a_platforms, string a_colour)
	{
		world(a_world);
		Assert.Equal(a_socles, named("socle(Clone)").Count);
		Assert.Equal(a_platforms, named("suspendu(Clone)").Count);
		Assert.Equal(a_colour, GameScene1.instance.countDownCropNode.transform.GetChild(1).GetComponent<Image>().color.ToString());
	}

	[Fact]
	public void platformsAboveTheViewArePhantomsThatBricksPassThrough()
	{
		world(8);
		List<GameObject> platforms = named("suspendu(Clone)");
		// Only the first platform made is solid. The rest are on the phantom layer with alpha 0,
		// and the first brick must land below the second platform.
		Assert.Equal(LayerMask.NameToLayer("suspendu"), platforms[0].layer);
		for (int i = 1; i < platforms.Count; i++) {
			Assert.Equal(LayerMask.NameToLayer("phantom"), platforms[i].layer);
			Assert.Equal(0f, platforms[i].GetComponent<SpriteRenderer>().color.a);
		}
		Bloc first = current();
		Assert.True(until(() => !first.isCurrent, 10));
		Assert.True(first.transform.localPosition.y < platforms[1].transform.localPosition.y);
	}

	[Fact]
	public void hardeningBarFreezesAndDarkensThePile()
	{
		world(5);
		Transform bar = named("durciceurBar(Clone)")[0].transform;
		List<Bloc> pile = null;
		// The pile is re-read on every poll, so it holds the landed bricks from when the bar first
		// rose above 12; 0.3 s later each must be kinematic and black with alpha 0x99, 153/255 =
		// 0.6.
		Assert.True(until(() => {
			pile = bricks().FindAll(b => !b.isCurrent);
			return bar.localPosition.y > 12f;
		}, 60));
		run("wait 0.3");
		Assert.NotEmpty(pile);
		foreach (Bloc brick in pile) {
			Assert.True(brick.GetComponent<Rigidbody2D>().isKinematic);
			Assert.Equal("#00000099", brick.GetComponent<SpriteRenderer>().color.ToString());
		}
	}

	[Fact]
	public void soclesAndPileSlide()
	{
		world(6);
		Assert.True(until(() => height() > 0, 10));
		Transform socle = named("socle(Clone)")[0].transform;
		Transform landed = bricks().Find(b => !b.isCurrent).transform;
		float socleX = socle.position.x;
		float brickX = landed.position.x;
		run("wait 0.3");
		Assert.NotEqual(socleX, socle.position.x);
		// The landed brick must move by the same x as the socle, to 3 decimals, so the pile rides
		// on the sliding socle.
		Assert.Equal(socle.position.x - socleX, landed.position.x - brickX, 3);
	}

	[Fact]
	public void bombDestroysItselfAndTheBrickItHits()
	{
		world(7);
		// World 7 bricks fall faster than 1.6 times a third of the height per second.
		Assert.True(fallSpeed() > MySingletonCenter.instance.height / 3f * 1.6f);
		Assert.True(until(() => current().isExplosive && height() > 0, 60));
		Bloc bomb = current();
		List<Bloc> pile = bricks().FindAll(b => !b.isCurrent);
		// A destroyed Bloc compares equal to null through Object's == operator, so this turns true
		// once the bomb is gone; exactly one brick of the pile must go with it.
		Assert.True(until(() => bomb == null, 10));
		Assert.Equal(pile.Count - 1, pile.FindAll(b => b != null).Count);
	}
}
