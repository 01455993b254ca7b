using UnityEngine;

/// <summary>
/// Texts of the current language. Each language has a file strings_XX in Resources with one line
/// a key, in the order of EvlalixStrings, so line n is the text of key n.
/// </summary>
public class EvlalixStringManager {

	private static EvlalixStringManager instance;

	private LANG currentLanguage;
	private string[] strings;

	public static EvlalixStringManager sharedManager() {
		if (instance == null) {
			instance = new EvlalixStringManager();
		}
		return instance;
	}

	private EvlalixStringManager() {
		SetLanguage(LANG.EN);
	}

	public void SetLanguage(LANG language) {
		currentLanguage = language;
		TextAsset file = Resources.Load("strings_" + language) as TextAsset;
		strings = file.text.Replace("\r", "").Split('\n');
	}

	/// <summary>
	/// Goes EN, ES, BR and back to EN.
	/// </summary>
	public void SetNextLanguage() {
		SetLanguage((LANG)(((int)currentLanguage + 1) % (int)LANG.COUNT));
	}

	public string getString(EvlalixStrings id) {
		return strings[(int)id];
	}

	public LANG CurrentLanguage {
		get {
			return currentLanguage;
		}
	}
}
