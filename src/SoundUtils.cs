using UnityEngine;

public class SoundUtils {

	/// <summary>
	/// Plays a one-shot sound only while sound is on.
	/// </summary>
	public static void Play(AudioClip clip) {
		if (Settings.soundOn && clip != null) {
			AudioSource.PlayClipAtPoint(clip, Vector3.zero);
		}
	}
}
