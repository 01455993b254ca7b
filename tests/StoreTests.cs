/*
 * Drives the store, missions, options and parental gate screens. It checks coins, levels and flags
 * in Settings, the saved player prefs and the printed billing results. Texts are compared through
 * S, so the checks hold in whatever language the string manager is set to. Die ends a run, and
 * EnterGate answers the gate from its own message. Purchases started through the store print a
 * failure, while the Billing test calls CompletePurchase directly to grant items.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>
/// Missions, store, in-app purchases, parental gate, options and saved progress, then the rules of
/// missions, coin purchases and billing they rest on.
/// </summary>
public class StoreTests
{
	static Gameplay Play { get { return Game.Find<Gameplay>(); } }

	/// <summary>
	/// Looks up a string for the current language through the shared manager.
	/// </summary>
	static string S(EvlalixStrings id) { return EvlalixStringManager.sharedManager().getString(id); }

	static bool Printed(string text) { return Game.Printed.Any(line => line.Contains(text)); }

	/// <summary>Ends the run: life drops to 0 and the life bar eases down to it.</summary>
	static void Die()
	{
		Play.Hp = 0;
		// Polls 0.1 s at a time for up to 10 s and stops once the state changes.
		for (int i = 0; i < 100 && Play.GetState() == Gameplay.State.Ingame; i++) Game.Run("wait 0.1");
	}

	/// <summary>Taps the digits the gate spells out, or each one off by one.</summary>
	static void EnterGate(bool right)
	{
		// The gate message is the fixed prompt, one separator, then the digits as words joined by
		// '-'.
		string words = Game.Text("GateMessage").Substring(S(EvlalixStrings.MENU_PARENTAL_GATE_MESSAGE).Length + 1);
		foreach (string word in words.Split('-')) {
			// Maps each word back to its digit by comparing it with the ten digit strings, whose
			// ids follow GATE_0 in order.
			int digit = Enumerable.Range(0, 10).First(d => S(EvlalixStrings.MENU_PARENTAL_GATE_0 + d) == word);
			// A wrong entry taps the next digit instead, wrapping 9 round to 0.
			Game.Run("tap Digit" + (right ? digit : (digit + 1) % 10));
		}
		Game.Run("wait 1");
	}

	[Fact]
	public void Missions_ProgressSaved_NewWinsShownBeforeDebriefing_PackWonSlidesNext()
	{
		Game.Start();
		Game.Run("tap Play", "wait 1");
		for (int i = 0; i < 3; i++) Game.Run("key Space", "wait 0.8");
		// Jump progress is saved as it happens: 3 after three jumps.
		Assert.Equal(3, PlayerPrefs.GetInt("Pack0Mission0"));
		for (int i = 0; i < 2; i++) Game.Run("key Space", "wait 0.8");
		// Five jumps plus these two values meet the first pack's goals.
		Tracking.coinsSingle = 10;
		Tracking.distanceSingle = 300;
		Die();
		// With new wins, the missions screen comes before the debriefing.
		Assert.NotNull(Game.Live("MissionsMenu"));
		Assert.Null(Game.Live("DebriefingPanel"));
		Assert.Equal("5/5", Game.Text("Mission0Counter"));
		Assert.NotNull(Game.Live("Mission2Done"));
		Game.Run("wait 1");
		Assert.Equal("x3", Game.Text("Multiplier"));
		Game.Run("wait 3");
		// Once the pack is won, the multiplier goes up to x3 and pack 1 slides in with its own
		// first mission.
		Assert.Equal(1, PlayerPrefs.GetInt("CurrentPack"));
		Assert.Equal(string.Format(S(EvlalixStrings.MISSIONS_DISTANCE_COINS_SINGLE), 200), Game.Text("Mission0Text"));
		Game.Run("tap MissionsForward", "wait 1");
		Assert.NotNull(Game.Live("DebriefingPanel"));
		Game.NoErrors();
	}

	[Fact]
	public void Store_Tabs_CoinPurchases_CharacterPages()
	{
		Game.Start();
		Settings.coins = 2000;
		Game.Run("wait 1", "tap Store", "wait 1");
		Assert.Equal("2000", Game.Text("StoreCoins"));
		Assert.NotNull(Game.Live("CharactersPage"));
		Game.Run("tap PowerupsTab");
		Assert.Null(Game.Live("CharactersPage"));
		Assert.NotNull(Game.Live("PowerupsTabSelected"));
		Assert.Null(Game.Live("CharactersTabSelected"));
		Assert.Equal(S(EvlalixStrings.STORE_POWERUPS), Game.Text("StoreTitle"));
		// 2000 minus 600 for the bus, the magnet and the mission skip leaves 1400.
		Game.Run("tap BuyBondiSmall", "tap BuyMagnet", "tap SkipMission0");
		Assert.Equal(S(EvlalixStrings.STORE_POWERUP_COUNTER) + "1", Game.Text("BuyBondiSmallCount"));
		Assert.NotNull(Game.Live("BuyMagnetLevel1"));
		Assert.Equal("500", Game.Text("BuyMagnetPrice"));
		Assert.Equal(S(EvlalixStrings.STORE_MISSION_COMPLETED), Game.Text("SkipMission0Price"));
		Assert.Equal("1400", Game.Text("StoreCoins"));
		Game.Run("tap CharactersTab", "tap NextCharacter");
		Assert.Equal("Skater", Game.Text("CharacterName"));
		Assert.Equal("1000", Game.Text("CharacterCost"));
		// Unlocking Skater for 1000 coins also selects it.
		Game.Run("tap Unlock");
		Assert.Equal(Settings.Character.Skater, Settings.characterSelected);
		Assert.NotNull(Game.Live("Selected"));
		Game.Run("tap PreviousCharacter");
		Assert.NotNull(Game.Live("SelectLabel"));
		// On the owned Runner page the button selects instead of buying, and 400 coins are left.
		// Previous then shows Robot.
		Game.Run("tap Unlock", "tap PreviousCharacter");
		Assert.Equal(Settings.Character.Runner, Settings.characterSelected);
		Assert.Equal("Robot", Game.Text("CharacterName"));
		Assert.Equal(400, PlayerPrefs.GetInt("Coins"));
		Game.NoErrors();
	}

	[Fact]
	public void InApp_PricesShown_GateThenUnpaid_Restore()
	{
		Game.Start();
		Game.Run("wait 1", "tap Store", "wait 1", "tap CoinsTab");
		Assert.Equal("$0.99", Game.Text("BuyAlfapackPrice"));
		Assert.Equal("$2.99", Game.Text("BuyDoubleCoinsPrice"));
		// Each buy passes the gate and then prints a failure, giving no coins and no double coins.
		Game.Run("tap BuyAlfapack", "wait 1");
		EnterGate(true);
		Assert.True(Printed("Purchase failed: alfapack"));
		Game.Run("tap BuyDoubleCoins", "wait 1");
		EnterGate(true);
		Assert.True(Printed("Purchase failed: doublecoins"));
		Assert.Equal(0, Settings.coins);
		Assert.False(Settings.isDoubleCoins());
		Game.Run("tap Restore");
		Assert.True(Printed("Transactions restored."));
		Game.NoErrors();
	}

	[Fact]
	public void ParentalGate_RightDigitsPass_WrongOnesAlertRetryOrCancel()
	{
		Game.Start();
		Game.Run("wait 1", "tap Store", "wait 1", "tap CoinsTab", "tap BuyAlfapack", "wait 1");
		Assert.StartsWith(S(EvlalixStrings.MENU_PARENTAL_GATE_MESSAGE), Game.Text("GateMessage"));
		// A wrong code raises the wrong-code alert, and OK clears the typed code for another try.
		EnterGate(false);
		Assert.Equal(S(EvlalixStrings.MENU_PARENTAL_GATE_WRONG_TITLE), Game.Text("AlertTitle"));
		Game.Run("tap AlertOK", "wait 1");
		Assert.Equal("", Game.Text("GateCode"));
		EnterGate(true);
		Assert.Null(Game.Live("ParentalGate"));
		Assert.True(Printed("Purchase failed: alfapack"));
		// Shown again after a pass, Escape closes it (and the store) unanswered.
		Game.Run("tap BuyMegapack", "wait 1", "key Escape", "wait 1");
		Assert.Null(Game.Live("ParentalGate"));
		Assert.False(Printed("Purchase failed: megapack"));

		Game.Run("tap Store", "wait 1", "tap CoinsTab", "tap BuyBetapack", "wait 1");
		EnterGate(false);
		// AlertBack after a wrong code closes the gate unanswered, and the next buy shows the gate
		// again.
		Game.Run("tap AlertBack", "wait 1");
		Assert.Null(Game.Live("ParentalGate"));
		Assert.False(Printed("Purchase failed: betapack"));
		Game.Run("tap BuyMegapack", "wait 1");
		Assert.NotNull(Game.Live("ParentalGate"));
		Game.NoErrors();
	}

	[Fact]
	public void Options_TogglesSaved_LanguageCycles_About_SignInOut()
	{
		Game.Start();
		GPGS.Instance.SignOut();
		Game.Run("wait 1", "tap Options", "wait 1", "tap Music", "tap Sound", "tap TutorialToggle");
		// Each toggle is saved as 0 at once, and the music stops.
		Assert.Equal(0, PlayerPrefs.GetInt("MusicOn"));
		Assert.False(Play.reverbFilter.audio.isPlaying);
		Assert.Equal(0, PlayerPrefs.GetInt("SoundOn"));
		Assert.Equal(0, PlayerPrefs.GetInt("isTutorialShowed"));
		// Toggling the tutorial turns it on again, which clears the shown flag.
		Assert.True(Game.Live("TutorialToggle").GetComponent<tk2dUIToggleButton>().IsOn);
		string english = Game.Text("OptionsTitle");
		// Language cycles through ES, BR, then EN. Only EN brings back the first title, and EN is
		// saved as 0.
		foreach (string language in new[] { "ES", "BR", "EN" }) {
			Game.Run("tap Language");
			Assert.NotNull(Game.Live("Language" + language));
			Assert.Equal(S(EvlalixStrings.MENU_OPTIONS), Game.Text("OptionsTitle"));
			Assert.Equal(language == "EN", english == Game.Text("OptionsTitle"));
		}
		Assert.Equal(0, PlayerPrefs.GetInt("Language"));

		Game.Run("tap About", "wait 1.5");
		// The credits scroll upward while About is open.
		float y = Game.Live("Credits").transform.localPosition.y;
		Game.Run("wait 1");
		Assert.True(Game.Live("Credits").transform.localPosition.y > y && y > 0);
		Game.Run("tap AboutBack", "wait 1");

		Assert.Equal(S(EvlalixStrings.MENU_SIGN_IN), Game.Text("GooglePlusLabel"));
		// A double tap signs in only once. 4.5 s later a single tap signs out.
		Game.Run("tap GooglePlus", "tap GooglePlus");
		Assert.Equal(S(EvlalixStrings.MENU_SIGN_OUT), Game.Text("GooglePlusLabel"));
		Assert.Equal(1, PlayerPrefs.GetInt("GPlusLogged"));
		Game.Run("wait 4.5", "tap GooglePlus");
		Assert.Equal(S(EvlalixStrings.MENU_SIGN_IN), Game.Text("GooglePlusLabel"));
		Assert.False(GPGS.Instance.IsUserAuthenticated());
		Game.NoErrors();
	}

	[Fact]
	public void SavedProgress_LastsToNextStart()
	{
		Game.Start();
		Game.Run("tap Play", "wait 1", "key Space", "wait 0.8", "key Space", "wait 0.8");
		Play.CoinsCount = 2000;
		Die();
		Game.Run("wait 1", "tap Home", "wait 1.5", "tap Store", "wait 1", "tap NextCharacter", "tap Unlock");
		Game.Run("tap PowerupsTab", "tap BuyBondiSmall", "tap SkipMission1", "tap StoreBack", "wait 1");
		Game.Run("tap Options", "wait 1", "tap Language", "tap Music");
		int best = Settings.bestScore;
		float distance = Tracking.distanceGeneral;
		Assert.True(best > 0 && distance > 0);

		// Settings and tracked totals are cleared in memory and the scenes reload, so every value
		// below must come back from saved prefs. Coins: 2000 − 1000 for Skater − 400 for the bus
		// and the skip = 600.
		Settings.coins = Settings.bestScore = 0;
		Settings.characterSelected = Settings.Character.Runner;
		Settings.musicOn = true;
		Tracking.jumpsGeneral = 0;
		Tracking.distanceGeneral = 0;
		Scenes.Register();
		Engine.LoadScene("Game");
		Engine.Step();

		Assert.Equal(600, Settings.coins);
		Assert.Equal(best.ToString(), Game.Text("BestScore"));
		Assert.Equal(1, Settings.GetStoreItem("BondiSmall").Level);
		Assert.Equal(Settings.Character.Skater, Settings.characterSelected);
		Assert.False(Settings.IsCharacterLocked(Settings.Character.Skater));
		Assert.Equal(LANG.ES, EvlalixStringManager.sharedManager().CurrentLanguage);
		Assert.False(Settings.musicOn);
		Assert.True(Game.Find<MissionManager>().GetCurrentPack().Missions[1].IsWon);
		Assert.Equal(2, Tracking.jumpsGeneral);
		Assert.Equal(distance, Tracking.distanceGeneral);
		Game.NoErrors();
	}

	[Fact]
	public void Mission_WonFlags_LastPackStaysAndShowsAllDone()
	{
		Game.Start();
		MissionManager manager = Game.Find<MissionManager>();
		Mission jump = manager.GetCurrentPack().Missions[0];
		Tracking.jumpsSingle = 4;
		// Below the goal, UpdateValue returns false. Reaching the goal returns true once and saves
		// progress capped at 5, along with the won flag.
		Assert.False(jump.UpdateValue());
		Assert.False(jump.IsWon);
		Tracking.jumpsSingle = 9;
		Assert.True(jump.UpdateValue());
		Assert.Equal(5, PlayerPrefs.GetInt("Pack0Mission0"));
		Assert.Equal(1, PlayerPrefs.GetInt("Pack0Mission0w"));
		Tracking.jumpsSingle = 0;
		// Progress dropping later leaves the mission won at 5, and UpdateValue reports no new win.
		Assert.False(jump.UpdateValue());
		Assert.True(jump.IsWon);
		Assert.Equal(5, jump.CurrentValue);

		// Four SetNextPack calls stop at pack 2, the last one, and that index is saved.
		for (int i = 0; i < 4; i++) manager.SetNextPack();
		Assert.Equal(2, manager.CurrentPackIndex);
		Assert.Equal(2, PlayerPrefs.GetInt("CurrentPack"));
		foreach (Mission mission in manager.GetCurrentPack().Missions) mission.Win();
		// With every mission of the last pack won, the screen shows the all-done state. The
		// multiplier reaches 4 and the pack stays where it is.
		Game.Run("wait 1", "tap Missions", "wait 3");
		Assert.NotNull(Game.Live("AllMissionsDone"));
		Assert.Null(Game.Live("Mission0"));
		Assert.Equal(4, Settings.scoreMultiplier);
		Assert.Equal(2, manager.CurrentPackIndex);
		Game.Run("tap MissionsBack", "wait 1");
		Assert.Null(Game.Live("MissionsMenu"));
		Game.NoErrors();
	}

	[Fact]
	public void Store_TooFewCoinsChangesNothing_UpgradeStopsAtMax_WonSkipNotSoldAgain()
	{
		Game.Start();
		Settings.coins = 50;
		Game.Run("wait 1", "tap Store", "wait 1", "tap NextCharacter", "tap Unlock");
		Game.Run("tap PowerupsTab", "tap BuyBondiSmall", "tap BuyLife", "tap SkipMission0");
		// With only 50 coins every buy is refused: nothing changes and no save happens.
		Assert.Equal(50, Settings.coins);
		Assert.True(Settings.IsCharacterLocked(Settings.Character.Skater));
		Assert.Equal(Settings.Character.Runner, Settings.characterSelected);
		Assert.Equal(0, Settings.GetStoreItem("BondiSmall").Level + Settings.GetStoreItem("Life").Level);
		Assert.False(Game.Find<MissionManager>().GetCurrentPack().Missions[0].IsWon);
		Assert.False(Printed("Item purchased"));
		Assert.Equal(0, PlayerPrefs.GetInt("SettingsSaved"));

		Settings.coins = 5000;
		// Life stops at level 3 after 1700 in all, so the fourth tap is refused. The mission skip
		// is sold once for 300, and the second tap is refused once the mission is won. 5000 − 1700
		// − 300 = 3000.
		Game.Run("tap BuyLife", "tap BuyLife", "tap BuyLife", "tap BuyLife", "tap SkipMission0", "tap SkipMission0");
		Assert.Equal(3, Settings.GetStoreItem("Life").Level);
		Assert.Equal(5000 - 1700 - 300, Settings.coins);
		Assert.Equal(S(EvlalixStrings.STORE_POWERUPS_MAX), Game.Text("BuyLifePrice"));
		Assert.Null(Game.Live("BuyLifeCoin"));
		Game.NoErrors();
	}

	[Fact]
	public void Billing_AnswersUnpaid_OnlyCompletePurchaseGoesThrough()
	{
		Game.Start();
		Game.Run("wait 0.5");
		// Starting a purchase alone ends in failure. Only CompletePurchase grants the item: 1000
		// coins for alfapack, and the double-coins flag with no coins for doublecoins.
		Unibiller.initiatePurchase("alfapack");
		Assert.True(Printed("Purchase failed: alfapack"));
		Assert.Equal(0, Settings.coins);
		Unibiller.CompletePurchase("alfapack");
		Assert.Equal(1000, PlayerPrefs.GetInt("Coins"));
		Unibiller.CompletePurchase("doublecoins");
		Assert.True(Settings.isDoubleCoins());
		Assert.Equal(1000, Settings.coins);

		Game.Run("tap Store", "wait 1", "tap CoinsTab", "tap BuyDoubleCoins", "wait 1");
		// Owned double coins shows as purchased, with no gate.
		Assert.Null(Game.Live("ParentalGate"));
		Assert.Equal(S(EvlalixStrings.STORE_PURCHASED), Game.Text("BuyDoubleCoinsPrice"));
		Game.Run("tap StoreBack", "wait 1", "tap Play", "wait 1");
		CoinsPattern pattern = Play.coinsManager.StartRandomCoinPattern();
		Vector3 at = Play.CurrentPlayer.collider.bounds.center;
		pattern.Place(at.x, at.y);
		Coin[] coins = pattern.GetComponentsInChildren<Coin>();
		// Every coin of one pattern is put on the player, and each counts twice.
		foreach (Coin coin in coins) coin.transform.position = at;
		Game.Run("wait 0.1");
		Assert.Equal(2 * coins.Length, Play.CoinsCount);
		Game.NoErrors();
	}
}
