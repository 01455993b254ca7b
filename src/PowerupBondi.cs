using UnityEngine;

/// <summary>
/// The bus power-up: comes in from the left edge of the view, takes the player on, carries it a
/// given distance at the player's speed, lets it off where the bus is and drives off ahead.
/// </summary>
public class PowerupBondi : MonoBehaviour {

	public enum State {
		inactive,
		appearing,
		carrying,
		leaving
	}

	public Gameplay gameplay;
	public GameCamera gameCamera;
	// Coming in and driving off, the bus goes this many times the player's speed.
	public float overtakeFactor = 2f;

	private State state = State.inactive;
	private Player player;
	private tk2dSprite sprite;
	private float distanceToCarry;
	private float movedDistance;

	void Awake() {
		sprite = GetComponent<tk2dSprite>();
	}

	void Start() {
		// HUD finds the bus with FindObjectOfType in its Awake, so it hides only here.
		gameObject.SetActive(false);
	}

	/// <summary>
	/// distance is in metres; it is carried as distance / POINTS_TO_METERS world units.
	/// </summary>
	public void Appear(float distance) {
		player = gameplay.CurrentPlayer;
		distanceToCarry = distance / Settings.POINTS_TO_METERS;
		movedDistance = 0;

		gameObject.SetActive(true);
		// Just out of view behind the left edge, at the player's height.
		transform.position = new Vector3(gameCamera.transform.position.x - sprite.GetBounds().extents.x, player.transform.position.y, transform.position.z);
		state = State.appearing;
	}

	void Update() {
		if (gameplay.IsPaused) {
			return;
		}

		movedDistance = 0;
		float step = player.Speed * Time.deltaTime;

		switch (state) {
		case State.appearing:
			// A run that ends before the bus arrives leaves the player where it is.
			if (gameplay.GetState() != Gameplay.State.Ingame || player.GetState() == Player.State.Died) {
				state = State.leaving;
				break;
			}
			transform.position = new Vector3(transform.position.x + step * overtakeFactor, player.transform.position.y, transform.position.z);
			if (transform.position.x >= player.transform.position.x) {
				transform.position = new Vector3(player.transform.position.x, transform.position.y, transform.position.z);
				player.SetState(Player.State.InBondi);
				state = State.carrying;
			}
			break;

		case State.carrying:
			// The last frame lets the player off without moving, so no step is counted by both
			// the bus and the player.
			if (distanceToCarry <= 0) {
				LetPlayerOff();
				break;
			}
			movedDistance = Mathf.Min(step, distanceToCarry);
			distanceToCarry -= movedDistance;
			transform.Translate(movedDistance, 0, 0);
			break;

		case State.leaving:
			transform.Translate(step * overtakeFactor, 0, 0);
			float rightEdge = gameCamera.transform.position.x + gameCamera.GetScreenSize().width;
			if (transform.position.x - sprite.GetBounds().extents.x > rightEdge) {
				Reset();
			}
			break;
		}
	}

	void LetPlayerOff() {
		Vector3 position = new Vector3(transform.position.x, transform.position.y, player.transform.position.z);
		player.gameObject.SetActive(true);
		player.transform.position = position;
		player.PreviousPosition = position;
		player.SetState(Player.State.Fall);
		state = State.leaving;
	}

	/// <summary>
	/// Ends a ride at once; the player is put back by its own Reset.
	/// </summary>
	public void Reset() {
		state = State.inactive;
		movedDistance = 0;
		gameObject.SetActive(false);
	}

	public void Translate(float x, float y, float z) {
		transform.Translate(x, y, z);
	}

	/// <summary>
	/// The x moved this frame while carrying the player, 0 otherwise.
	/// </summary>
	public float GetMovedDistance() {
		return movedDistance;
	}

	public State GetState() {
		return state;
	}
}
