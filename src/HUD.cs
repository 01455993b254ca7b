/*
 * Runs the in-game overlay. Each unpaused frame it advances mission progress, updates the life bar
 * and the coin, distance and multiplier texts, and opens pause on Escape. Powerup buttons slide in
 * from the right for three seconds after ShowPowerupsButtons; using one spends a stored level and
 * calls the PowerupBondi. Completed missions appear one at a time in a banner that drops, waits
 * and rises, and later ones are queued.
 */
using UnityEngine;
using System.Collections.Generic;

public class HUD : MonoBehaviour {
	public tk2dTextMesh debugMeters;
	public tk2dTextMesh coins;
	public tk2dTextMesh distance;
	public tk2dTextMesh scoreMultiplier;
	public MissionContainer missionContainer;
	public Transform x2Effect;
	public AudioClip soundOK;
	/// <summary>
	/// Lowest fill of the life bar; see Update.
	/// </summary>
	public float lifeBarFix = 0.14f;

	public MissionManager missionManager;
	/// <summary>
	/// Missions completed while the banner is busy, shown in order once it closes.
	/// </summary>
	List<Mission> missionsToShow = new List<Mission>();
	CharacterIcon[] characterIcons;
	tk2dUIProgressBar progressBar;
	Gameplay gameplay;
	PauseMenu pauseMenu;
	AnimatedItem[] animatedItems;
	PowerupButtonIngame[] powerupButtons;
	PowerupBondi bondi;
	Rect screenSize;
	
	float animTime = 0.5f;
	
	void Awake() {
		gameplay = FindObjectOfType(typeof(Gameplay)) as Gameplay;
		pauseMenu = FindObjectOfType(typeof(PauseMenu)) as PauseMenu;
		bondi = FindObjectOfType(typeof(PowerupBondi)) as PowerupBondi;
		// The screen width from ScreenExtents is used to push the animated buttons off the right
		// edge.
		screenSize = GetComponent<tk2dCamera>().ScreenExtents;
		
		characterIcons = GetComponentsInChildren<CharacterIcon>();
		progressBar = GetComponentInChildren<tk2dUIProgressBar>();
		animatedItems = GetComponentsInChildren<AnimatedItem>();
		powerupButtons = GetComponentsInChildren<PowerupButtonIngame>();
		
		if (!DebugUtils.isDebug) {
			debugMeters.gameObject.SetActive(false);
		}
	}
	
	void Start () {
		foreach (AnimatedItem item in animatedItems) {
			// Saves each rest position before moving the item one screen width right, out of view.
			item.OriginalPosition = item.transform.position;
			item.transform.position += new Vector3(screenSize.width, 0f, 0f);
		}
		
		gameObject.SetActive(false);
		missionContainer.gameObject.SetActive(false);
	}
	
	void OnApplicationPause(bool pauseStatus) {
		// Saves prefs when the app goes to the background; on return, pause opens if a run is in
		// progress.
		if (pauseStatus) {
			PlayerPrefs.Save();
		} else {
			OpenPause();
		}
	}
	
	public void ShowPowerupsButtons() {
		foreach (AnimatedItem item in animatedItems) {
			iTween.MoveTo(item.gameObject, iTween.Hash("position", item.OriginalPosition, "time", animTime, "easetype", "easeOutSine"));
		}
		
		foreach (PowerupButtonIngame item in powerupButtons) {
			item.UpdateInfo();
		}
		
		// The buttons hide on their own after three seconds unless a powerup is used first.
		Invoke("HidePowerupsButtons", 3f);
	}
	
	public void HidePowerupsButtons() {
		foreach (AnimatedItem item in animatedItems) {
			// Moves each item one screen width right from wherever it is, back off-screen.
			Vector3 position = new Vector3(screenSize.width, 0f, 0f);
			iTween.MoveAdd(item.gameObject, iTween.Hash("amount", position, "time", animTime, "easetype", "easeInSine"));
		}
	}
	
	void Update () {
		if (gameplay.IsPaused) {
			return;
		}
		
		MissionPack pack = missionManager.GetCurrentPack();
		foreach (Mission mission in pack.Missions) {
			// A true result from UpdateValue triggers the mission banner.
			if (mission.UpdateValue()) {
				TriggerMissionAnimation(mission);
			}
		}
		
		// Maps HP 0–100 onto lifeBarFix–1: with 0.14, HP 0 gives 0.14, HP 50 gives 0.14 + 0.5 ×
		// 0.86 = 0.57, and HP 100 gives 1.0.
		progressBar.Value = lifeBarFix + (gameplay.HpToShow * 0.01f) * (1f - lifeBarFix);
		
		coins.text = gameplay.CoinsCount.ToString();
		distance.text = ((int) gameplay.Score).ToString();
		scoreMultiplier.text = "x" + Settings.scoreMultiplier;
		
		coins.Commit();
		distance.Commit();
		scoreMultiplier.Commit();
		
		if (Input.GetKeyDown(KeyCode.Escape)) {
			OpenPause();
			SoundUtils.Play(soundOK);
		}
		
		if (DebugUtils.isDebug) {
			debugMeters.text = (int)Tracking.distanceSingle + " mts";
			debugMeters.Commit();
		}
	}
	
	public void UpdateCharacterIcon() {
		foreach (CharacterIcon icon in characterIcons) {
			bool isActive = (icon.character == Settings.characterSelected);
			icon.gameObject.SetActive(isActive);
		}
	}
	
	void OnDownOpenPause() {
	}
	
	void OpenPause() {
		// Pause opens only in the Ingame state, so Escape or resuming in other states does nothing
		// here.
		if (gameplay.GetState() == Gameplay.State.Ingame) {
			pauseMenu.Show(gameObject, true, true);
			gameplay.IsPaused = true;
			Tracking.SaveGeneralValues();
		}
	}
	
	void UsePowerup(tk2dUIItem item) {
		PowerupButtonIngame powerupButton = item.GetComponent<PowerupButtonIngame>();
		StoreItem storeItem = Settings.GetStoreItem(powerupButton.powerupId);
		
		// Needs at least one stored level and an inactive Bondi, so tapping again while the
		// powerup runs does nothing.
		if (storeItem.Level > 0 && bondi.GetState() == PowerupBondi.State.inactive) {
			storeItem.Level = Mathf.Max(0, storeItem.Level - 1);
			Tracking.powerupsUsed++;
			
			Settings.Save();
			powerupButton.UpdateInfo();
			
			HidePowerupsButtons();
			// Cancels the three-second timer so a second hide doesn't run.
			CancelInvoke("HidePowerupsButtons");
			
			bondi.Appear(powerupButton.distance);
		}
	}
	
	public void TriggerMissionAnimation(Mission mission) {
		// An active container means a banner is showing, so the mission waits in the queue.
		if (missionContainer.gameObject.activeSelf) {
			missionsToShow.Add(mission);
		} else {
			ShowMission(mission);
		}
	}
	
	void ShowMission(Mission mission) {
		missionContainer.gameObject.SetActive(true);
		missionContainer.SetMission(mission);
		
		float height = missionContainer.GetComponent<tk2dSprite>().GetBounds().size.y;
		// The container starts half its height above its parent's origin and moves down by its
		// full height in 0.3 s, then HideMissionCompleted runs.
		missionContainer.transform.localPosition = new Vector3(0f, height / 2f, missionContainer.transform.localPosition.z);
		Vector3 missionPosition = new Vector3(0f, -height, 0f);
		iTween.MoveAdd(missionContainer.gameObject, iTween.Hash("amount", missionPosition, "time", 0.3f, "easetype", "easeOutSine", "oncomplete", "HideMissionCompleted", "oncompletetarget", gameObject));
	}
	
	void HideMissionCompleted() {
		float height = missionContainer.GetComponent<tk2dSprite>().GetBounds().size.y;
		Vector3 missionPosition = new Vector3(0f, height, 0f);
		// After a two-second delay it rises by the same height, then the container is deactivated.
		iTween.MoveAdd(missionContainer.gameObject, iTween.Hash("amount", missionPosition, "time", 0.3f, "easetype", "easeOutSine", "delay", 2f, "oncomplete", "DesactiveMissionContainer", "oncompletetarget", gameObject));
	}
	
	void DesactiveMissionContainer() {
		missionContainer.gameObject.SetActive(false);
		// Shows the oldest queued mission; ShowMission reactivates the container, so missions
		// completed meanwhile keep queuing.
		if (missionsToShow.Count > 0) {
			ShowMission(missionsToShow[0]);
			missionsToShow.RemoveAt(0);
		}
	}
	
	public void StartGame() {
		gameplay.SetState(Gameplay.State.Ingame);
	}
}
