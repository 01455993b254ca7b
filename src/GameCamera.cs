using UnityEngine;

/// <summary>
/// The view follows the run: its position is the bottom-left of the screen and it scrolls right at
/// the current player's speed while the game is not paused, so a player held by a wall is left
/// behind.
/// </summary>
public class GameCamera : MonoBehaviour {
	public Gameplay gameplay;

	private Vector3 originalPosition;
	private float velocityX;

	void Awake() {
		originalPosition = transform.position;
	}

	void Update() {
		velocityX = gameplay.IsPaused ? 0 : gameplay.CurrentPlayer.Speed;
		transform.Translate(velocityX * Time.deltaTime, 0, 0);
	}

	public void Reset() {
		transform.position = originalPosition;
	}

	/// <summary>
	/// World units are pixels, so the screen in world units is the screen itself.
	/// </summary>
	public Rect GetScreenSize() {
		return new Rect(0, 0, Screen.width, Screen.height);
	}

	public float VelocityX {
		get { return velocityX; }
	}
}
