/*
 * Holds game statistics as static counters shared across the program. Fields ending in Single
 * count the current run and are cleared by ResetSingleValues, while General fields build up across
 * runs and are the ones persisted. SaveGeneralValues writes a flag and the general values to
 * PlayerPrefs, and LoadGeneralValues reads them back only when that flag is set. ResetAllValues
 * clears both groups and then saves, so the zeros also overwrite the stored values.
 */
using UnityEngine;

public class Tracking {


	public static float distanceGeneral = 0;
	public static float distanceSingle = 0;
	public static float distanceCoinsCurrent = 0;
	public static float distanceZombiesCurrent = 0;
	public static float distanceCoinsBest = 0;
	public static float distanceZombiesBest = 0;

	public static int coinsSingle = 0;
	public static int coinsGeneral = 0;

	public static int jumpsSingle = 0;
	public static int jumpsGeneral = 0;

	public static int killsSingle = 0;
	public static int killsGeneral = 0;

	public static int obstaclesSingle = 0;
	public static int obstaclesGeneral = 0;

	public static int respawnGeneral = 0;

	/// <summary>
	/// powerupsPurchased is persisted with the general values; powerupsUsed is not, and it is
	/// cleared with each run.
	/// </summary>
	public static int powerupsPurchased = 0;
	public static int powerupsUsed = 0;
	public static int powerupsGrabbedSingle = 0;

	public static int zombiesSingle = 0;

	public static int hitEnemiesSingle = 0;
	public static int avoidEnemiesSingle = 0;
	public static int avoidZombiesSingle = 0;
	public static int tunnelPassedSingle = 0;
	public static int carsSingle = 0;
	public static int killEnemiesJellySingle = 0;
	public static int killEnemiesWormSingle = 0;
	public static int killEnemiesPlantSingle = 0;
	public static int killEnemiesSpyBotSingle = 0;

	public static int grabMagnetSingle = 0;
	public static int grabLifeSingle = 0;
	public static int grabInvincibleSingle = 0;
	public static int grabScoreMultiplierSingle = 0;

	public static int dieFallGeneral = 0;
	public static int dieStuckGeneral = 0;
	public static int dieLifeGeneral = 0;

	public static void ResetSingleValues() {
		distanceSingle = 0;
		distanceCoinsCurrent = 0;
		distanceZombiesCurrent = 0;
		// The Best distances are cleared with the per-run group as well, so they hold a best
		// within one run only.
		distanceCoinsBest = 0;
		distanceZombiesBest = 0;
		
		coinsSingle = 0;
		
		jumpsSingle = 0;

		killsSingle = 0;
	
		obstaclesSingle = 0;

		powerupsGrabbedSingle = 0;

		zombiesSingle = 0;

		hitEnemiesSingle = 0;
		avoidEnemiesSingle = 0;
		avoidZombiesSingle = 0;
		tunnelPassedSingle = 0;
		carsSingle = 0;
		killEnemiesJellySingle = 0;
		killEnemiesWormSingle = 0;
		killEnemiesPlantSingle = 0;
		killEnemiesSpyBotSingle = 0;

		grabMagnetSingle = 0;
		grabLifeSingle = 0;
		grabInvincibleSingle = 0;
		grabScoreMultiplierSingle = 0;

		powerupsUsed = 0;
	}

	public static void ResetAllValues() {
		ResetSingleValues();

		distanceGeneral = 0;

		coinsGeneral = 0;

		jumpsGeneral = 0;

		killsGeneral = 0;

		obstaclesGeneral = 0;

		respawnGeneral = 0;

		powerupsPurchased = 0;

		dieFallGeneral = 0;
		dieStuckGeneral = 0;
		dieLifeGeneral = 0;
		
		SaveGeneralValues();
	}

	public static void SaveGeneralValues() {
		// The flag lets LoadGeneralValues tell stored values from never-saved ones. Every key
		// string must match its counterpart in LoadGeneralValues exactly, including case.
		PlayerPrefs.SetInt("ValuesSaved", 1);

		// These calls update PlayerPrefs in memory; Unity writes them to disk on PlayerPrefs.Save
		// or on a normal quit.
		PlayerPrefs.SetFloat("DistanceGeneral", distanceGeneral);

		PlayerPrefs.SetInt("CoinsGeneral", coinsGeneral);

		PlayerPrefs.SetInt("JumpsGeneral", jumpsGeneral);

		PlayerPrefs.SetInt("KillsGeneral", killsGeneral);

		PlayerPrefs.SetInt("ObstaclesGeneral", obstaclesGeneral);

		PlayerPrefs.SetInt("RespawnGeneral", respawnGeneral);

		PlayerPrefs.SetInt("powerupsPurchased", powerupsPurchased);
	
		PlayerPrefs.SetInt("dieFallGeneral", dieFallGeneral);
		PlayerPrefs.SetInt("dieStuckGeneral", dieStuckGeneral);
		PlayerPrefs.SetInt("dieLifeGeneral", dieLifeGeneral);
	}

	public static void LoadGeneralValues() {
		// GetInt returns 0 for a missing key, so on first launch nothing is loaded and the statics
		// keep their zero initial values.
		if(PlayerPrefs.GetInt("ValuesSaved") == 1) {
			distanceGeneral = PlayerPrefs.GetFloat("DistanceGeneral");
			coinsGeneral = PlayerPrefs.GetInt("CoinsGeneral");
			jumpsGeneral = PlayerPrefs.GetInt("JumpsGeneral");
			killsGeneral = PlayerPrefs.GetInt("KillsGeneral");
			obstaclesGeneral = PlayerPrefs.GetInt("ObstaclesGeneral");
			respawnGeneral = PlayerPrefs.GetInt("RespawnGeneral");
			powerupsPurchased = PlayerPrefs.GetInt("powerupsPurchased");
			dieFallGeneral = PlayerPrefs.GetInt("dieFallGeneral");
			dieStuckGeneral = PlayerPrefs.GetInt("dieStuckGeneral");
			dieLifeGeneral = PlayerPrefs.GetInt("dieLifeGeneral");
		}
	}

	/// <summary>
	/// All members are static, so an instance carries no state of its own.
	/// </summary>
	public Tracking() {
	}
}
