// Stand-in for 2D Toolkit's UI: cameras registered with the manager take taps; an item is a
// button that, tapped, flips its toggle, plays its click sound and sends its target the handler
// with the item.
using System.Collections.Generic;
using UnityEngine;

public class tk2dUIManager {

	private static HashSet<tk2dUICamera> cameras = new HashSet<tk2dUICamera>();

	public static void RegisterCamera(tk2dUICamera cam) {
		if (cam != null) cameras.Add(cam);
	}

	public static void UnregisterCamera(tk2dUICamera cam) {
		if (cam != null) cameras.Remove(cam);
	}

	internal static bool IsRegistered(tk2dUICamera cam) {
		return cameras.Contains(cam);
	}
}

public class tk2dUICamera : MonoBehaviour {

	void OnEnable() {
		tk2dUIManager.RegisterCamera(this);
	}
}

public class tk2dUIItem : MonoBehaviour {

	public GameObject target;
	public string handler;

	/// <summary>
	/// Called by the host; false when the item can't take the tap.
	/// </summary>
	public bool Tap() {
		if (!enabled || !gameObject.activeInHierarchy) return false;
		for (Transform t = transform; t != null; t = t.parent) {
			tk2dUICamera cam = t.GetComponent<tk2dUICamera>();
			if (cam == null) continue;
			if (!tk2dUIManager.IsRegistered(cam)) return false;
			break;
		}

		tk2dUIToggleButton toggle = GetComponent<tk2dUIToggleButton>();
		if (toggle != null) toggle.IsOn = !toggle.IsOn;
		tk2dUISoundItem sound = GetComponent<tk2dUISoundItem>();
		if (sound != null && sound.enabled) AudioSource.PlayClipAtPoint(sound.clip, transform.position);
		if (target != null && !string.IsNullOrEmpty(handler)) target.SendMessage(handler, this);
		return true;
	}
}

public class tk2dUIToggleButton : MonoBehaviour {
	public bool IsOn;
}

public class tk2dUIProgressBar : MonoBehaviour {

	private float value;

	public float Value {
		get { return value; }
		set { this.value = Mathf.Clamp01(value); }
	}
}

public class tk2dUISoundItem : MonoBehaviour {
	public AudioClip clip;
}
