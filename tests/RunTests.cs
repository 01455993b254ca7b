/*
 * Plays the Game scene frame by frame and checks running, jumping, distance, score, coins,
 * power-ups, the bus, obstacles, locations and death. It reads these through the player, the
 * Gameplay state and the tracked counters. Flat tunes every difficulty setting to remove gaps and
 * special patterns and to set obstacle counts, so the outcome of a run depends on what each test
 * adds. Until, Grab and Hop step the engine themselves at 60 steps per second, so their second
 * limits are frame counts. Settings are static, and the one the WorldShift test changes is put
 * back in a finally block.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 6-12 (run, distance, coins, obstacles, power-ups, bondi, locations) through the Game scene,
/// then the rules they rest on.
/// </summary>
public class RunTests
{
	/// <summary>
	/// The Game scene (tutorial seen) with level ground: gaps are closed up (their pieces keep the
	/// pools in use), no special patterns, no obstacles unless asked.
	/// </summary>
	static Gameplay Flat(int enemies = 0, int vehicles = 0, int zombies = 0)
	{
		Game.Start();
		Gameplay g = Game.Find<Gameplay>();
		// Every setting is changed, not just the first, because a run moves through them as it
		// goes on.
		foreach (DifficultSetting d in g.difficultSettings) {
			d.probabilityOfCloseGap = d.probabilitySpecialPattern = 0;
			d.gapRangeMin = d.gapRangeMax = new Vector2(0, 0);
			d.enemiesCountPerSector = enemies;
			d.obstaclesCountPerSector = vehicles;
			d.zombiesCountPerSector = zombies;
		}
		return g;
	}

	static float X(Component c) { return c.transform.position.x; }
	static float Y(Component c) { return c.transform.position.y; }

	/// <summary>Waits frames until the condition holds (at most the given seconds).</summary>
	static void Until(System.Func<bool> done, float seconds = 30)
	{
		// Runs up to seconds × 60 frames and stops early once the condition holds. The final
		// assert fails the test if it never held; for example, 3 s allows 180 frames.
		for (int i = 0; i < seconds * 60 && !done(); i++) Engine.Step();
		Assert.True(done());
	}

	/// <summary>Waits for the game to spawn this power-up, then puts it in the runner's way.</summary>
	static Powerup Grab(Gameplay g, Powerup.Type type)
	{
		// Forcing the test power-up makes the game spawn this type. The pooled instance is found
		// even while it is inactive.
		Settings.cheats.testPowerup = type;
		Powerup p = Game.Live("Powerups").GetComponentsInChildren<Powerup>(true).First(x => x.type == type);
		Until(() => p.GetState() == Powerup.State.Visible);
		// Placed 150 units ahead, the power-up is reached in under 2 s. The wait ends once it is
		// the active power-up.
		p.transform.position = g.CurrentPlayer.transform.position + new Vector3(150, 0, 0);
		Until(() => g.CurrentPlayer.PowerupActive == p, 2);
		return p;
	}

	/// <summary>A pooled enemy of the current location, set up at this offset from the player.</summary>
	static Enemy PlaceEnemy(Gameplay g, float dx, float dy)
	{
		// Takes an inactive pooled enemy of the current location. Reset makes it whole again
		// before it is placed.
		Enemy e = Game.Live("Obstacles").GetComponentsInChildren<Enemy>(true).First(x => !x.gameObject.activeSelf && x.location == g.CurrentLocationType);
		e.gameObject.SetActive(true);
		e.Reset();
		e.transform.position = g.CurrentPlayer.transform.position + new Vector3(dx, dy, 0);
		return e;
	}

	/// <summary>Plays on, holding a jump whenever an enemy or a car is just ahead.</summary>
	static void Hop(Gameplay g, float seconds)
	{
		Player p = g.CurrentPlayer;
		// Stops early if the run ends.
		for (int f = 0; f < seconds * 60 && g.GetState() == Gameplay.State.Ingame; f++) {
			// An enemy or car whose left edge lies 0 to 40 units past the player's right edge
			// triggers a 0.5 s held jump, but only from the Run state. Zombies are left to be
			// touched.
			float x = p.collider.bounds.max.x;
			bool ahead = (Object.FindObjectsOfType(typeof(Obstacle)) as Obstacle[]).Any(o => o.type != Obstacle.Type.Zombie && o.collider.bounds.min.x - x > 0 && o.collider.bounds.min.x - x < 40);
			if (ahead && p.GetState() == Player.State.Run) Game.Run("press Space", "wait 0.5", "release Space");
			else Engine.Step();
		}
	}

	// Jobs

	[Fact]
	public void Run_JumpsDoubleJumpsHoldsHigherAndLands()
	{
		Game.Start();
		Game.Run("tap Play", "wait 1");
		Gameplay g = Game.Find<Gameplay>();
		Player p = g.CurrentPlayer;
		Assert.Equal(Gameplay.State.Ingame, g.GetState());
		Assert.Equal(Player.State.Run, p.GetState());
		float ground = Y(p), x = X(p);
		Game.Run("key Space", "wait 0.2");
		// Height after a 0.2 s tap jump, compared later with a held jump.
		float tapped = Y(p) - ground;
		Game.Run("press Space");
		Assert.Equal("doublejump", p.GetComponent<SkeletonAnimation>().animationName);
		// No third jump in the air.
		Game.Run("release Space", "press Space");
		Assert.Equal(Player.State.Fall, p.GetState());
		// 1.5 s is enough to land back at ground height.
		Game.Run("release Space", "wait 1.5");
		Assert.Equal(Player.State.Run, p.GetState());
		Assert.Equal(ground, Y(p), 1);
		// Held, the jump rises higher in the same time.
		Game.Run("press Space", "wait 0.2");
		Assert.True(Y(p) - ground > tapped + 10);
		Game.Run("release Space", "wait 1.5");
		Assert.Equal(Player.State.Run, p.GetState());
		// Only the two take-offs from the ground count as jumps; the presses in the air add none.
		Assert.Equal(2, Tracking.jumpsSingle);
		// Over the test the runner has moved more than 1000 units to the right.
		Assert.True(X(p) - x > 1000);
		Game.NoErrors();
	}

	[Fact]
	public void Distance_MetresScoreHudAndSignEvery100()
	{
		Gameplay g = Flat();
		Game.Run("tap Play", "wait 5");
		// 5 s gives 120 to 150 metres. With multiplier 1, score, tracked distance and HUD all
		// follow the distance, and the sign shows the last hundred passed, which is 100.
		Assert.InRange(g.Distance, 120, 150);
		Assert.Equal(g.Distance, g.Score, 2);
		Assert.Equal(g.Distance, Tracking.distanceSingle, 2);
		Assert.Equal(((int)g.Score).ToString(), Game.Text("HudScore"));
		Assert.Equal("100 Mts", Game.Text("DistanceCounter"));
		Game.NoErrors();
	}

	static int CoinRun(bool doubleCoins)
	{
		Gameplay g = Flat();
		// A chance of 100 puts coins in every sector.
		foreach (DifficultSetting d in g.difficultSettings) d.probabilityCoinSector = 100;
		if (doubleCoins) Settings.GetStoreItem("DoubleCoins").Level = 1;
		Game.Run("tap Play", "wait 15");
		Assert.Equal(Gameplay.State.Ingame, g.GetState());
		// The HUD and the tracked coin count must both agree with the run's count.
		Assert.Equal(g.CoinsCount.ToString(), Game.Text("HudCoins"));
		Assert.Equal(g.CoinsCount, Tracking.coinsSingle);
		Game.NoErrors();
		return g.CoinsCount;
	}

	[Fact]
	public void Coins_PatternsAreCollectedAndDoubled()
	{
		int single = CoinRun(false);
		Assert.True(single > 0);
		// With DoubleCoins owned the second run collects twice as many coins. This relies on both
		// runs meeting the same coins.
		Assert.Equal(2 * single, CoinRun(true));
	}

	[Fact]
	public void Powerups_SpawnAfterRandomDistanceAndLastByLevel()
	{
		Gameplay g = Flat();
		// Level 1 of Invincible is the level whose duration is tested below.
		Settings.GetStoreItem("Invincible").Level = 1;
		Game.Run("tap Play", "wait 1");
		Powerup p = Grab(g, Powerup.Type.Invincible);
		// It appeared between 150 and 320 metres into the run.
		Assert.InRange(g.Distance, 150, 320);
		Assert.Equal(1, Tracking.grabInvincibleSingle);
		// Still active 6.5 s after the grab and gone by 7.5 s.
		Game.Run("wait 6.5");
		Assert.Same(p, g.CurrentPlayer.PowerupActive);
		Game.Run("wait 1");
		Assert.Null(g.CurrentPlayer.PowerupActive);

		// Taken off as the bus does while one fades out, then restarted: the next still runs out.
		Grab(g, Powerup.Type.Magnet);
		Game.Run("wait 5.1");
		g.CurrentPlayer.SetState(Player.State.InBondi);
		Game.Run("key Escape", "wait 1", "tap Restart", "wait 1");
		Grab(g, Powerup.Type.Magnet);
		Game.Run("wait 5.5");
		Assert.Null(g.CurrentPlayer.PowerupActive);
		Game.NoErrors();
	}

	[Fact]
	public void Bondi_ButtonSpendsOneAndTheBusCarriesThePlayer()
	{
		Gameplay g = Flat();
		Settings.GetStoreItem("BondiSmall").Level = 2;
		Game.Run("tap Play", "wait 1");
		// Level 2 means two buses owned, shown as the count.
		Assert.Equal("2", Game.Text("BondiSmallCount"));
		Assert.Equal("0", Game.Text("BondiBigCount"));
		// None owned: BondiBig does not answer.
		Game.Run("tap BondiBig", "tap BondiSmall");
		// One bus is spent from the stored level, so 2 becomes 1.
		Assert.Equal(1, Settings.GetStoreItem("BondiSmall").Level);
		Assert.Equal("1", Game.Text("BondiSmallCount"));
		Until(() => g.CurrentPlayer.GetState() == Player.State.InBondi, 3);
		float boarded = g.Distance;
		Until(() => g.CurrentPlayer.GetState() != Player.State.InBondi, 5);
		// While the player is aboard, the run advances exactly 100 metres.
		Assert.Equal(100, g.Distance - boarded, 1);
		// The run goes on after the bus has left.
		Until(() => !g.bondi.gameObject.activeSelf, 5);
		Assert.Equal(Gameplay.State.Ingame, g.GetState());
		Game.NoErrors();
	}

	[Fact]
	public void Obstacles_CarsJumpedZombiesConvertedEnemiesAvoided()
	{
		// One enemy, one car and one zombie per sector; Hop jumps only the cars and enemies.
		Gameplay g = Flat(1, 1, 1);
		Game.Run("tap Play", "wait 1");
		Hop(g, 20);
		Assert.Equal(Gameplay.State.Ingame, g.GetState());
		Assert.True(Tracking.carsSingle > 0);
		// Every obstacle passed was a car. Every zombie met also went into the saved tally, and
		// none were avoided. Enemies were jumped over and counted as avoided.
		Assert.Equal(Tracking.carsSingle, Tracking.obstaclesSingle);
		Assert.True(Tracking.zombiesSingle > 0);
		Assert.Equal(Tracking.zombiesSingle, Settings.zombies);
		Assert.Equal(0, Tracking.avoidZombiesSingle);
		Assert.True(Tracking.avoidEnemiesSingle > 0);
		Game.NoErrors();
	}

	[Fact]
	public void Locations_TunnelLeadsToANewPlaceFasterWithItsScenery()
	{
		Gameplay g = Flat();
		// The first stretch and the tunnel are both set to 300 so the tunnel comes soon.
		g.difficultSettings[0].distance = 300;
		Game.Find<Transition>().distance = 300;
		// A ground model with no height makes every City platform a bridge, with columns under it.
		Game.Live("Platforms").GetComponentsInChildren<Platform>(true).First(x => x.name == "CityNormalGround").GetComponent<tk2dSprite>().size = new Vector2(256, 0);
		Game.Run("tap Play");
		// During the tunnel, the entry gate and the City columns are live.
		Until(() => g.CurrentLocationType == Location.Type.Transition, 3);
		Assert.NotNull(Game.Live("EnterGate"));
		Assert.NotNull(Game.Live("CityColumn"));
		Until(() => g.CurrentLocationType != Location.Type.Transition);
		Location next = g.GetCurrentLocation();
		Assert.NotEqual(Location.Type.City, next.type);
		Assert.True(next.gameObject.activeSelf);
		// The next place is active and City is not. Speed is 350, and one tunnel has been counted.
		Assert.False(g.isLocationActive(Location.Type.City));
		Assert.Equal(350, g.CurrentPlayer.Speed);
		Assert.Equal(1, Tracking.tunnelPassedSingle);
		Assert.NotNull(Game.Live("ExitGate"));
		Game.Run("wait 15");
		// Long after, backgrounds and decorations still surround the view: they looped and wrapped.
		float cam = X(g.gameCamera);
		// The sky must lie between 512 units behind and 1472 ahead of the camera, and clouds and
		// bushes within their own bands.
		Assert.Contains(Engine.LiveObjects, o => o.name == next.type + "SkySprite" && o.transform.position.x - cam > -512 && o.transform.position.x - cam < 1472);
		Assert.InRange(X(Game.Live(next.type + "Cloud").transform) - cam, -200, 2200);
		Assert.InRange(X(Game.Live(next.type + "Bush").transform) - cam, -200, 1200);
		Assert.NotNull(Game.Live(next.type + "StreetLight"));
		Game.NoErrors();
	}

	// Rules

	[Fact]
	public void Locations_BagRepeatsNoneUntilAllSeen_DifficultyStepsUpAndStays()
	{
		Gameplay g = Flat();
		// With the first stretch at 300 and every later one at 3000, speed is 350 in the first new
		// place and 400 from then on.
		foreach (DifficultSetting d in g.difficultSettings) d.distance = 3000;
		g.difficultSettings[0].distance = 300;
		Game.Find<Transition>().distance = 300;
		Game.Run("tap Play");
		var seen = new System.Collections.Generic.List<Location.Type>();
		var speeds = new System.Collections.Generic.List<float>();
		for (int i = 0; i < 4; i++) {
			Until(() => g.CurrentLocationType == Location.Type.Transition, 60);
			Until(() => g.CurrentLocationType != Location.Type.Transition, 60);
			seen.Add(g.CurrentLocationType);
			speeds.Add(g.CurrentPlayer.Speed);
		}
		// The first three new places are Cave, Woods and Island, in any order and none twice.
		// Sorting compares them by enum order.
		Assert.Equal(new[] { Location.Type.Cave, Location.Type.Woods, Location.Type.Island }, seen.Take(3).OrderBy(t => t));
		// The bag refills with every place but Transition.
		Assert.True(seen[3] < Location.Type.Transition);
		Assert.Equal(new float[] { 350, 400, 400, 400 }, speeds);
		Assert.Equal(Gameplay.State.Ingame, g.GetState());
		Game.NoErrors();
	}

	[Fact]
	public void Sectors_PlatformPoolsLastALongRun()
	{
		// Three fixed random seeds give three layouts, and each must build sectors for 60 s
		// without error.
		for (int seed = 1; seed <= 3; seed++) {
			Game.Start();
			Random.seed = seed;
			Game.Run("tap Play", "wait 1");
			// Taken out of the world as the bus does, the player cannot die: sectors are built for a minute.
			Game.Find<Gameplay>().CurrentPlayer.SetState(Player.State.InBondi);
			Game.Run("wait 60");
			Game.NoErrors();
		}
	}

	[Fact]
	public void Score_IsMetresTimesMultiplier_DoubledByThePowerup()
	{
		Gameplay g = Flat();
		Settings.scoreMultiplier = 3;
		Game.Run("tap Play", "wait 2");
		// With multiplier 3, each metre scores 3.
		Assert.Equal(3 * g.Distance, g.Score, 1);
		Assert.Equal("x3", Game.Text("HudMultiplier"));
		Grab(g, Powerup.Type.ScoreMultiplier);
		float d = g.Distance, s = g.Score;
		Game.Run("wait 3");
		// The score power-up doubles this to 6 per metre. Once it ends, 6 s after the grab, the
		// rate is back to 3.
		Assert.Equal(6 * (g.Distance - d), g.Score - s, 1);
		Game.Run("wait 3");
		d = g.Distance; s = g.Score;
		Game.Run("wait 1");
		Assert.Equal(3 * (g.Distance - d), g.Score - s, 1);
		Game.NoErrors();
	}

	[Fact]
	public void WorldShift_MovesEverythingTogether_DistanceCountsOn()
	{
		Gameplay g = Flat(zombies: 1);
		foreach (DifficultSetting d in g.difficultSettings) d.probabilityCoinSector = 100;
		// A reset distance of 1000 makes the world shift often. The finally block restores 10000
		// even when an assert fails.
		Settings.DistanceToResetPosition = 1000;
		try {
			// Restarted once: the decorations of the first run are handed out again.
			Game.Run("tap Play", "wait 3", "key Escape", "wait 1", "tap Restart", "wait 1");
			Player p = g.CurrentPlayer;
			// The player's lead on the camera must stay the same every frame.
			float ahead = X(p) - X(g.gameCamera), last = g.Distance;
			int shifts = 0;
			for (int i = 0; i < 900; i++) {
				float cam = X(g.gameCamera);
				// What stands still in the world is seen moving back 5 units a frame, shift or not.
				var seen = Engine.LiveObjects.Where(o => (o.GetComponent<Platform>() || o.GetComponent<Obstacle>() || o.GetComponent<Decoration>() || o.GetComponent<Coin>()) && o.transform.position.x - cam > 0).ToDictionary(o => o, o => o.transform.position.x - cam);
				Engine.Step();
				// A camera that moved left marks a shift.
				if (X(g.gameCamera) < cam) shifts++;
				foreach (var o in seen) Assert.Equal(o.Value - 5, o.Key.transform.position.x - X(g.gameCamera), 1);
				// Distance still grows by 0.45 to 0.55 per frame across shifts.
				Assert.InRange(g.Distance - last, 0.45f, 0.55f);
				last = g.Distance;
				Assert.Equal(ahead, X(p) - X(g.gameCamera), 1);
				Assert.Equal(Player.State.Run, p.GetState());
			}
			// Zombies and coins moved along with the shifts and were still met.
			Assert.True(shifts >= 2);
			Assert.True(Tracking.zombiesSingle > 0 && g.CoinsCount > 0);
			Game.NoErrors();
		} finally {
			Settings.DistanceToResetPosition = 10000;
		}
	}

	[Fact]
	public void Death_ByFallingInAGap_OrLeftBehindAtAWall()
	{
		// With default settings the run has gaps, and with no input it ends by a fall.
		Game.Start();
		Gameplay g = Game.Find<Gameplay>();
		Game.Run("tap Play");
		Until(() => g.GetState() == Gameplay.State.Debriefing, 60);
		Assert.Equal(1, Tracking.dieFallGeneral);
		Assert.Equal(0, Tracking.dieStuckGeneral);

		// On flat ground with cars, the player stops at one and dies stuck within 5 s.
		g = Flat(vehicles: 1);
		Game.Run("tap Play");
		Until(() => g.CurrentPlayer.GetState() == Player.State.Stop, 30);
		Until(() => g.GetState() == Gameplay.State.Debriefing, 5);
		Assert.Equal(0, Tracking.dieFallGeneral);
		Assert.Equal(1, Tracking.dieStuckGeneral);
		Game.NoErrors();
	}

	[Fact]
	public void Enemy_SideHitHurts_StompKillsAndBounces_InvincibleKills()
	{
		Gameplay g = Flat();
		Game.Run("tap Play", "wait 1");
		Player p = g.CurrentPlayer;
		// A side hit 100 units ahead costs 20 life (100 to 80) and breaks the enemy, but does not
		// count as a kill.
		Enemy side = PlaceEnemy(g, 100, 0);
		Game.Run("wait 0.5");
		Assert.Equal(80, g.Hp);
		Assert.Equal(1, Tracking.hitEnemiesSingle);
		Assert.False(side.IsIntact);
		Assert.Equal(0, Tracking.killsSingle);

		// 0.6 s after the jump the player is falling when the enemy is put under it.
		Game.Run("key Space", "wait 0.6");
		// Just under the falling player's feet.
		Enemy under = PlaceEnemy(g, 0, -90);
		Until(() => !under.IsIntact, 1);
		float y = Y(p);
		Game.Run("wait 0.1");
		// The stomp sends the player up and counts one kill in both kill counters, with no life
		// lost.
		Assert.True(Y(p) > y);
		Assert.Equal(1, Tracking.killsSingle);
		Assert.Equal(1, Tracking.killEnemiesSpyBotSingle);
		Assert.Equal(80, g.Hp);

		Game.Run("wait 1");
		Grab(g, Powerup.Type.Invincible);
		// While invincible, the touched enemy breaks with no life lost, and neither the hit count
		// nor the kill count rises.
		Enemy last = PlaceEnemy(g, 100, 0);
		Game.Run("wait 0.5");
		Assert.False(last.IsIntact);
		Assert.Equal(80, g.Hp);
		Assert.Equal(1, Tracking.hitEnemiesSingle);
		Assert.Equal(1, Tracking.killsSingle);
		Game.NoErrors();
	}

	[Fact]
	public void Hp_ClampedTo0To100_DeathAtExactlyZero()
	{
		Gameplay g = Flat();
		Game.Run("tap Play", "wait 1");
		g.Hp = 90;
		// 90 plus the life power-up is held at 100.
		Grab(g, Powerup.Type.Life);
		Assert.Equal(100, g.Hp);
		// 30 - 50 is kept at 0, and only exactly 0 kills.
		g.Hp = 30;
		PlaceEnemy(g, 100, 0).hurtHP = 50;
		Game.Run("wait 0.5");
		Assert.Equal(0, g.Hp);
		Assert.Equal(Player.State.Died, g.CurrentPlayer.GetState());
		// The death by life is counted; fall and stuck deaths are not.
		Assert.Equal(1, Tracking.dieLifeGeneral);
		Until(() => g.GetState() == Gameplay.State.Debriefing, 6);
		Assert.Equal(0, Tracking.dieFallGeneral + Tracking.dieStuckGeneral);
		Game.NoErrors();
	}

	[Fact]
	public void Coins_OnlyAvoidableWhileNoCoinsMission_MagnetPullsThemIn()
	{
		Gameplay g = Flat();
		// The second pack holds the no-coins mission: only out-of-reach (avoidable) patterns come.
		g.missionManager.SetNextPack();
		foreach (DifficultSetting d in g.difficultSettings) d.probabilityCoinSector = 100;
		Game.Run("tap Play", "wait 6");
		CoinsPattern[] live = Object.FindObjectsOfType(typeof(CoinsPattern)) as CoinsPattern[];
		// Every coin pattern on screen is out of reach, so no coin is collected until the magnet
		// draws them in.
		Assert.NotEmpty(live);
		Assert.All(live, c => Assert.True(c.avoidable));
		Assert.Equal(0, g.CoinsCount);
		Grab(g, Powerup.Type.Magnet);
		Game.Run("wait 5");
		Assert.True(g.CoinsCount > 0);
		Game.NoErrors();
	}
}
