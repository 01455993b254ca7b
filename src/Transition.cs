/*
 * Runs a tunnel stage between two locations. Begin puts the enter gate at the end of the last
 * platform and starts the tunnel backgrounds there. Update measures the camera's travel past
 * startX, turns off the old location at three quarters of distance and sets the ready flag past
 * distance. IsReadyForEnd uses that flag and calls End, which stops the tunnels, puts the exit
 * gate after the last tunnel piece and switches location. Gates are hidden once the camera passes
 * them.
 */
using UnityEngine;
using System.Collections.Generic;

public class Transition : Location {
	private BackgroundManager tunnelsManager;
	public PlatformManager platformManager;
	private Type locationFrom;
	private Type locationTo;
	private bool isActive;
	public float distance = 2000f;
	private List<tk2dSprite> gates = new List<tk2dSprite>();
	
	protected override void Awake() {
		base.Awake();
		
		gameObject.SetActive(true);
		
		gates.Add(GameObject.FindGameObjectWithTag("EnterGate").GetComponent<tk2dSprite>());
		gates.Add(GameObject.FindGameObjectWithTag("ExitGate").GetComponent<tk2dSprite>());
		
		tunnelsManager = GetComponentInChildren<BackgroundManager>();
		tunnelsManager.gameObject.SetActive(false);
		
		foreach (tk2dSprite gate in gates) {
			gate.gameObject.SetActive(false);
		}
	}
	
	public void Begin(Type fromLocation, Type toLocation) {
		// Ignored while a transition is running, so repeated calls don't restart it.
		if (isActive) {
			return;
		}
		
		gameObject.SetActive(true);
		
		Vector3 lastPlatformPosition = platformManager.GetLastPlatformPosition();
		
		gameplay.CurrentLocationType = Type.Transition;
		locationFrom = fromLocation;
		locationTo = toLocation;
		isActive = true;
		isReadyToEnd = false;
		startX = lastPlatformPosition.x;
		
		tk2dSprite gate = gates[0];
		gate.gameObject.SetActive(true);
		tunnelsManager.gameObject.SetActive(true);
		
		// The gate's centre sits half its width right of the last platform, so its left edge meets
		// the platform; the tunnels start 2 units before the gate's right edge.
		Vector3 pos = new Vector3(lastPlatformPosition.x + gate.GetBounds().extents.x, -1f, transform.position.z);
		gate.transform.position = pos;
		pos.x += gate.GetBounds().extents.x - 2f;
		
		tunnelsManager.Reset(pos);
	}
	
	public bool isInScreen() {
		tk2dSprite gate = gates[0];
		// True while the enter gate's x is left of the camera's x plus the screen width.
		return gate.transform.position.x < gameCamera.transform.position.x + gameCamera.GetScreenSize().width;
	}
	
	public override void Reset() {
		base.Reset();
		
		isActive = false;
		
		foreach (tk2dSprite gate in gates) {
			gate.gameObject.SetActive(false);
		}
		
		foreach (BackgroundManager background in backgrounds) {
			background.gameObject.SetActive(false);
		}
	}
	
	public override void TranslateAllPlatforms(float x, float y, float z) {
		transform.Translate(x, y, z);
		// Shifts startX with the world so the camera's travel distance stays correct.
		startX += x;
	}
	
	public void End() {
		if (!isActive) {
			return;
		}
		
		tk2dSprite gate = gates[1];
		isActive = false;
		tunnelsManager.Stop();
		
		Vector3 pos = tunnelsManager.GetLastBackgroundPosition();
		
		pos.x += gate.GetBounds().extents.x - 2f;
	
		gate.gameObject.SetActive(true);
		gate.transform.position = pos;
		
		gameplay.SwitchLocation(locationFrom, locationTo);
		Tracking.tunnelPassedSingle++;
	}
	
	public bool IsReadyForEnd() {
		if (!isActive) {
			return false;
		}
		
		// The flag is cleared before End, so one call ends the transition.
		if (isReadyToEnd) {
			isReadyToEnd = false;
			End();
			return true;
		}
		
		return false;
	}
	
	protected override void Update() {
		if (gameplay.IsPaused) {
			return;
		}
		
		if (isActive) {
			// With distance 2000, the old location is turned off once the camera is 1500 past
			// startX, and the transition is ready to end past 2000.
			if (gameCamera.transform.position.x - startX > distance) {
				isReadyToEnd = true;
			} else {
				if (gameplay.isLocationActive(locationFrom)) {
					if (gameCamera.transform.position.x - startX > distance * 0.75f) {
						gameplay.ActiveLocation(locationFrom, false);
					}
				}
			}
		}
		
		foreach (tk2dSprite gate in gates) {
			if (!gate.gameObject.activeSelf) {
				continue;
			}
			
			// A gate is hidden once its right edge is left of the camera's x.
			if (gate.transform.position.x + gate.GetBounds().extents.x < gameCamera.transform.position.x) {
				gate.gameObject.SetActive(false);
			}
		}
	}
	
	public bool IsActive {
		get {
			return isActive;
		}
	}
}
