using UnityEngine;

/// <summary>
/// Holds a string id. On an object with a tk2dTextMesh it shows that string in the current
/// language and shows it again after a language change; without a text mesh it only keeps the id
/// (missions and store pages read it).
/// </summary>
public class StringManagerComponent : MonoBehaviour {

	public EvlalixStrings stringId;

	// COUNT: nothing shown yet.
	private LANG shownLanguage = LANG.COUNT;

	// The text is set when the object goes live, before any Start, so scripts that format it
	// afterwards (StoreItem) are not overwritten.
	private void OnEnable() {
		if (shownLanguage != EvlalixStringManager.sharedManager().CurrentLanguage) {
			ShowString();
		}
	}

	private void Update() {
		if (shownLanguage != EvlalixStringManager.sharedManager().CurrentLanguage) {
			ShowString();
		}
	}

	public EvlalixStrings GetStringId() {
		return stringId;
	}

	public void SetString(EvlalixStrings id) {
		stringId = id;
		ShowString();
	}

	private void ShowString() {
		shownLanguage = EvlalixStringManager.sharedManager().CurrentLanguage;
		tk2dTextMesh textMesh = GetComponent<tk2dTextMesh>();
		if (textMesh) {
			textMesh.text = EvlalixStringManager.sharedManager().getString(stringId);
			textMesh.Commit();
		}
	}
}
