/*
 * Sets up the boot screen: starts an analytics session, applies the saved language, initializes
 * Game Center, starts the global timer and loads the Game scene in the background. While loading
 * it shows the localized loading text followed by animated dots.
 */
using UnityEngine;

public class Loading : MonoBehaviour {
	
	public GUIText text;
	AsyncOperation asyncOperation;
	public tk2dTextMesh txtLoading;
	
	float lastTime;
	int frame;
	string[] points = new string[] {"", ".", "..", "..."};
	float pointAnimStepDuration = 0.2f;
	
	void Awake() {
		Flurry.Instance.StartSession("***REMOVED***");
		Settings.LoadLanguage();
		EvlalixStringManager.sharedManager().SetLanguage(Settings.language);
	}
	
	void Start () {
		GameCenter.Instance.Initialize();
		LoadGame();
	}
	
	void LoadGame () {
		Globals.timer.Start();
		asyncOperation = Application.LoadLevelAsync("Game");
	}

	void Update () {
		if (asyncOperation != null && !asyncOperation.isDone) {
			// Every 0.2 real seconds the dot count steps 0, 1, 2, 3 and wraps back to 0.
			if(Time.realtimeSinceStartup - lastTime > pointAnimStepDuration) {
				lastTime = Time.realtimeSinceStartup;
				frame ++;
				frame %= points.Length;
			}
			
			txtLoading.text = EvlalixStringManager.sharedManager().getString(EvlalixStrings.MENU_LOADING) + points[frame];
			txtLoading.Commit();
		}
	}
}
