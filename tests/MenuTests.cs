/*
 * Drives the menu scenes with scripted taps, keys and waits, then checks what is shown, saved,
 * printed or running. Each test begins with Game.Start and ends with Game.NoErrors. RunAndDie is
 * the shared route to the debriefing. It starts a run, sets the zombie tally, gives the run 7
 * coins and drops life to 0, so the coin and zombie figures asserted later follow from those
 * values.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu jobs (loading, main menu, picker, play, tutorial, HUD, pause, debriefing, prize, exit,
/// leaderboards, samples, links) and the popup rules they rest on.
/// </summary>
public class MenuTests
{
	/// <summary>
	/// Looked up on every use rather than kept, so it always returns the Gameplay of the game that
	/// Game.Start last began, as in the test that starts twice.
	/// </summary>
	static Gameplay Play { get { return Game.Find<Gameplay>(); } }

	/// <summary>
	/// Matches any printed line that contains the text, not only whole lines; the Links test counts
	/// exact lines itself.
	/// </summary>
	static bool Printed(string text) { return Game.Printed.Any(line => line.Contains(text)); }

	/// <summary>Starts a run from the menu and ends it at once, landing on the debriefing.</summary>
	static void RunAndDie(int zombies = 0)
	{
		Game.Run("tap Play", "wait 1");
		// The tally and coins are set after the 1-second wait so they land in a run already under
		// way. Hp 0 ends that run, and the 5-second wait lets it reach the debriefing. Callers
		// read the 7 coins back, as in 100 stored + 7 = 107.
		Settings.zombies = zombies;
		Play.CoinsCount = 7;
		Play.Hp = 0;
		Game.Run("wait 5");
	}

	[Fact]
	public void Loading_StartsSession_AnimatesDots_LoadsGame()
	{
		Game.Start("Loading");
		Assert.True(Printed("Flurry: StartSession"));
		// Samples the label five times, 0.1 s apart. At least two samples must differ, which shows
		// the dots move without fixing their exact pattern.
		var texts = Enumerable.Range(0, 5).Select(i => { Game.Run("wait 0.1"); return Game.Text("LoadingText"); }).ToList();
		Assert.All(texts, t => Assert.StartsWith("Loading", t));
		Assert.True(texts.Distinct().Count() > 1);
		// After the wait the Game scene must have replaced Loading, and the printed load time
		// reads 1 second.
		Game.Run("wait 1");
		Assert.Equal("Game", Engine.CurrentScene);
		Assert.NotNull(Game.Live("Play"));
		Assert.True(Printed("Game scene loaded in 1 seconds"));
		Game.NoErrors();
	}

	[Fact]
	public void MainMenu_ShowsBestScore_Icon_PlaySprite_Spin()
	{
		Game.Start();
		// Settings are written and saved before the Game scene reloads, so the menu shows them as
		// read at load: best score 321, the Robot icon (Robot made owned with level 1) and the
		// Spanish play sprite.
		Settings.bestScore = 321;
		Settings.characterSelected = Settings.Character.Robot;
		Settings.GetStoreItem("Robot").Level = 1;
		Settings.language = LANG.ES;
		Settings.Save();
		Engine.LoadScene("Game");
		Game.Run("wait 0.5");
		Assert.Equal("321", Game.Text("BestScore"));
		Assert.NotNull(Game.Live("IconRobot"));
		Assert.Null(Game.Live("IconRunner"));
		Assert.NotNull(Game.Live("PlayES"));
		Assert.Null(Game.Live("PlayEN"));
		// Two angle readings 0.5 s apart must differ, which shows the character wheel spins.
		float angle = Game.Live("Characters").transform.eulerAngles.z;
		Game.Run("wait 0.5");
		Assert.NotEqual(angle, Game.Live("Characters").transform.eulerAngles.z);
		Game.NoErrors();
	}

	[Fact]
	public void CharacterPicker_ExpandsPicksUnlockedIgnoresLocked()
	{
		Game.Start();
		// Level 1 makes Skater pickable, while Robot stays locked.
		Settings.GetStoreItem("Skater").Level = 1;
		Transform robot = Game.Live("Robot").transform;
		Game.Run("tap Characters", "wait 0.5");
		// Robot sits at x 620 while the picker is open and at 480 once it closes, so its x tells
		// the picker's state.
		Assert.Equal(620, robot.position.x, 1);
		Game.Run("tap Robot", "wait 0.5");
		// Tapping the locked Robot keeps Runner chosen and leaves the picker open.
		Assert.Equal(Settings.Character.Runner, Settings.characterSelected);
		Assert.Equal(620, robot.position.x, 1);
		Game.Run("tap Skater", "wait 0.5");
		Assert.Equal(Settings.Character.Skater, Settings.characterSelected);
		// The choice is stored in player prefs by its name.
		Assert.Equal("Skater", PlayerPrefs.GetString("CharacterSelected"));
		Assert.Equal(480, robot.position.x, 1);
		Assert.NotNull(Game.Live("IconSkater"));
		Assert.Null(Game.Live("IconRunner"));
		Game.NoErrors();
	}

	[Fact]
	public void Play_FirstRunTutorial_LaterRunsStraightIn()
	{
		// With tutorialSeen false, the first Play goes to the tutorial with no HUD and marks the
		// tutorial as shown in prefs.
		Game.Start(tutorialSeen: false);
		Game.Run("tap Play", "wait 1");
		Assert.Equal(Gameplay.State.Tutorial, Play.GetState());
		Assert.NotNull(Game.Live("TutorialStep"));
		Assert.Null(Game.Live("HUD"));
		Assert.Equal(1, PlayerPrefs.GetInt("isTutorialShowed"));

		// This second Game.Start uses its default, and Play goes straight into the run with the
		// bus button at x 900.
		Game.Start();
		Game.Run("tap Play", "wait 1");
		Assert.Equal(Gameplay.State.Ingame, Play.GetState());
		Assert.Null(Game.Live("MainMenu"));
		Assert.NotNull(Game.Live("HudScore"));
		Assert.Equal(900, Game.Live("BondiSmall").transform.position.x, 1);
		Game.NoErrors();
	}

	[Fact]
	public void Tutorial_GoesThroughItsStepsThenPlays()
	{
		Game.Start(tutorialSeen: false);
		Game.Run("tap Play", "wait 1");
		Assert.Equal("Tutorial", Game.Text("TutorialTitle"));
		Assert.Equal("Jump", Game.Text("TutorialStep"));
		Assert.Equal("Tap to jump.", Game.Text("TutorialMessage"));
		// Each step moves on with its own input: a tap, a second tap in the air, a 1 s hold, and
		// then the zombie step ends by itself within 10 s.
		Game.Run("key Space", "wait 0.1");
		Assert.Equal("Double jump", Game.Text("TutorialStep"));
		Assert.Equal("Tap again in the air to jump once more.", Game.Text("TutorialMessage"));
		Game.Run("key Space", "wait 2");
		Assert.Equal("High jump", Game.Text("TutorialStep"));
		Assert.Equal("Hold to jump higher.", Game.Text("TutorialMessage"));
		Game.Run("press Space", "wait 1", "release Space", "wait 0.2");
		Assert.Equal("Zombies", Game.Text("TutorialStep"));
		Assert.Equal("Touch a zombie to turn it back into a person.", Game.Text("TutorialMessage"));
		Game.Run("wait 10");
		Assert.Equal(Gameplay.State.Ingame, Play.GetState());
		Assert.Null(Game.Live("Tutorial"));
		Assert.NotNull(Game.Live("HudScore"));
		Game.NoErrors();
	}

	[Fact]
	public void Hud_ShowsLifeCoinsScoreMultiplier_AndQueuesMissionBanners()
	{
		Game.Start();
		Game.Run("tap Play", "wait 1");
		// The life bar starts full at 1, coins start at 0, the score is above 0 after a second and
		// the multiplier is x1.
		Assert.Equal(1f, Game.Find<tk2dUIProgressBar>().Value, 2);
		Assert.Equal("0", Game.Text("HudCoins"));
		Assert.True(int.Parse(Game.Text("HudScore")) > 0);
		Assert.Equal("x1", Game.Text("HudMultiplier"));
		// Hp 50 and these tracked counters meet the first two mission goals at once: 5 jumps and
		// 10 coins.
		Play.Hp = 50;
		Play.CoinsCount = 10;
		Tracking.jumpsSingle = 5;
		Tracking.coinsSingle = 10;
		Game.Run("wait 1");
		Assert.Equal("10", Game.Text("HudCoins"));
		// The two banners queue. The jump mission shows first, the coin mission 2 s later, and
		// both are gone 3 s after that.
		Assert.Equal("Jump 5 times in one run", Game.Text("MissionBannerText"));
		Game.Run("wait 2");
		Assert.Equal("Collect 10 coins in one run", Game.Text("MissionBannerText"));
		// The bar eases toward 0.5 instead of jumping there, so it still reads between 0.56 and
		// 0.6 at this point.
		Assert.InRange(Game.Find<tk2dUIProgressBar>().Value, 0.56f, 0.6f);
		Game.Run("wait 3");
		Assert.Null(Game.Live("MissionBanner"));
		Game.NoErrors();
	}

	[Fact]
	public void Pause_EscapeOrComingBack_TogglesMissions_ResumeRestartHome()
	{
		Game.Start();
		Game.Run("tap Play", "wait 1", "key Escape", "wait 0.6");
		Assert.True(Play.IsPaused);
		// The score is kept to show that toggling music and sound while paused does not move it.
		string score = Game.Text("HudScore");
		// The pause screen lists the current missions with their progress, here 0 of 5 jumps.
		Assert.Equal("Jump 5 times in one run", Game.Text("PauseMission0Text"));
		Assert.Equal("0/5", Game.Text("PauseMission0Counter"));
		Game.Run("tap PauseMusic", "tap PauseSound");
		Assert.False(Settings.musicOn);
		Assert.False(Settings.soundOn);
		Assert.False(Play.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(score, Game.Text("HudScore"));
		Game.Run("tap Resume", "wait 0.6");
		Assert.Null(Game.Live("PauseMenu"));
		Assert.False(Play.IsPaused);
		// Going to the background and back pauses the run without any Escape.
		Game.Run("wait 1", "background", "foreground", "wait 0.6");
		Assert.True(Play.IsPaused);
		Game.Run("tap Restart", "wait 1");
		Assert.False(Play.IsPaused);
		Assert.Equal(Gameplay.State.Ingame, Play.GetState());
		// Restart begins a new run, so one second in the score is back under 20.
		Assert.True(Play.Score < 20);
		Game.Run("key Escape", "wait 0.6", "tap Home", "wait 1");
		Assert.Equal(Gameplay.State.MainMenu, Play.GetState());
		Assert.NotNull(Game.Live("Play"));
		Game.NoErrors();
	}

	[Fact]
	public void Debriefing_AddsCoinsKeepsBest_ZombieBar_StoreRestartEscapeHome()
	{
		Game.Start();
		Settings.coins = 100;
		RunAndDie(20);
		Assert.NotNull(Game.Live("DebriefingPanel"));
		// 100 stored + 7 from the run = 107 coins. The run's score becomes the new best and is
		// saved to prefs.
		Assert.Equal(107, Settings.coins);
		Assert.Equal("7", Game.Text("DebriefingCoins"));
		Assert.Equal((int)Play.Score, Settings.bestScore);
		Assert.Equal(Settings.bestScore, PlayerPrefs.GetInt("BestScore"));
		Assert.NotNull(Game.Live("NewBest"));
		Assert.Equal("20/50", Game.Text("DebriefingZombies"));
		Game.Run("wait 3");
		// 20 of 50 zombies fills the bar to 0.4 once it has eased there over 3 s.
		Assert.InRange(Game.Live("ZombieBar").GetComponent<tk2dUIProgressBar>().Value, 0.39f, 0.41f);
		Game.Run("tap Store", "wait 0.6");
		Assert.NotNull(Game.Live("StoreMenu"));
		// Escape while the screen closes for the restart changes nothing.
		Game.Run("tap StoreBack", "wait 0.6", "tap Restart", "key Escape", "wait 1");
		// The Escape sent during the restart's close changed nothing: the run is on and both the
		// debriefing and the menu are gone.
		Assert.Equal(Gameplay.State.Ingame, Play.GetState());
		Assert.Null(Game.Live("Debriefing"));
		Assert.Null(Game.Live("Play"));
		Play.Hp = 0;
		// The 4.5 s covers the fall to the debriefing. Escape there goes home to the main menu.
		Game.Run("wait 4.5", "key Escape", "wait 1");
		Assert.Equal(Gameplay.State.MainMenu, Play.GetState());
		Assert.NotNull(Game.Live("Play"));
		Game.NoErrors();
	}

	[Fact]
	public void Prize_OpensAtFiftyZombies_HexagonGivesCoinPack()
	{
		Game.Start();
		// 50 zombies meet the prize goal, and the prize screen follows the debriefing within 2 s.
		RunAndDie(50);
		Game.Run("wait 2");
		Assert.NotNull(Game.Live("PrizeMenu"));
		Game.Run("tap Hexa0", "wait 0.5");
		// The pack is one of 250, 500 or 1000 coins on top of the run's 7, and the tally restarts
		// from 0/50.
		Assert.Contains(Settings.coins - 7, new[] { 250, 500, 1000 });
		Assert.Equal((Settings.coins - 7).ToString(), Game.Text("PrizeAmount"));
		Assert.Equal(0, Settings.zombies);
		Assert.Equal("0/50", Game.Text("DebriefingZombies"));
		Game.NoErrors();
	}

	[Fact]
	public void Exit_EscapeAsks_BackKeepsPlaying_OkQuits()
	{
		Game.Start();
		// Escape on the main menu asks before quitting. AlertBack keeps the menu, and only AlertOK
		// asks the engine to quit.
		Game.Run("key Escape", "wait 0.6");
		Assert.Equal("Exit", Game.Text("AlertTitle"));
		Assert.Equal("Do you want to leave the game?", Game.Text("AlertMessage"));
		Game.Run("tap AlertBack", "wait 0.6");
		Assert.Null(Game.Live("Alert"));
		Assert.False(Engine.QuitRequested);
		Assert.NotNull(Game.Live("Play"));
		Game.Run("key Escape", "wait 0.6", "tap AlertOK");
		Assert.True(Engine.QuitRequested);
		Game.NoErrors();
	}

	[Fact]
	public void Leaderboards_FirstTapSignsIn_LaterTapShowsReportedBoards()
	{
		Game.Start();
		// The player is signed out first, so the first tap only signs in and shows no boards.
		GPGS.Instance.SignOut();
		Game.Run("tap Leaderboards");
		Assert.True(GPGS.Instance.IsUserAuthenticated());
		Assert.False(Printed("Leaderboards:"));
		Game.Run("tap Play", "wait 1");
		// A score of 4000000 makes a new best. It is printed with the boards on the next tap.
		Play.Score = 4000000;
		Play.Hp = 0;
		Game.Run("wait 5", "tap Home", "wait 1", "tap Leaderboards");
		Assert.True(Printed("Leaderboards:"));
		Assert.True(Printed(Settings.GPGS_LEADERBOARD_SCORE + ": " + Settings.bestScore));
		// The boards outlive a test, so an earlier run may hold a longer distance.
		Assert.True(Printed(Settings.GPGS_LEADERBOARD_DISTANCE + ": "));
		Game.NoErrors();
	}

	[Fact]
	public void Samples_MovePingPongs_RotateSwings_InfoOpensLink()
	{
		Game.Start("Samples");
		Transform move = Game.Live("MoveSample").transform, rotate = Game.Live("RotateSample").transform;
		var xs = new List<float>();
		var angles = new List<float>();
		// 160 samples taken 0.02 s apart cover 3.2 s of motion.
		for (int i = 0; i < 160; i++) {
			Game.Run("wait 0.02");
			xs.Add(move.position.x);
			angles.Add(rotate.eulerAngles.x);
		}
		// The move sample reaches x 102 and then returns to 100 after that peak. The rotate sample
		// reaches 90 degrees and then returns to 0. This shows both go back and forth.
		Assert.Equal(102, xs.Max(), 1);
		Assert.Equal(100, xs.Skip(xs.IndexOf(xs.Max())).Min(), 1);
		Assert.Equal(90, angles.Max(), 1);
		Assert.Equal(0, angles.Skip(angles.IndexOf(angles.Max())).Min(), 1);
		Assert.Contains(Engine.GuiLines, line => line.StartsWith("iTween can spin"));
		// Tapping the info link prints the address it opens.
		Game.Run("tap http://itween.pixelplacement.com");
		Assert.True(Printed("Open URL: http://itween.pixelplacement.com"));
		Game.NoErrors();
	}

	[Fact]
	public void Links_FanPageButtonsOfPauseAndMissionsOpenTheirAddress()
	{
		Game.Start();
		Game.Run("tap Missions", "wait 0.6", "tap MissionsFanPage");
		// Exactly one open-URL line appears after the missions button, and a second one after the
		// pause button, both for the same address.
		Assert.Single(Game.Printed, "Open URL: https://social.example/gamepage");
		Game.Run("tap MissionsBack", "wait 0.6", "tap Play", "wait 1", "key Escape", "wait 0.6", "tap PauseFanPage");
		Assert.Equal(2, Game.Printed.Count(line => line == "Open URL: https://social.example/gamepage"));
		Game.NoErrors();
	}

	// Rules the jobs rest on

	[Fact]
	public void Popups_IgnoreTapsWhileSliding_AndBlockTheMenuBehind()
	{
		Game.Start();
		// A tap on the alert before it has finished sliding in is refused and printed as not
		// answering, so no quit happens.
		Game.Run("key Escape", "tap AlertOK");
		Assert.True(Printed("AlertOK does not answer now"));
		Assert.False(Engine.QuitRequested);
		// Once the alert is in place, the Play button behind it is refused.
		Game.Run("wait 0.6", "tap Play");
		Assert.True(Printed("Play does not answer now"));
		// The first AlertBack starts the close, and the second, sent while the alert slides out,
		// is refused.
		Game.Run("tap AlertBack", "tap AlertBack");
		Assert.True(Printed("AlertBack does not answer now"));
		Game.Run("wait 0.6", "tap Play", "wait 1");
		Assert.Equal(Gameplay.State.Ingame, Play.GetState());
		Game.NoErrors();
	}

	[Fact]
	public void Escape_InAPopupGoesBack_NotFurther()
	{
		Game.Start();
		// Escape in Options only closes Options; it does not go on to the exit alert.
		Game.Run("tap Options", "wait 0.6", "key Escape", "wait 0.6");
		Assert.Null(Game.Live("OptionsMenu"));
		Assert.Null(Game.Live("Alert"));
		RunAndDie();
		// From the store opened on the debriefing, Escape returns to the debriefing, not to the
		// menu.
		Game.Run("tap Store", "wait 0.6", "key Escape", "wait 1");
		Assert.Null(Game.Live("StoreMenu"));
		Assert.NotNull(Game.Live("DebriefingPanel"));
		Assert.Equal(Gameplay.State.Debriefing, Play.GetState());
		// During a run, the first Escape pauses and the second resumes.
		Game.Run("tap Restart", "wait 1", "key Escape", "wait 0.6", "key Escape", "wait 0.6");
		Assert.Null(Game.Live("PauseMenu"));
		Assert.False(Play.IsPaused);
		Game.NoErrors();
	}

	[Fact]
	public void Play_WithPickerOpen_CollapsesItThenStarts()
	{
		Game.Start();
		Transform robot = Game.Live("Robot").transform;
		// Play with the picker open first collapses it. 0.1 s later the run has not begun; within
		// 1 s Robot is back at 480 and the HUD is up.
		Game.Run("tap Characters", "wait 0.5", "tap Play", "wait 0.1");
		Assert.Equal(Gameplay.State.MainMenu, Play.GetState());
		Game.Run("wait 1");
		Assert.Equal(480, robot.position.x, 1);
		Assert.Equal(Gameplay.State.Ingame, Play.GetState());
		Assert.NotNull(Game.Live("HudScore"));
		Game.NoErrors();
	}

	[Fact]
	public void Prize_DebriefingWaitsForIt_OnePickOnly()
	{
		Game.Start();
		RunAndDie(50);
		// Restart is refused while the prize is still due.
		Game.Run("tap Restart");
		Assert.True(Printed("Restart does not answer now"));
		Game.Run("wait 2.5");
		Assert.NotNull(Game.Live("PrizeMenu"));
		Assert.Equal(Gameplay.State.Debriefing, Play.GetState());
		Vector3 hexa = Game.Live("Hexa0").transform.position;
		// After the first hexagon pick, a second pick changes no coins.
		Game.Run("tap Hexa0");
		int coins = Settings.coins;
		Game.Run("tap Hexa3");
		Assert.Equal(coins, Settings.coins);
		Game.Run("wait 1", "tap PrizeBack", "wait 0.6");
		Assert.Null(Game.Live("PrizeMenu"));
		Game.Run("tap Restart", "wait 1");
		Assert.Equal(Gameplay.State.Ingame, Play.GetState());
		// The next prize shows the picked hexagon back in its place.
		Settings.zombies = 50;
		Play.Hp = 0;
		// The 7 s covers the fall, the debriefing and the prize delay.
		Game.Run("wait 7");
		Assert.NotNull(Game.Live("PrizeMenu"));
		Assert.Equal(hexa, Game.Live("Hexa0").transform.position);
		Game.NoErrors();
	}

	[Fact]
	public void Pause_OnlyDuringPlay()
	{
		Game.Start();
		RunAndDie();
		// After death, neither a return from the background nor Escape opens the pause screen.
		Game.Run("background", "foreground", "key Escape", "wait 1");
		Assert.Null(Game.Live("PauseMenu"));
		Assert.False(Play.IsPaused);
		Game.NoErrors();
	}
}
