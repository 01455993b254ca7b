/*
 * Represents one character's button, which shows or hides its child Lock sprite and stores a
 * position for other code to read back.
 */
using UnityEngine;

public class CharacterButton : MonoBehaviour {
	
	public Settings.Character character;
	tk2dSprite lockSprite;
	Vector3 originalPosition;
	
	void Awake() {
		// Needs a child named Lock that has a tk2dSprite, or SetLock has nothing to toggle.
		lockSprite = transform.FindChild("Lock").GetComponent<tk2dSprite>();
	}
	
	void Start () {
	}
	
	void Update () {
	}
	
	public void SetLock(bool isLock) {
		lockSprite.gameObject.SetActive(isLock);
	}
	
	public Vector3 OriginalPosition {
		get {
			return originalPosition;
		}
		set {
			originalPosition = value;
		}
	}
}
