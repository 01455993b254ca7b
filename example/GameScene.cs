/*
 * Assembles the game world in code. BuildGame creates the camera and the Gameplay object,
 * BuildWorld then adds locations, platform models, managers, obstacles, coin and special patterns,
 * power-ups and players, and BuildMenus runs last. The builders pass state to each other through
 * the static fields. Most created components copy gameCamera and gameplay from those fields, so
 * both must be set before any helper runs. The players list gathers each Player so that the menu
 * builders can later hand every player the tutorial.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// These fields are filled in order during a build and read by later helpers. Scrolling
		/// reads transition, PowerupPickup reads platformManager, and BuildTutorial and HudPowerup
		/// read hud, so each must be assigned before the helper that reads it.
		/// </summary>
		static GameCamera gameCamera;
		static Gameplay gameplay;
		static Transition transition;
		static PlatformManager platformManager;
		static Tutorial tutorial;
		static HUD hud;

		static void BuildGame()
		{
			// Each build starts with an empty list. AddPlayer fills it during BuildWorld, and
			// BuildMenus later walks it to give each player the tutorial.
			players = new List<Player>();
			GameObject cameraObject = Obj("GameCamera");
			Add<tk2dCamera>(cameraObject);
			gameCamera = Add<GameCamera>(cameraObject);

			GameObject gameplayObject = Obj("Gameplay");
			gameplay = Add<Gameplay>(gameplayObject);
			// The camera and gameplay point at each other, and both fields are set before
			// BuildWorld, whose helpers copy them into the objects they create.
			gameCamera.gameplay = gameplay;
			gameplay.gameCamera = gameCamera;
			gameplay.reverbFilter = Add<AudioReverbFilter>(gameplayObject);
			Add<AudioSource>(gameplayObject).clip = Sound("music");
			gameplay.initialLocation = Location.Type.City;
			// There are three levels, one DifficultSetting object each. Speed goes 300, 350, 400,
			// while gap odds, close-gap odds and per-sector counts rise with it.
			gameplay.difficultSettings = new[] { Difficulty(gameplayObject, 300, 30, 15, 1), Difficulty(gameplayObject, 350, 40, 20, 2), Difficulty(gameplayObject, 400, 50, 25, 3) };

			// The world is built before the menus because BuildMenus reads players, which
			// BuildWorld fills through AddPlayer.
			BuildWorld();
			BuildMenus();
		}

		/// <summary>
		/// Names the child after the speed, so 350 gives "Difficulty350". Gap ranges, coin-sector
		/// odds and special-pattern odds are the same at every level. The single obstacles argument
		/// sets the enemy, obstacle and zombie counts alike, so the middle level gets 2 of each.
		/// </summary>
		static DifficultSetting Difficulty(GameObject parent, float speed, int gaps, int closeGaps, int obstacles)
		{
			DifficultSetting setting = Add<DifficultSetting>(Obj("Difficulty" + speed, parent));
			setting.speed = speed;
			setting.probabilityOfGap = gaps;
			setting.probabilityOfCloseGap = closeGaps;
			setting.gapRangeMin = new Vector2(120, 60);
			setting.gapRangeMax = new Vector2(220, 120);
			setting.probabilityCoinSector = 30;
			setting.probabilitySpecialPattern = 10;
			setting.enemiesCountPerSector = obstacles;
			setting.obstaclesCountPerSector = obstacles;
			setting.zombiesCountPerSector = obstacles;
			return setting;
		}

		static void BuildWorld()
		{
			// The tunnel between locations, with its gates and tunnel backgrounds.
			GameObject transitionObject = Obj("Transition");
			// Scrolling stores this transition in every decoration it makes, so the field has to
			// be set before the location loop below.
			transition = Add<Transition>(transitionObject);
			transition.type = Location.Type.Transition;
			transition.gameCamera = gameCamera;
			transition.gameplay = gameplay;
			// Unity throws if a tag is not in the project's tag list, so EnterGate and ExitGate
			// must be defined there.
			Sprite("EnterGate", transitionObject, 200, 640).gameObject.tag = "EnterGate";
			Sprite("ExitGate", transitionObject, 200, 640).gameObject.tag = "ExitGate";
			Background("Tunnels", transitionObject, 0.5f);

			List<Location> locations = new List<Location>();
			// Creates one Location per entry of places, each with sky and hills backgrounds plus
			// cloud and bush layers. Each layer stores its own speed fraction: 0.1 sky, 0.2
			// clouds, 0.3 hills, 0.5 bushes.
			foreach (Location.Type place in places) {
				Location location = Add<Location>(Obj(place.ToString()));
				location.type = place;
				// Matches the two vehicles per place created below, ids 0 and 1.
				location.VehicleTypeCount = 2;
				location.gameCamera = gameCamera;
				location.gameplay = gameplay;
				Background(place + "Sky", location.gameObject, 0.1f);
				Background(place + "Hills", location.gameObject, 0.3f);
				Scrolling(place + "Cloud", location.gameObject, 0.2f, false, true, 300, 600);
				Scrolling(place + "Bush", location.gameObject, 0.5f, true, false, 700, 40);
				locations.Add(location);
			}
			gameplay.locations = locations.ToArray();

			// Platform models for every location, type and skin the factory asks for.
			GameObject platforms = Obj("Platforms");
			// Copies places and appends Transition so the tunnel gets platform models too. The
			// tunnel gets only the three Ground models, while every other place also gets Normal
			// and Gap in the Air skin, five models in all.
			foreach (Location.Type place in new List<Location.Type>(places) { Location.Type.Transition }) {
				PlatformModel(platforms, place, Platform.Type.Normal, Platform.Skin.Ground, 256);
				PlatformModel(platforms, place, Platform.Type.Gap, Platform.Skin.Ground, 256);
				// Union models are 512 wide, twice the 256 of the other models.
				PlatformModel(platforms, place, Platform.Type.Union, Platform.Skin.Ground, 512);
				if (place != Location.Type.Transition) {
					PlatformModel(platforms, place, Platform.Type.Normal, Platform.Skin.Air, 256);
					PlatformModel(platforms, place, Platform.Type.Gap, Platform.Skin.Air, 256);
				}
			}

			GameObject managers = Obj("Managers");
			SectorFactory factory = Add<SectorFactory>(managers);
			factory.gameplay = gameplay;
			factory.gameCamera = gameCamera;
			factory.platformPool = 25;
			platformManager = Add<PlatformManager>(managers);
			platformManager.gameplay = gameplay;
			platformManager.gameCamera = gameCamera;
			// The transition needs the platform manager, which exists only from the line above on.
			transition.platformManager = platformManager;
			ObstacleManager obstacleManager = Add<ObstacleManager>(managers);
			obstacleManager.gameplay = gameplay;
			obstacleManager.gameCamera = gameCamera;
			DecorationManager decorationManager = Add<DecorationManager>(managers);
			decorationManager.gameplay = gameplay;
			decorationManager.gameCamera = gameCamera;
			Add<DecorationSpawner>(managers).gameplay = gameplay;
			gameplay.coinsManager = Add<CoinsManager>(managers);

			// Obstacles of every location, special patterns, coin patterns and bridge decorations.
			GameObject obstacles = Obj("Obstacles");
			GameObject decorations = Obj("Decorations");
			foreach (Location.Type place in places) {
				for (int id = 0; id < 2; id++) {
					// Width grows by 40 per id: id 0 is 160 wide and id 1 is 200, and the box uses
					// the same size.
					Vehicle vehicle = Add<Vehicle>(Sprite(place + "Vehicle" + id, obstacles, 160 + 40 * id, 80).gameObject);
					Box(vehicle.gameObject, 160 + 40 * id, 80, "Vehicle");
					vehicle.location = place;
					vehicle.id = id;
				}
				Enemy enemy = Add<Enemy>(Obj(place + "Enemy", obstacles));
				Box(enemy.gameObject, 80, 80, "Enemy");
				Add<SkeletonAnimation>(enemy.gameObject);
				Sprite("DieEffect", enemy.gameObject, 80, 80);
				// FindChild looks up the sprite by the name "DieEffect" passed on the line above,
				// so the two names must stay equal.
				Add<tk2dSpriteAnimator>(enemy.transform.FindChild("DieEffect").gameObject);
				enemy.location = place;
				// City, Cave and Woods each get their own enemy type; any other place falls
				// through to Jelly.
				enemy.enemyType = place == Location.Type.City ? Enemy.EnemyType.SpyBoT : place == Location.Type.Cave ? Enemy.EnemyType.Worm : place == Location.Type.Woods ? Enemy.EnemyType.Plant : Enemy.EnemyType.Jelly;
				enemy.soundDie = Sound("enemy die");

				Zombie zombie = Add<Zombie>(Obj(place + "Zombie", obstacles));
				Box(zombie.gameObject, 60, 100, "Zombie");
				Add<SkeletonAnimation>(Obj("Person", zombie.gameObject));
				Add<SkeletonAnimation>(Obj("Zombie", zombie.gameObject));
				Add<tk2dSpriteAnimator>(Sprite("Conversion", zombie.gameObject, 60, 100).gameObject);
				zombie.location = place;
				zombie.soundConvert = Sound("convert");

				Decoration column = Add<Decoration>(Sprite(place + "Column", decorations, 40, 300).gameObject);
				column.type = Decoration.Type.Column;
				column.location = place;
				Decoration light = Add<Decoration>(Sprite(place + "StreetLight", decorations, 30, 200).gameObject);
				light.type = Decoration.Type.StreetLight;
				light.location = place;
			}

			// Each Part is one step of the pattern. StairsUp repeats an up gap of 150 by 100
			// twice. CloseSteps has a close up gap of 0 by 100, then a gap of 200 by 100 with both
			// flags off.
			SpecialPattern(obstacles, "StairsUp", Part(Platform.Type.Normal), Part(Platform.Type.Gap, false, true, 150, 100), Part(Platform.Type.Normal), Part(Platform.Type.Gap, false, true, 150, 100), Part(Platform.Type.Normal));
			SpecialPattern(obstacles, "CloseSteps", Part(Platform.Type.Normal), Part(Platform.Type.Gap, true, true, 0, 100), Part(Platform.Type.Normal), Part(Platform.Type.Gap, false, false, 200, 100), Part(Platform.Type.Normal));

			GameObject coins = Obj("CoinPatterns");
			// Positions come in x, y pairs. CoinsLine puts five coins 50 apart at y 0, CoinsArc
			// lifts the middle ones to 40 and 60, and only the two high patterns are marked
			// avoidable.
			CoinPattern(coins, "CoinsLine", false, 0, 0, 50, 0, 100, 0, 150, 0, 200, 0);
			CoinPattern(coins, "CoinsArc", false, 0, 0, 50, 40, 100, 60, 150, 40, 200, 0);
			CoinPattern(coins, "CoinsHigh", true, 0, 260, 50, 260, 100, 260, 150, 260);
			CoinPattern(coins, "CoinsHighArc", true, 0, 240, 50, 280, 100, 300, 150, 280, 200, 240);

			// The four power-ups, each effect apart so it outlives its pickup.
			GameObject powerups = Obj("Powerups");
			PowerupManager powerupManager = Add<PowerupManager>(powerups);
			powerupManager.gameplay = gameplay;
			powerupManager.distanceRangeMin = 150;
			powerupManager.distanceRangeMax = 300;
			gameplay.powerupManager = powerupManager;
			PowerupPickup(powerups, global::Powerup.Type.Life, false);
			PowerupPickup(powerups, global::Powerup.Type.Magnet, true);
			PowerupPickup(powerups, global::Powerup.Type.Invincible, true);
			PowerupPickup(powerups, global::Powerup.Type.ScoreMultiplier, true);

			PowerupBondi bondi = Add<PowerupBondi>(Sprite("Bondi", null, 300, 150, 0, 100).gameObject);
			bondi.gameplay = gameplay;
			bondi.gameCamera = gameCamera;
			gameplay.bondi = bondi;

			DistanceSign sign = Add<DistanceSign>(Obj("DistanceSign", null, 0, 200));
			sign.citySign = Sprite("CitySign", sign.gameObject, 120, 120);
			sign.woodSign = Sprite("WoodSign", sign.gameObject, 120, 120);
			sign.distanceCounter = Text("DistanceCounter", sign.gameObject);
			sign.gameplay = gameplay;
			sign.gameCamera = gameCamera;
			gameplay.distanceSign = sign;

			// Creates one Player per entry of characters, each appended to players by AddPlayer.
			foreach (Settings.Character character in characters) AddPlayer(character);
		}

		static void Background(string name, GameObject parent, float speed)
		{
			// Each background is a manager object under parent, with one 1024 by 640 sprite child
			// named name + "Sprite".
			BackgroundManager background = Add<BackgroundManager>(Obj(name, parent));
			background.gameCamera = gameCamera;
			background.gameplay = gameplay;
			background.speedPercentaje = speed;
			Sprite(name + "Sprite", background.gameObject, 1024, 640, 512, 320);
		}

		static void Scrolling(string name, GameObject parent, float speed, bool toEdge, bool top, float x, float y)
		{
			// Clouds pass top true and get the two cloud sprite names; any other layer gets an
			// empty name list, which is also handed to its sprite.
			ScrollingDecoration decoration = Add<ScrollingDecoration>(Sprite(name, parent, 200, 80, x, y).gameObject);
			decoration.speedPercentaje = speed;
			decoration.isLoopToScreenEdge = toEdge;
			decoration.isAttachedToTop = top;
			decoration.randomSpriteNames = top ? new[] { "cloud1", "cloud2" } : new string[0];
			decoration.GetComponent<tk2dSprite>().spriteNames = decoration.randomSpriteNames;
			decoration.gameCamera = gameCamera;
			decoration.gameplay = gameplay;
			decoration.transition = transition;
		}

		static void PlatformModel(GameObject parent, Location.Type place, Platform.Type type, Platform.Skin skin, float width)
		{
			// The empty string turns the first enum into text so the three parts join as a string.
			// For example, City, Normal and Ground give "CityNormalGround"; without it the two
			// enum values could not be added.
			Platform platform = Add<Platform>(Sprite(place + "" + type + skin, parent, width, 128).gameObject);
			Box(platform.gameObject, width, 128, "Platform");
			platform.type = type;
			platform.skin = skin;
			platform.location = place;
		}

		static PatternPart Part(Platform.Type type, bool isClose = false, bool isUp = false, float gapX = 0, float gapY = 0)
		{
			// The defaults make a plain step: not close, not up, and a zero gap offset.
			return new PatternPart { type = type, isClose = isClose, isUp = isUp, gapDistance = new Vector2(gapX, gapY) };
		}

		static void SpecialPattern(GameObject parent, string name, params PatternPart[] parts)
		{
			Add<Pattern>(Obj(name, parent)).parts = parts;
		}

		/// <summary>Coins at the given x, y pairs, relative to the pattern.</summary>
		static void CoinPattern(GameObject parent, string name, bool avoidable, params float[] positions)
		{
			CoinsPattern pattern = Add<CoinsPattern>(Obj(name, parent));
			pattern.avoidable = avoidable;
			pattern.gameCamera = gameCamera;
			// The loop steps by two, so positions must have an even length, or positions[i + 1]
			// runs out of range. For example, i = 4 makes the child "Coin2" at positions[4],
			// positions[5].
			for (int i = 0; i < positions.Length; i += 2) AddCoin(name + "Coin" + i / 2, pattern.gameObject, positions[i], positions[i + 1]);
		}

		static Coin AddCoin(string name, GameObject parent, float x, float y)
		{
			// Each coin is a 40 by 40 sprite with a matching box, an animator and the coin sound.
			// BuildPrize reuses this method and then strips the collider.
			GameObject go = Sprite(name, parent, 40, 40, x, y).gameObject;
			Box(go, 40, 40, "Coin");
			Add<tk2dSpriteAnimator>(go);
			Coin coin = Add<Coin>(go);
			coin.gameplay = gameplay;
			coin.gameCamera = gameCamera;
			coin.sound = Sound("coin");
			return coin;
		}

		static void PowerupPickup(GameObject parent, global::Powerup.Type type, bool hasEffect)
		{
			GameObject go = Sprite(type + "Powerup", parent, 60, 60).gameObject;
			Box(go, 60, 60, "Powerup");
			Add<tk2dSpriteAnimator>(go);
			Powerup powerup = Add<Powerup>(go);
			powerup.type = type;
			// Every power-up type gets the same four durations and four life amounts.
			powerup.time = new float[] { 5, 7, 9, 11 };
			powerup.lifeAmount = new[] { 20, 30, 40, 50 };
			// Life passes hasEffect false, so its effect stays null.
			powerup.effect = hasEffect ? Sprite(type + "Effect", null, 120, 120) : null;
			powerup.sound = Sound("powerup");
			powerup.gameCamera = gameCamera;
			powerup.gameplay = gameplay;
			powerup.platformManager = platformManager;
		}

		static void AddPlayer(Settings.Character character)
		{
			GameObject go = Obj("Player" + character, null, 0, 0, -1);
			go.transform.localScale = new Vector3(0.5f, 0.5f, 1);
			Box(go, 100, 160, "Player");
			Add<SkeletonAnimation>(go);
			Add<Renderer>(go);
			Player player = Add<Player>(go);
			player.character = character;
			player.gameCamera = gameCamera;
			player.gameplay = gameplay;
			player.gravity = -2400;
			player.jumpInit = 900;
			player.jumpDeceleration = -1200;
			player.soundHurt = Sound("hurt");
			player.soundHit = Sound("hit");
			player.soundJump = Sound("jump");
			player.soundDoubleJump = Sound("double jump");
			player.soundDieFall = Sound("die fall");
			player.soundDieStuck = Sound("die stuck");
			player.soundDieHurt = Sound("die hurt");
			// A separate child sits 80 below the player's origin, with its own 80 by 20 box and a
			// PlayerFallCollider.
			GameObject fall = Obj("FallCollider", go);
			fall.transform.localPosition = new Vector3(0, -80, 0);
			Add<BoxCollider>(fall).size = new Vector3(80, 20, 10);
			Add<PlayerFallCollider>(fall);
			Add<tk2dSpriteAnimator>(Sprite("Damage", go, 100, 160).gameObject);
			players.Add(player);
		}

		/// <summary>
		/// BuildGame replaces this list, so it holds only the players of the latest build.
		/// </summary>
		static List<Player> players = new List<Player>();
	}
}
