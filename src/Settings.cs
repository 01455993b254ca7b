using UnityEngine;

/// <summary>
/// Player progress and preferences, kept in PlayerPrefs. Load needs the whole scene live, since it
/// finds every StoreItem and restores its level.
/// </summary>
public class Settings {

	/// <summary>
	/// StoreItem ids of type Character are these names; Debriefing.characters follows this order.
	/// </summary>
	public enum Character {
		Runner,
		Skater,
		Robot
	}

	public class Cheats {
		public Powerup.Type testPowerup = Powerup.Type.None;
	}

	// 10 world units a metre.
	public const float POINTS_TO_METERS = 0.1f;
	public const string GPGS_LEADERBOARD_SCORE = "leaderboard_score";
	public const string GPGS_LEADERBOARD_DISTANCE = "leaderboard_distance";

	// World units the run may go before everything is shifted back.
	public static float DistanceToResetPosition = 10000;
	public static Cheats cheats = new Cheats();

	public static Character characterSelected = Character.Runner;
	public static int coins = 0;
	public static int zombies = 0;
	public static int bestScore = 0;
	public static int bestDistance = 0;
	public static int scoreMultiplier = 1;
	public static bool musicOn = true;
	public static bool soundOn = true;
	public static LANG language = LANG.EN;

	private static StoreItem[] storeItems = new StoreItem[0];

	public static void Load() {
		storeItems = Object.FindObjectsOfType(typeof(StoreItem)) as StoreItem[];

		LoadLanguage();

		// Nothing saved yet: first start, the first character is selected and owned.
		if (PlayerPrefs.GetInt("SettingsSaved") != 1) {
			coins = 0;
			zombies = 0;
			bestScore = 0;
			bestDistance = 0;
			scoreMultiplier = 1;
			musicOn = true;
			soundOn = true;
			characterSelected = (Character)0;
			GetStoreItem(characterSelected.ToString()).Level = 1;
			return;
		}

		coins = PlayerPrefs.GetInt("Coins");
		zombies = PlayerPrefs.GetInt("Zombies");
		bestScore = PlayerPrefs.GetInt("BestScore");
		bestDistance = PlayerPrefs.GetInt("BestDistance");
		scoreMultiplier = PlayerPrefs.GetInt("ScoreMultiplier");
		musicOn = PlayerPrefs.GetInt("MusicOn") == 1;
		soundOn = PlayerPrefs.GetInt("SoundOn") == 1;
		SelectCharacter(PlayerPrefs.GetString("CharacterSelected"));

		foreach (StoreItem item in storeItems) {
			item.Level = PlayerPrefs.GetInt("StoreItem" + item.id);
		}
	}

	/// <summary>
	/// Reads only the language, for the loading screen before the game scene exists.
	/// </summary>
	public static void LoadLanguage() {
		language = (LANG)PlayerPrefs.GetInt("Language");
	}

	public static void Save() {
		PlayerPrefs.SetInt("SettingsSaved", 1);
		PlayerPrefs.SetInt("Coins", coins);
		PlayerPrefs.SetInt("Zombies", zombies);
		PlayerPrefs.SetInt("BestScore", bestScore);
		PlayerPrefs.SetInt("BestDistance", bestDistance);
		PlayerPrefs.SetInt("ScoreMultiplier", scoreMultiplier);
		PlayerPrefs.SetInt("MusicOn", musicOn ? 1 : 0);
		PlayerPrefs.SetInt("SoundOn", soundOn ? 1 : 0);
		PlayerPrefs.SetInt("Language", (int)language);
		PlayerPrefs.SetString("CharacterSelected", characterSelected.ToString());

		// Items sharing an id keep the level of the first one, the one GetStoreItem hands out.
		foreach (StoreItem item in storeItems) {
			PlayerPrefs.SetInt("StoreItem" + item.id, GetStoreItem(item.id).Level);
		}
		PlayerPrefs.Save();
	}

	public static StoreItem GetStoreItem(string id) {
		foreach (StoreItem item in storeItems) {
			if (item.id == id) return item;
		}
		return null;
	}

	public static bool isDoubleCoins() {
		StoreItem item = GetStoreItem("DoubleCoins");
		return item != null && item.Level > 0;
	}

	public static bool IsCharacterLocked(Character character) {
		return GetStoreItem(character.ToString()).Level == 0;
	}

	public static void SelectCharacter(string id) {
		characterSelected = (Character)System.Enum.Parse(typeof(Character), id);
	}
}
