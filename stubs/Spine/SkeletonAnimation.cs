// Stand-in for the Spine runtime's Unity component: plays animationName at timeScale; each pass
// of the animation (one second) raises state.Complete, and a non-looping one stops after it.
using System;
using UnityEngine;

namespace Spine {

	public class CompleteArgs : EventArgs {
	}

	public class AnimationState {

		public event EventHandler<CompleteArgs> Complete;

		internal void RaiseComplete() {
			if (Complete != null) Complete(this, new CompleteArgs());
		}
	}
}

public class SkeletonAnimation : MonoBehaviour {

	const float PassLength = 1f;

	public string animationName;
	public bool loop;
	public float timeScale = 1f;

	public Spine.AnimationState state { get; private set; } = new Spine.AnimationState();

	private string current;
	private float elapsed;
	private bool playing;

	/// <summary>
	/// A fresh state: handlers added before are dropped and the animation starts its pass again.
	/// </summary>
	public void Initialize() {
		state = new Spine.AnimationState();
		current = null;
	}

	void Update() {
		if (animationName != current) {
			current = animationName;
			elapsed = 0f;
			playing = !string.IsNullOrEmpty(current);
		}
		if (!playing) return;
		elapsed += Time.deltaTime * timeScale;
		if (elapsed < PassLength) return;
		if (loop) elapsed -= PassLength;
		else playing = false;
		state.RaiseComplete();
	}
}
