/*
 * Builds the menus and the HUD once the world exists. BuildMenus creates the mission packs, then
 * the alert, HUD, tutorial, main menu, pause, store, debriefing, prize, missions, options and
 * parental gate screens, and hands several of them to gameplay. The builders share the static
 * alert, hud and tutorial fields, so BuildAlert must precede the store, BuildHud the tutorial, and
 * BuildTutorial the loop that assigns it to players. Button handlers are passed as strings, so
 * renaming a target's method is not caught when this compiles.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// The main menu's play sprites and the options flags both follow this order, one sprite
		/// per entry.
		/// </summary>
		static readonly string[] languages = { "EN", "ES", "BR" };

		static void BuildMenus()
		{
			// Missions: three packs of three, each mission named uniquely for its saved progress.
			MissionManager missionManager = Add<MissionManager>(Obj("MissionManager"));
			// Pack and mission indexes form the object names; pack 1, mission 2 becomes
			// "Pack1Mission2".
			missionManager.missionsPacksByOrder = new[] {
				Pack(missionManager, 0, Goal(EvlalixStrings.MISSIONS_JUMP_SINGLE, 5), Goal(EvlalixStrings.MISSIONS_COINS_SINGLE, 10), Goal(EvlalixStrings.MISSIONS_DISTANCE_SINGLE, 300)),
				Pack(missionManager, 1, Goal(EvlalixStrings.MISSIONS_DISTANCE_COINS_SINGLE, 200), Goal(EvlalixStrings.MISSIONS_ZOMBIES_SINGLE, 3), Goal(EvlalixStrings.MISSIONS_KILL_SINGLE, 2)),
				Pack(missionManager, 2, Goal(EvlalixStrings.MISSIONS_TUNNEL_SINGLE, 1), Goal(EvlalixStrings.MISSIONS_USE_POWERUP, 1), Goal(EvlalixStrings.MISSIONS_JUMP_CAR_SINGLE, 3)),
			};
			gameplay.missionManager = missionManager;

			// Stored in the static field before BuildStore runs, because Item copies alert into
			// each store item.
			alert = BuildAlert();
			BuildHud(missionManager);
			BuildTutorial();
			// Needs both the players filled by BuildWorld and the tutorial built on the line
			// above.
			foreach (Player player in players) player.tutorial = tutorial;
			BuildMainMenu();
			BuildPause();
			Store store = BuildStore();
			gameplay.debriefing = BuildDebriefing();
			BuildPrize();
			gameplay.missionsMenu = BuildMissionsMenu();
			BuildOptions();
			BuildParentalGate();
		}

		/// <summary>
		/// Pairs a string id with the value stored as that mission's target, such as 300 for the
		/// distance mission.
		/// </summary>
		static KeyValuePair<EvlalixStrings, int> Goal(EvlalixStrings id, int target) { return new KeyValuePair<EvlalixStrings, int>(id, target); }

		/// <summary>
		/// Makes one child per goal, carrying its string id and a SingleGame Mission with the
		/// goal's target. MissionPack is added to the pack object only after all its missions exist
		/// under it.
		/// </summary>
		static MissionPack Pack(MissionManager manager, int index, params KeyValuePair<EvlalixStrings, int>[] goals)
		{
			GameObject pack = Obj("Pack" + index, manager.gameObject);
			for (int i = 0; i < goals.Length; i++) {
				GameObject go = Obj("Pack" + index + "Mission" + i, pack);
				Add<StringManagerComponent>(go).stringId = goals[i].Key;
				Mission mission = Add<Mission>(go);
				mission.target = goals[i].Value;
				mission.type = Mission.Type.SingleGame;
			}
			return Add<MissionPack>(pack);
		}

		static MissionContainer MissionRow(string name, GameObject parent, float y, bool withProgress)
		{
			// Each row is a 600 by 80 sprite at x 480. withProgress adds a done sprite and a
			// counter, which the HUD banner leaves out.
			MissionContainer row = Add<MissionContainer>(Sprite(name, parent, 600, 80, 480, y).gameObject);
			row.description = Text(name + "Text", row.gameObject, "", 440, y);
			if (withProgress) {
				row.doneSprite = Sprite(name + "Done", row.gameObject, 40, 40, 200, y);
				row.counter = Text(name + "Counter", row.gameObject, "", 740, y);
			}
			return row;
		}

		static void BuildHud(MissionManager missionManager)
		{
			GameObject go = Camera("HUD");
			hud = Add<HUD>(go);
			hud.missionManager = missionManager;
			hud.debugMeters = Text("DebugMeters", go, "", 480, 600);
			hud.coins = Text("HudCoins", go, "", 800, 600);
			hud.distance = Text("HudScore", go, "", 480, 620);
			hud.scoreMultiplier = Text("HudMultiplier", go, "", 600, 620);
			// x2Effect is the multiplier label's own transform, not a separate object.
			hud.x2Effect = hud.scoreMultiplier.transform;
			hud.soundOK = Sound("ok");
			hud.missionContainer = MissionRow("MissionBanner", go, 680, false);
			// Adds one icon per character, all placed at the same spot.
			foreach (Settings.Character character in characters) Add<CharacterIcon>(Sprite("HudIcon" + character, go, 60, 60, 40, 600).gameObject).character = character;
			Add<tk2dUIProgressBar>(Sprite("LifeBar", go, 200, 30, 160, 600).gameObject);
			Button("Pause", go, hud, "OpenPause", 40, 540);
			HudPowerup(go, "BondiSmall", 100, 400);
			HudPowerup(go, "BondiBig", 300, 300);
		}

		/// <summary>
		/// The ids must match the store's Counter items BondiSmall and BondiBig. Distance is 100
		/// for the small one and 300 for the big one, and the count label sits 20 below the button,
		/// so y 400 puts it at 380.
		/// </summary>
		static void HudPowerup(GameObject hudObject, string id, float distance, float y)
		{
			tk2dUIItem item = Button(id, hudObject, hud, "UsePowerup", 900, y);
			Slide(item, AnimatedItem.Direction.Right);
			PowerupButtonIngame button = Add<PowerupButtonIngame>(item.gameObject);
			button.powerupId = id;
			button.distance = distance;
			button.counter = Text(id + "Count", item.gameObject, "", 930, y - 20);
			button.empty = Sprite(id + "Empty", item.gameObject, 120, 60, 900, y);
		}

		static void BuildTutorial()
		{
			GameObject go = Camera("Tutorial");
			// Reads hud, so BuildHud must have run first.
			tutorial = Add<Tutorial>(go);
			tutorial.title = Text("TutorialTitle", go, "", 480, 560);
			tutorial.stepTitle = Text("TutorialStep", go, "", 480, 500);
			tutorial.message = Text("TutorialMessage", go, "", 480, 450);
			tutorial.gameplay = gameplay;
			tutorial.hud = hud;
		}

		static void BuildMainMenu()
		{
			GameObject go = Camera("MainMenu");
			MainMenu menu = Add<MainMenu>(go);
			menu.soundOK = Sound("ok");
			menu.bestScoreLabel = Text("BestScore", go, "", 480, 600);
			Label("BestScoreTitle", go, EvlalixStrings.MENU_BEST_SCORE, 480, 620);
			tk2dUIItem play = Button("Play", go, menu, "StartGame", 480, 120);
			Slide(play, AnimatedItem.Direction.Down);
			List<tk2dSprite> playSprites = new List<tk2dSprite>();
			// The Play button holds one sprite per language, all stacked on the button.
			foreach (string language in languages) playSprites.Add(Sprite("Play" + language, play.gameObject, 120, 60, 480, 120));
			menu.playSprites = playSprites.ToArray();
			Slide(Button("Store", go, menu, "OpenStore", 860, 300), AnimatedItem.Direction.Right);
			Slide(Button("Missions", go, menu, "OpenMissions", 860, 220), AnimatedItem.Direction.Right);
			Slide(Button("Options", go, menu, "OpenOptions", 860, 140), AnimatedItem.Direction.Right);
			menu.leaderboardButton = Button("Leaderboards", go, menu, "OpenLeaderboards", 100, 140);
			Slide(menu.leaderboardButton, AnimatedItem.Direction.Up);
			menu.appStoreButton = Button("AppStore", go, menu, "OpenAppStore", 100, 60);
			menu.googlePlayButton = Button("GooglePlay", go, menu, "OpenGooglePlay", 240, 60);

			tk2dUIItem spin = Button("Characters", go, menu, "ExpandCharacters", 480, 320);
			Add<SpinSprite>(spin.gameObject);
			Slide(spin, AnimatedItem.Direction.Up);
			// Character buttons run 140 apart from x 340, so indexes 0, 1 and 2 sit at 340, 480
			// and 620. Each button has a lock sprite, and the large icons all share the spin
			// button's position.
			for (int i = 0; i < characters.Length; i++) {
				tk2dUIItem button = Button(characters[i].ToString(), go, menu, "SelectedCharacter", 340 + 140 * i, 440);
				Add<CharacterButton>(button.gameObject).character = characters[i];
				Sprite("Lock", button.gameObject, 40, 40, 340 + 140 * i, 440);
				Add<CharacterIcon>(Sprite("Icon" + characters[i], go, 100, 100, 480, 320).gameObject).character = characters[i];
			}
		}

		static void BuildPause()
		{
			PauseMenu pause = Menu<PauseMenu>("PauseMenu");
			GameObject go = pause.gameObject;
			Label("PauseTitle", go, EvlalixStrings.MENU_PAUSE, 480, 600);
			pause.musicButton = Toggle("PauseMusic", go, pause, "ToogleMusic", 380, 500);
			pause.soundButton = Toggle("PauseSound", go, pause, "ToogleSound", 580, 500);
			pause.soundActivated = Sound("activated");
			// The three rows sit at y 400, 320 and 240.
			pause.missionContainers = new[] { MissionRow("PauseMission0", go, 400, true), MissionRow("PauseMission1", go, 320, true), MissionRow("PauseMission2", go, 240, true) };
			pause.moreMissions = Label("MoreMissions", go, EvlalixStrings.ABOUT_MISSIONS_COMING, 480, 320).gameObject;
			Slide(Button("Resume", go, pause, "GoBack", 480, 140), AnimatedItem.Direction.Down);
			Slide(Button("Restart", go, pause, "Reset", 320, 140), AnimatedItem.Direction.Down);
			Slide(Button("Home", go, pause, "GoHome", 640, 140), AnimatedItem.Direction.Down);
			Button("PauseFanPage", go, pause, "OpenFacebook", 880, 60);
		}

		static Store BuildStore()
		{
			Store store = Menu<Store>("StoreMenu");
			GameObject go = store.gameObject;
			store.alert = alert;
			store.coins = Text("StoreCoins", go, "", 800, 600);
			store.title = Add<StringManagerComponent>(Text("StoreTitle", go, "", 480, 600).gameObject);
			store.soundBuyCoins = Sound("buy coins");
			store.soundBuyItems = Sound("buy item");
			Button("StoreBack", go, store, "GoBack", 60, 600);
			// Tabs sit at x 200, 480 and 760 along y 540, and each StoreButton records the page it
			// selects.
			Tab(store, "PowerupsTab", Store.Page.Powerups, 200);
			Tab(store, "CharactersTab", Store.Page.Characters, 480);
			Tab(store, "CoinsTab", Store.Page.Coins, 760);

			StorePage powerups = Page(store, "PowerupsPage", Store.Page.Powerups, StorePage.Type.ScrollVertically, EvlalixStrings.STORE_POWERUPS);
			// Counter items pass their single price of 100 or 250. Upgrade items pass 0 and get
			// their own upgradePrices in Item.
			Item(powerups, "BuyBondiSmall", "BondiSmall", StoreItem.Type.Counter, 100, 460);
			Item(powerups, "BuyBondiBig", "BondiBig", StoreItem.Type.Counter, 250, 400);
			Item(powerups, "BuyLife", "Life", StoreItem.Type.Upgrade, 0, 340);
			Item(powerups, "BuyMagnet", "Magnet", StoreItem.Type.Upgrade, 0, 280);
			Item(powerups, "BuyInvincible", "Invincible", StoreItem.Type.Upgrade, 0, 220);
			Item(powerups, "BuyScoreMultiplier", "ScoreMultiplier", StoreItem.Type.Upgrade, 0, 160);
			// Ids "0" to "2", each priced 300, step down 40 from y 100: 100, 60, 20.
			for (int i = 0; i < 3; i++) Item(powerups, "SkipMission" + i, i.ToString(), StoreItem.Type.Mission, 300, 100 - 40 * i);

			StorePage characterPage = Page(store, "CharactersPage", Store.Page.Characters, StorePage.Type.SelectHorizontaly, EvlalixStrings.STORE_CHARACTERS);
			GameObject page = characterPage.gameObject;
			// The price is 1000 times the index, so the first character gets 0 and the second
			// 1000.
			for (int i = 0; i < characters.Length; i++) Item(characterPage, "Store" + characters[i], characters[i].ToString(), StoreItem.Type.Character, 1000 * i, 320);
			// Character items have no buttons of their own, so the page carries the Unlock, Next
			// and Previous buttons and its own labels.
			characterPage.buttonUnlock = Button("Unlock", page, characterPage, "BuySelectedItem", 480, 160);
			Button("NextCharacter", page, characterPage, "NextItem", 800, 320);
			Button("PreviousCharacter", page, characterPage, "PreviousItem", 160, 320);
			characterPage.lockSprite = Sprite("CharacterLock", page, 40, 40, 480, 320);
			characterPage.boardLocked = Sprite("BoardLocked", page, 300, 300, 480, 320);
			characterPage.boardUnlocked = Sprite("BoardUnlocked", page, 300, 300, 480, 320);
			characterPage.coinIcon = Sprite("CharacterCoin", page, 30, 30, 420, 200);
			characterPage.itemNameLabel = Text("CharacterName", page, "", 480, 480);
			characterPage.costLabel = Text("CharacterCost", page, "", 480, 200);
			characterPage.selectLabel = Label("SelectLabel", page, EvlalixStrings.STORE_SELECT, 480, 160);
			characterPage.selectedSprite = Sprite("Selected", page, 120, 60, 480, 160);

			StorePage coinsPage = Page(store, "CoinsPage", Store.Page.Coins, StorePage.Type.ScrollVertically, EvlalixStrings.STORE_COINS);
			string[] packs = { "Alfapack", "Betapack", "Megapack", "Hexapack", "Solfapack" };
			// packs and the inline price array are indexed together, so both need five entries;
			// Alfapack passes 1000 and Hexapack 20000. Rows step down 60 from y 480.
			for (int i = 0; i < packs.Length; i++) Item(coinsPage, "Buy" + packs[i], packs[i], StoreItem.Type.InAppPurchase, new[] { 1000, 3000, 8000, 20000, 50000 }[i], 480 - 60 * i);
			Item(coinsPage, "BuyDoubleCoins", "DoubleCoins", StoreItem.Type.InAppPurchase, 0, 180);
			Button("Restore", coinsPage.gameObject, store, "RestoreTransactions", 480, 100);
			return store;
		}

		static void Tab(Store store, string name, Store.Page page, float x)
		{
			tk2dUIItem item = Button(name, store.gameObject, store, "SelectedPage", x, 540);
			StoreButton button = Add<StoreButton>(item.gameObject);
			button.page = page;
			button.selectedSprite = Sprite(name + "Selected", item.gameObject, 120, 60, x, 540);
		}

		static StorePage Page(Store store, string name, Store.Page page, StorePage.Type type, EvlalixStrings title)
		{
			StorePage storePage = Add<StorePage>(Obj(name, store.gameObject));
			storePage.page = page;
			storePage.type = type;
			Add<StringManagerComponent>(storePage.gameObject).stringId = title;
			return storePage;
		}

		/// <summary>A sellable item; its object is its buy button, except on the character page.</summary>
		static StoreItem Item(StorePage page, string name, string id, StoreItem.Type type, int price, float y)
		{
			GameObject go = Obj(name, page.gameObject, 480, y);
			StoreItem item = Add<StoreItem>(go);
			item.id = id;
			item.type = type;
			item.uniquePrice = price;
			item.alert = alert;
			// Character items stop after a 200 by 300 sprite, with no tk2dUIItem, labels or
			// description string.
			if (type == StoreItem.Type.Character) {
				Sprite(go, 200, 300);
				return item;
			}
			Sprite(go, 600, 50);
			// The item object is its own button target, with BuyItem as the handler.
			tk2dUIItem button = Add<tk2dUIItem>(go);
			button.target = go;
			button.handler = "BuyItem";
			item.priceLabel = Text(name + "Price", go, "", 700, y);
			item.coinIcon = Sprite(name + "Coin", go, 30, 30, 660, y);
			item.description = Text(name + "Text", go, "", 400, y);
			// Each type adds its own parts. Counter adds a count label and a Bondi description
			// chosen by id. Upgrade adds three prices and level icons at x 500, 520 and 540.
			// InAppPurchase adds a lower-case product id, so "Megapack" becomes "megapack".
			// Mission items get none of these.
			if (type == StoreItem.Type.Counter) {
				item.counterLabel = Text(name + "Count", go, "", 560, y);
				Add<StringManagerComponent>(item.description.gameObject).stringId = id == "BondiSmall" ? EvlalixStrings.STORE_POWERUP_BONDI_SMALL_DESC : EvlalixStrings.STORE_POWERUP_BONDI_BIG_DESC;
			} else if (type == StoreItem.Type.Upgrade) {
				item.upgradePrices = new[] { 200, 500, 1000 };
				item.upgradeIcons = new[] { Sprite(name + "Level1", go, 20, 20, 500, y), Sprite(name + "Level2", go, 20, 20, 520, y), Sprite(name + "Level3", go, 20, 20, 540, y) };
				Add<StringManagerComponent>(item.description.gameObject).stringId = UpgradeText(id);
			} else if (type == StoreItem.Type.InAppPurchase) {
				item.inappId = id.ToLowerInvariant();
				Add<PriceLabel>(item.priceLabel.gameObject).productId = item.inappId;
				Add<StringManagerComponent>(item.description.gameObject).stringId = id == "DoubleCoins" ? EvlalixStrings.STORE_DOUBLE_COINS_DESC : EvlalixStrings.STORE_COINS_DESC;
			}
			return item;
		}

		static EvlalixStrings UpgradeText(string id)
		{
			// Any id other than the first three, such as ScoreMultiplier, maps to the score
			// upgrade text.
			switch (id) {
				case "Life": return EvlalixStrings.STORE_POWERUP_CRYSTAL_UPGRADE;
				case "Magnet": return EvlalixStrings.STORE_POWERUP_MAGNET_UPGRADE;
				case "Invincible": return EvlalixStrings.STORE_POWERUP_INVINCIBLE_UPGRADE;
				default: return EvlalixStrings.STORE_POWERUP_SCORE_UPGRADE;
			}
		}

		static Debriefing BuildDebriefing()
		{
			GameObject go = Camera("Debriefing");
			Debriefing debriefing = Add<Debriefing>(go);
			debriefing.blackLayer = Add<tk2dSlicedSprite>(Obj("DebriefingShade", go, 480, 320, 5));
			debriefing.backSound = Sound("back");
			GameObject panel = Sprite("DebriefingPanel", go, 600, 400, 480, 380).gameObject;
			// The panel is tagged for the up animation, and the three bottom buttons get the down
			// tag through DownButton. Both tags must exist in the project's tag list.
			panel.tag = "DebriefingUpAnim";
			Add<AnimatedItem>(panel).direction = AnimatedItem.Direction.Up;
			debriefing.coins = Text("DebriefingCoins", panel, "", 480, 420);
			debriefing.distance = Text("DebriefingScore", panel, "", 480, 480);
			debriefing.zombies = Text("DebriefingZombies", panel, "", 480, 360);
			debriefing.highscore = Sprite("NewBest", panel, 100, 40, 640, 480);
			Add<tk2dUIProgressBar>(Sprite("ZombieBar", panel, 300, 30, 480, 330).gameObject);
			Add<SpinSprite>(Sprite("DebriefingSpin", panel, 200, 200, 300, 400).gameObject);
			List<tk2dSprite> portraits = new List<tk2dSprite>();
			// Adds one portrait per character, all stacked at the spin sprite's spot.
			foreach (Settings.Character character in characters) portraits.Add(Sprite("Debriefing" + character, panel, 100, 100, 300, 400));
			debriefing.characters = portraits.ToArray();
			DownButton(Button("Restart", go, debriefing, "Reset", 320, 120));
			DownButton(Button("Home", go, debriefing, "OpenHome", 480, 120));
			DownButton(Button("Store", go, debriefing, "OpenStore", 640, 120));
			return debriefing;
		}

		static void DownButton(tk2dUIItem item)
		{
			item.gameObject.tag = "DebriefingDownAnim";
			Add<AnimatedItem>(item.gameObject).direction = AnimatedItem.Direction.Down;
		}

		static void BuildPrize()
		{
			PrizeMenu prize = Menu<PrizeMenu>("PrizeMenu");
			GameObject go = prize.gameObject;
			prize.coinsLabel = Text("PrizeCoins", go, "", 800, 600);
			prize.coinTarget = Obj("CoinTarget", go, 800, 600).transform;
			prize.backButton = Button("PrizeBack", go, prize, "GoBack", 480, 80);
			prize.hexarock = Obj("Hexarock", go, 480, 320).transform;
			List<tk2dUIItem> hexagons = new List<tk2dUIItem>();
			for (int i = 0; i < 6; i++) {
				// The six hexagons share one start point and are rotated 60 degrees apart: 0, 60,
				// and so on up to 300.
				tk2dUIItem hexagon = Button("Hexa" + i, prize.hexarock.gameObject, prize, "SelectHexa", 480, 420);
				hexagon.transform.eulerAngles = new Vector3(0, 0, 60 * i);
				hexagons.Add(hexagon);
			}
			prize.prizeButtons = hexagons.ToArray();
			GameObject prizeObject = Obj("Prize", go, 480, 320);
			prize.prizeTransform = prizeObject.transform;
			prize.coinPrize = Text("PrizeAmount", prizeObject, "", 480, 280);
			// packs and rewards pair by index: small with 250, medium with 500, big with 1000.
			prize.packs = new[] { Sprite("PackSmall", prizeObject, 80, 80, 480, 320), Sprite("PackMedium", prizeObject, 100, 100, 480, 320), Sprite("PackBig", prizeObject, 120, 120, 480, 320) };
			prize.rewards = new[] { 250, 500, 1000 };
			// Five display coins reuse AddCoin and then have their collider destroyed.
			for (int i = 0; i < 5; i++) {
				Coin coin = AddCoin("PrizeCoin" + i, go, 480, 320);
				Object.Destroy(coin.collider);
			}
		}

		static MissionsMenu BuildMissionsMenu()
		{
			MissionsMenu menu = Menu<MissionsMenu>("MissionsMenu");
			GameObject go = menu.gameObject;
			menu.gameplay = gameplay;
			menu.soundPackWin = Sound("pack won");
			Label("MissionsTitle", go, EvlalixStrings.MENU_MISSIONS, 480, 600);
			// The rows sit at y 460, 380 and 300, and each slides in from the right.
			menu.missionContainers = new[] { MissionRow("Mission0", go, 460, true), MissionRow("Mission1", go, 380, true), MissionRow("Mission2", go, 300, true) };
			foreach (MissionContainer row in menu.missionContainers) Slide(row, AnimatedItem.Direction.Right);
			menu.multiplicatorInfo = Obj("MultiplierInfo", go, 480, 200);
			menu.multiplyText = Text("Multiplier", menu.multiplicatorInfo, "", 480, 200);
			menu.multiplyContainer = Add<tk2dSpriteAnimator>(menu.multiplyText.gameObject);
			Add<tk2dUIProgressBar>(Sprite("MultiplierBar", menu.multiplicatorInfo, 300, 30, 480, 160).gameObject);
			menu.missionsCompleted = Label("AllMissionsDone", go, EvlalixStrings.ABOUT_MISSIONS_COMING, 480, 380).gameObject;
			menu.buttonBack = Button("MissionsBack", go, menu, "GoBack", 60, 600);
			menu.buttonForward = Button("MissionsForward", go, menu, "GoBack", 880, 80);
			Button("MissionsFanPage", go, menu, "OpenFacebook", 80, 80);
			return menu;
		}

		static void BuildOptions()
		{
			Options options = Menu<Options>("OptionsMenu");
			GameObject go = options.gameObject;
			Label("OptionsTitle", go, EvlalixStrings.MENU_OPTIONS, 480, 600);
			// The toggles sit at x 300, 480 and 660.
			options.musicButton = Toggle("Music", go, options, "ToogleMusic", 300, 480);
			options.soundButton = Toggle("Sound", go, options, "ToogleSound", 480, 480);
			options.tutorialButton = Toggle("TutorialToggle", go, options, "ToogleTutorial", 660, 480);
			options.soundActivated = Sound("activated");
			tk2dUIItem language = Button("Language", go, options, "ChangeLanguage", 480, 360);
			List<tk2dSprite> flags = new List<tk2dSprite>();
			// The flags use the same language order as the play sprites in BuildMainMenu.
			foreach (string name in languages) flags.Add(Sprite("Language" + name, language.gameObject, 60, 40, 480, 360));
			options.languages = flags.ToArray();
			options.gPlusButton = Button("GooglePlus", go, options, "LoginToGPlus", 480, 260);
			options.gPlusLabel = Text("GooglePlusLabel", options.gPlusButton.gameObject, "", 480, 260);
			options.aboutButton = Button("About", go, options, "OpenAbout", 480, 160);
			Button("OptionsBack", go, options, "GoBack", 60, 600);

			About about = Menu<About>("AboutMenu");
			about.scrollObject = Obj("Credits", about.gameObject);
			EvlalixStrings[] credits = { EvlalixStrings.ABOUT_CREDITS_TITLE, EvlalixStrings.ABOUT_DEVELOPED_BY, EvlalixStrings.ABOUT_COPYRIGHT, EvlalixStrings.ABOUT_FB_FOLLOW_US };
			// Credits stack 100 apart inside the scroll object, at y 0, -100, -200 and -300.
			for (int i = 0; i < credits.Length; i++) Label("Credit" + i, about.scrollObject, credits[i], 480, -100 * i);
			Button("AboutBack", about.gameObject, about, "GoBack", 60, 600);
		}

		/// <summary>
		/// Set by BuildMenus from BuildAlert's result; BuildStore and Item read it.
		/// </summary>
		static Alert alert;

		static Alert BuildAlert()
		{
			// This local hides the field, so the field is filled only when the caller stores the
			// returned value.
			Alert alert = Menu<Alert>("Alert");
			GameObject panel = Panel("AlertPanel", alert.gameObject);
			alert.title = Text("AlertTitle", panel, "", 480, 400);
			alert.message = Text("AlertMessage", panel, "", 480, 340);
			alert.buttonOk = Button("AlertOK", panel, alert, "Accept", 400, 240).gameObject;
			alert.buttonBack = Button("AlertBack", panel, alert, "Cancel", 560, 240).gameObject;
			return alert;
		}

		static void BuildParentalGate()
		{
			ParentalGate gate = Menu<ParentalGate>("ParentalGate");
			GameObject panel = Panel("GatePanel", gate.gameObject);
			Label("GateTitle", panel, EvlalixStrings.MENU_PARENTAL_GATE_TITLE, 480, 560);
			gate.message = Text("GateMessage", panel, "", 480, 500);
			gate.codeEntered = Text("GateCode", panel, "", 480, 440);
			// Ten digit buttons run 60 apart from x 200 to 740, each with a label child showing
			// its digit and all using the EnterNumber handler.
			for (int digit = 0; digit < 10; digit++) Text("Digit" + digit + "Label", Button("Digit" + digit, panel, gate, "EnterNumber", 200 + 60 * digit, 300).gameObject, digit.ToString(), 200 + 60 * digit, 300);
			Button("GateCancel", panel, gate, "Cancel", 480, 160);
		}
	}
}
