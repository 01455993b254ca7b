// Stand-in for 2D Toolkit's sprite animator: a played clip runs for a fixed time, then
// AnimationCompleted is called.
using System;
using UnityEngine;

public class tk2dSpriteAnimationClip {
	public string name;
}

public class tk2dSpriteAnimator : MonoBehaviour {

	const float ClipLength = 0.5f;

	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	private tk2dSpriteAnimationClip clip;
	private float elapsed;
	private bool playing;

	public void Play(string clipName) {
		clip = new tk2dSpriteAnimationClip { name = clipName };
		elapsed = 0f;
		playing = true;
	}

	public bool IsPlaying(string name) {
		return playing && clip.name == name;
	}

	void Update() {
		if (!playing) return;
		elapsed += Time.deltaTime;
		if (elapsed < ClipLength) return;
		playing = false;
		if (AnimationCompleted != null) AnimationCompleted(this, clip);
	}
}
