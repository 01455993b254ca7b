/*
 * Runs the end-of-run screen. Show reads the finished run from Gameplay, adds its coins, records
 * best score and distance, saves, reports both bests to leaderboards, then slides panels in while
 * a black layer fades to half opacity. The zombie bar is kept in PlayerPrefs and eases toward its
 * target only after the fade-in ends. Leaving goes through Reset or OpenHome: each runs Hide, then
 * after animTime the matching Apply method deactivates the screen and restarts play or opens the
 * main menu. Reaching zombiesCountToGift zombies opens the prize menu two seconds after Show.
 */
using UnityEngine;
using System.Collections;

public class Debriefing : MonoBehaviour {
	/// <summary>
	/// Seconds for each black-layer fade, and also the delay before ApplyReset or ApplyOpenHome
	/// runs.
	/// </summary>
	private const float animTime = 1f;
	
	public tk2dTextMesh coins;
	public tk2dTextMesh distance;
	public tk2dTextMesh zombies;
	
	public tk2dSprite[] characters;
	public tk2dSlicedSprite blackLayer;
	public tk2dSprite highscore;
	
	/// <summary>
	/// Zombie count that fills the bar completely; at or above it Show opens the prize menu.
	/// </summary>
	public int zombiesCountToGift = 50;
	
	public AudioClip backSound;
	
	tk2dUIProgressBar zombieBar;
	Gameplay gameplay;
	MainMenu mainMenu;
	PrizeMenu prizeMenu;
	SpinSprite spinSprite;
	Store store;
	HUD hud;
	GameObject[] upAnimObjects;
	GameObject[] downAnimObjects;
	
	Rect screenExtents;
	/// <summary>
	/// Bar value, from 0 to 1, that Update eases toward.
	/// </summary>
	float zombieValueTarget;
	/// <summary>
	/// True from Show until the fade-in ends; the bar holds still while it is set.
	/// </summary>
	bool isAnimInProgress;
	
	void Awake() {
		gameplay = FindObjectOfType(typeof(Gameplay)) as Gameplay;
		mainMenu = FindObjectOfType(typeof(MainMenu)) as MainMenu;
		prizeMenu = FindObjectOfType(typeof(PrizeMenu)) as PrizeMenu;
		store = FindObjectOfType(typeof(Store)) as Store;
		hud = FindObjectOfType(typeof(HUD)) as HUD;
		
		upAnimObjects = GameObject.FindGameObjectsWithTag("DebriefingUpAnim");
		downAnimObjects  = GameObject.FindGameObjectsWithTag("DebriefingDownAnim");
		
		zombieBar = GetComponentInChildren<tk2dUIProgressBar>();
		spinSprite = GetComponentInChildren<SpinSprite>();
	}
	
	void Start() {
		screenExtents = GetComponent<tk2dCamera>().ScreenExtents;
		// Makes the black layer one unit larger than the screen in each dimension.
		blackLayer.dimensions = new Vector2(screenExtents.width + 1f, screenExtents.height + 1f);
		
		// Restores the last saved fill, then hides the screen until Show.
		zombieBar.Value = PlayerPrefs.GetFloat("zombiebar");
		gameObject.SetActive(false);
	}
	
	public void Show() {
		gameObject.SetActive(true);
		
		isAnimInProgress = true;
		
		UpdateInfo();
		
		// The default target is the current value, so the bar stays put when no zombies were
		// counted.
		zombieValueTarget = zombieBar.Value;
		int i = 0;
		// The index into characters is compared with the Settings.Character value, so only the
		// entry for the current player's character stays visible.
		foreach (tk2dSprite character in characters) {
			bool isActive = (i == (int)gameplay.CurrentPlayer.character);
			character.gameObject.SetActive(isActive);
			
			i++;
		}
		
		if (Settings.zombies > 0) {
			// The count is capped at the gift count: with a limit of 50, 30 zombies give 0.6 and
			// 80 give 1.0. The value is saved now so the next Start restores it.
			int zombiesCount = Mathf.Min(Settings.zombies, zombiesCountToGift);
			zombieValueTarget = (float)zombiesCount / zombiesCountToGift;
			PlayerPrefs.SetFloat("zombiebar", zombieValueTarget);
		}
		
		// The run's coins go into the saved total before Settings.Save below.
		Settings.coins += gameplay.CoinsCount;
		
		highscore.gameObject.SetActive(false);
		// Score is a float and is stored truncated to an int.
		if (gameplay.Score > Settings.bestScore) {
			Settings.bestScore = (int) gameplay.Score;
			highscore.gameObject.SetActive(true);
		}
		
		if (Tracking.distanceSingle > Settings.bestDistance) {
			Settings.bestDistance = (int)Tracking.distanceSingle;
		}
		
		if (Settings.zombies >= zombiesCountToGift) {
			Invoke("ShowPrizeMenu", 2f);
			// Takes this screen's UI camera off input, so nothing can be pressed until
			// ShowPrizeMenu registers it again two seconds later.
			tk2dUIManager.UnregisterCamera(GetComponent<tk2dUICamera>());
		}
		
		GPGS.Instance.ReportScore(Settings.GPGS_LEADERBOARD_SCORE, Settings.bestScore); 
		GPGS.Instance.ReportScore(Settings.GPGS_LEADERBOARD_DISTANCE, Settings.bestDistance);
		
		Settings.Save();
		
		spinSprite.StopSpin();
		spinSprite.transform.localRotation = Quaternion.identity;
		foreach (GameObject item in upAnimObjects) {
			// Top panels start one screen height above their rest position and drop into place in
			// half a second.
			item.transform.position = item.GetComponent<AnimatedItem>().OriginalPosition + new Vector3(0f, screenExtents.height, 0f);
			iTween.MoveAdd(item, iTween.Hash("amount", new Vector3(0f, -screenExtents.height, 0f), "time", 0.5f, "easetype", "easeOutBack"));
		}
		
		foreach (GameObject item in downAnimObjects) {
			// Bottom panels are parked one screen height below their rest position;
			// ShowButtonsWithAnim lifts them half a second later.
			item.transform.position = item.GetComponent<AnimatedItem>().OriginalPosition - new Vector3(0f, screenExtents.height, 0f);
		}
		
		blackLayer.color = new Color(0f, 0f, 0f, 0f);
		StartCoroutine(FadeInBlackLayer(animTime));
		
		Invoke("ShowButtonsWithAnim", 0.5f);
	}
	
	void ShowButtonsWithAnim() {
		spinSprite.StartSpin();
		foreach (GameObject item in downAnimObjects) {
			iTween.MoveAdd(item, iTween.Hash("amount", new Vector3(0f, screenExtents.height, 0f), "time", 0.5f, "easetype", "easeOutBack"));
		}
	}
	
	public void Hide() {
		// Removes this UI camera from input, so nothing can be pressed while the screen closes.
		tk2dUIManager.UnregisterCamera(GetComponent<tk2dUICamera>());
		
		foreach (GameObject item in downAnimObjects) {
			iTween.MoveAdd(item, iTween.Hash("amount", new Vector3(0f, -screenExtents.height, 0f), "time", 0.5f, "easetype", "easeInBack"));
		}
		
		StartCoroutine(FadeOutBlackLayer(animTime));
		
		// Top panels leave 0.5 s after the bottom ones start and take 0.4 s, so everything is gone
		// by 0.9 s, inside the 1 s animTime.
		Invoke("HideUpObjects", 0.5f);
	}
	
	void HideUpObjects() {
		spinSprite.StopSpin();
		spinSprite.transform.localRotation = Quaternion.identity;
		foreach (GameObject item in upAnimObjects) {
			iTween.MoveAdd(item, iTween.Hash("amount", new Vector3(0f, screenExtents.height, 0f), "time", 0.4f, "easetype", "easeInBack"));
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (!isAnimInProgress) {
			// refVelocity is zeroed each frame, so SmoothDamp starts from rest on every call and
			// closes part of the gap per frame without carrying speed.
			float refVelocity = 0f;
			zombieBar.Value = Mathf.SmoothDamp(zombieBar.Value, zombieValueTarget, ref refVelocity, 0.15f);
		}
		
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// Back is ignored while the store is open or the screen is already closing.
			if (!store.gameObject.activeSelf && !IsInvoking("ApplyReset") && !IsInvoking("ApplyOpenHome")) {
				OpenHome();
				SoundUtils.Play(backSound);
			}
		}
	}
	
	public void UpdateInfo() {
		coins.text = gameplay.CoinsCount.ToString();
		distance.text = ((int)gameplay.Score).ToString();
		// Shows the capped count, for example "50/50" even after 80 zombies.
		zombies.text = Mathf.Min(zombiesCountToGift, Settings.zombies) + "/" + zombiesCountToGift;
		
		coins.Commit();
		distance.Commit();
		zombies.Commit();
	}
	
	void ShowPrizeMenu() {
		tk2dUIManager.RegisterCamera(GetComponent<tk2dUICamera>());
		prizeMenu.Show(gameObject, false, true);
	}
	
	void Reset() {
		Hide();
		// Waits for the fade-out before restarting play.
		Invoke("ApplyReset", animTime);
	}
	
	void OpenStore() {
		store.Show(gameObject, true, true);
	}
		
	void OpenHome() {
		Hide();
		Invoke("ApplyOpenHome", animTime);
	}
	
	void ApplyReset() {
		gameObject.SetActive(false);
		
		// The state is set to Ingame first, then the run is reset, then the HUD icon is refreshed
		// and the powerup buttons slide in.
		gameplay.SetState(Gameplay.State.Ingame);
		gameplay.Reset();
		hud.UpdateCharacterIcon();
		hud.ShowPowerupsButtons();
	}
	
	void ApplyOpenHome() {
		gameObject.SetActive(false);
		mainMenu.Show();
	}
	
	public void ResetZombieBar() {
		// The bar drops to empty, then refills toward the current capped count, which is also
		// saved.
		zombieValueTarget = (float)Mathf.Min(Settings.zombies, zombiesCountToGift) / zombiesCountToGift;
		zombieBar.Value = 0f;
		PlayerPrefs.SetFloat("zombiebar", zombieValueTarget);
	}
	
	/// <summary>
	/// t grows by deltaTime/time each frame, so with time 1 alpha goes from 0 to 0.5 in about a
	/// second; Lerp clamps t, so any overshoot ends at 0.5. Clearing isAnimInProgress at the end
	/// lets the zombie bar start moving.
	/// </summary>
	IEnumerator FadeInBlackLayer(float time) {
		float t = 0f;
        while (t < 1f) {
			yield return new WaitForEndOfFrame();
            t += Time.deltaTime / time;
            float alpha = Mathf.Lerp(0f, 0.5f, t);
            blackLayer.color = new Color(blackLayer.color.r, blackLayer.color.g, blackLayer.color.b, alpha);
		}
		
		isAnimInProgress = false;
	}
	
	/// <summary>
	/// Mirrors the fade-in, going from 0.5 to 0, and leaves isAnimInProgress unchanged.
	/// </summary>
	IEnumerator FadeOutBlackLayer(float time) {
		float t = 0f;
        while (t < 1f) {
			yield return new WaitForEndOfFrame();
            t += Time.deltaTime / time;
            float alpha = Mathf.Lerp(0.5f, 0f, t);
            blackLayer.color = new Color(blackLayer.color.r, blackLayer.color.g, blackLayer.color.b, alpha);
		}
	}
}
