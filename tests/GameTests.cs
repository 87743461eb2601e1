/*
 * xUnit tests that drive the game through the same Program.Start, Program.Command and
 * Program.Screen the host uses, then assert on the printed screen, the captured console output and
 * the stubs' static state. Saved values are passed to Start as key=value lines for the test's own
 * prefs file. Catch and EndRound put a waiting moon or sun on the player directly instead of
 * waiting for it to fall. Tests run one at a time because the engine, the game and the stubs keep
 * their state in static fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the host does, from a PlayerPrefs file of its own, and reads the screen and the log.
public class GameTests : IDisposable {
	/// <summary>
	/// GetTempFileName creates an empty file, so a test's first Start writes only the lines it
	/// passes.
	/// </summary>
	readonly string prefs = Path.GetTempFileName();
	readonly StringWriter log = new StringWriter();

	public GameTests() {
		// Debug.Log in the stub writes to Console, so the log assertions read everything logged
		// since the test began.
		Console.SetOut(log);
		// These stubs keep state in static fields that survive from one test to the next, so each
		// test clears them.
		Prime31.PlayGameServices.boards.Clear();
		GoogleIAB.owned.Clear();
		GoogleIAB.paysForTest = false;
	}

	public void Dispose() => File.Delete(prefs);

	// A new run of the app: what it saved stays, its banner does not.
	string Start(params string[] saved) {
		// Appending rather than overwriting keeps what earlier runs in the same test saved.
		File.AppendAllLines(prefs, saved);
		// The ad stub's banner flag is static and Engine.Reset leaves it alone, so it is cleared
		// to model a fresh launch.
		AdMobAndroid.banner = false;
		Program.Start(prefs);
		return Program.Screen();
	}

	string Do(params string[] commands) {
		string screen = null;
		// Only the screen after the last command is returned.
		foreach (string c in commands) screen = Program.Command(c);
		return screen;
	}

	// Puts a waiting moon or sun on the player for a frame, as a fall does, then back at the top.
	void Catch(List<GameObject> pool, bool hold) {
		// The touch state during the overlap frame decides how the catch counts.
		Input.touch = hold;
		Transform t = pool[0].transform;
		Vector3 top = t.position;
		// Placing the object on the player makes their boxes overlap for one frame, firing
		// OnTriggerEnter2D; moving it back ends the overlap, so the next Catch of the same object
		// triggers again.
		t.position = Program.game.transform.position;
		Engine.Frame();
		t.position = top;
		Engine.Frame();
	}

	void EndRound() {
		// Four held sun catches; the tests call it to reach game over.
		for (int i = 0; i < 4; i++) Catch(Game.listSun, true);
	}

	[Fact]
	public void StartShowsTheKeptBestScoreAndSetsUpProfileAdsAndBilling() {
		string screen = Start("HIGHSCORE=7");
		Assert.Contains("best score: 7", screen);
		Assert.Contains("[ad banner]", screen);
		Assert.Contains("Statistics created", log.ToString());
		Assert.Contains("Not purchased:pack1", log.ToString());
		// A second run in the same test finds the statistics the first one saved.
		Start();
		Assert.Contains("Statistics loaded", log.ToString());
	}

	[Fact]
	public void MenuButtonOpensAndClosesTheSideMenu() {
		Start();
		string screen = Do("click OnMenuClick");
		Assert.Contains("side menu", screen);
		Assert.Contains("menu button [menu open]", screen);
		screen = Do("click OnMenuClick");
		Assert.DoesNotContain("side menu", screen);
		Assert.Contains("menu button [menu closed]", screen);
	}

	[Fact]
	public void FirstPlayShowsTheTutorialPageByPageThenTheRound() {
		Start();
		Assert.Contains("tutorial page 1", Do("click OnGameStartClick"));
		// Each tap advances one tutorial page; after the third the round runs.
		Assert.Contains("tutorial page 2", Do("tap"));
		Assert.Contains("tutorial page 3", Do("tap"));
		Assert.DoesNotContain("tutorial", Do("tap"));
		Assert.Equal(GamePlayState.running, GameManager.CurrentGameState);
		EndRound();
		// A second start skips the tutorial.
		Assert.DoesNotContain("tutorial", Do("click OnGameStartClick"));
		Assert.Equal(GamePlayState.running, GameManager.CurrentGameState);
	}

	[Fact]
	public void ARoundDropsMoonsAndSunsUntilHitsEndIt() {
		// A saved TutorialCount of 1 starts the round without the tutorial, as after a first play.
		Start("TutorialCount=1");
		string screen = Do("click OnGameStartClick", "hold", "wait 1.5");
		// While held the player shows the moon; once released, the sun.
		Assert.Contains("player [moon]", screen);
		Assert.Matches(@"(moon|sun)\d \[(moon|sun)\] at height", screen);
		Assert.Contains("player [sun]", Do("release"));
		// Waits up to 300 seconds, one second per command, for hits to end the round.
		for (int i = 0; i < 300 && GameManager.CurrentGameState == GamePlayState.running; i++) screen = Do("wait 1");
		Assert.Contains("game over", screen);
	}

	[Fact]
	public void CatchesScoreOrHitByHoldAndMoonsHealDownToNoHit() {
		Start("TutorialCount=1");
		Do("click OnGameStartClick");
		// A held moon and an unheld sun each score, giving 2; an unheld moon and a held sun are
		// hits.
		Catch(Game.listMoon, true);
		Catch(Game.listSun, false);
		Assert.Equal(2, GameManager.Score);
		Catch(Game.listMoon, false);
		Catch(Game.listSun, true);
		string screen = Do("wait 0.2");
		Assert.Contains("in-game score: 0", screen);
		// The alpha is printed with two decimals, here 0.80 to 0.99.
		Assert.Matches(@"alpha 0\.[89]", screen);
		for (int i = 0; i < 3; i++) Catch(Game.listMoon, true);
		for (int i = 0; i < 3; i++) Catch(Game.listSun, true);
		Assert.Equal(GamePlayState.running, GameManager.CurrentGameState);
		Catch(Game.listSun, true);
		Assert.Equal(GamePlayState.gameOver, GameManager.CurrentGameState);
	}

	[Fact]
	public void FallingAndSpawningSpeedUpToTheirCaps() {
		Start("TutorialCount=1");
		Do("click OnGameStartClick");
		// Two boxes of side 1 overlap only when their centres are less than 1 apart on each axis,
		// so the player at x 5 catches nothing that falls near x 0.
		Program.game.transform.position = new Vector3(5, -2.5f, 0);
		Do("wait 3.1");
		// Compared to three decimal places.
		Assert.Equal(1.47f, Game.fallSpeed, 3);
		string screen = Do("wait 70");
		Assert.Equal(3f, Game.fallSpeed);
		// At least two moons or suns are falling at once by then.
		Assert.True(Regex.Matches(screen, "at height").Count >= 2);
	}

	[Fact]
	public void GameOverShowsTheScoreKeepsTheBestAndGoesBackToTheMenu() {
		Start("TutorialCount=1", "HIGHSCORE=1");
		Do("click OnGameStartClick");
		for (int i = 0; i < 6; i++) Catch(Game.listSun, false);
		EndRound();
		Assert.Contains("round score: 2", Program.Screen());
		string screen = Do("click OnGameOverMenuClick");
		// The score text is a child of the last score panel and was made right after it, so the
		// two appear on consecutive lines.
		Assert.Contains("last score" + Environment.NewLine + "score: 2", screen);
		Assert.Contains("best score: 2", screen);
		Do("click OnGameStartClick");
		EndRound();
		Assert.Equal(2, PlayerPrefs.GetInt("HIGHSCORE"));
		// No interstitial after two rounds; the third shows one.
		Assert.DoesNotContain("interstitial", log.ToString());
		Do("click OnGameStartClick");
		EndRound();
		Assert.Contains("interstitial ad shown", log.ToString());
		Assert.DoesNotContain("game over", Do("click OnGameStartClick"));
		Assert.Equal(GamePlayState.running, GameManager.CurrentGameState);
	}

	[Fact]
	public void LeaderboardRateAndShareUseTheBestScore() {
		Start("TutorialCount=1", "HIGHSCORE=1");
		Do("click OnShareClick");
		Assert.Contains("EXTRA_TEXT, I scored 1 point in", log.ToString());
		Do("click OnGameStartClick");
		for (int i = 0; i < 6; i++) Catch(Game.listSun, false);
		EndRound();
		Do("click OnLeaderBoardClick", "click OnRateClick", "click OnShareClick");
		Assert.Contains("leaderboard YOUR_LEADERBOARD_ID: best 2", log.ToString());
		Assert.Contains("open market://details?id=", log.ToString());
		Assert.Contains("EXTRA_TEXT, I scored 2 points in", log.ToString());
		Assert.Contains("currentActivity.startActivity(android.content.Intent)", log.ToString());
	}

	[Fact]
	public void NoAdsIsRefusedUnpaidAndAnOwnedPackIsConsumed() {
		Start();
		Assert.Contains("[ad banner]", Do("click OnNoAdClick"));
		GoogleIAB.paysForTest = true;
		Assert.DoesNotContain("[ad banner]", Do("click OnNoAdClick"));
		// The purchase saves ShowAd as 0.
		Assert.Equal(0, PlayerPrefs.GetInt("ShowAd"));
		GoogleIAB.paysForTest = false;
		// A new run with ShowAd at 0 creates no banner.
		Assert.DoesNotContain("[ad banner]", Start());
		Do("click OnNoAdClick");
		// With the pack still owned from the purchase, clicking again consumes it.
		Assert.Contains("consume product:", log.ToString());
		Assert.Empty(GoogleIAB.owned);
	}

	[Fact]
	public void BackQuitsTheGame() {
		Start();
		Do("back");
		Assert.True(Application.hasQuit);
	}

	[Fact]
	public void PushPayloadIsHandedToTheAndroidHelper() {
		Start();
		Do("push {\"alert\":\"hi\"}");
		Assert.Contains("ParsePushUnityHelper.handleParsePushNotificationReceived(com.unity3d.player.UnityPlayer.currentActivity, {\"alert\":\"hi\"})", log.ToString());
	}

	[Fact]
	public void LevelButtonsShowTheSavedProgress() {
		string screen = Start();
		Assert.Contains("level 1 [level_avail]", screen);
		Assert.Contains("level 2 [level_locked]", screen);
		screen = Start("Level1ISLOCKED=1", "Level2ISCLEAR=1");
		Assert.Contains("level 1 [level_avail]", screen);
		Assert.Contains("level 2 [level_clear]", screen);
	}
}
