using UnityEngine;

/// <summary>
/// A group of child coins laid over a coins sector. It is free while inactive; once placed it shows
/// its coins, and it goes back to the free ones when its right end is behind the camera.
/// </summary>
public class CoinsPattern : MonoBehaviour {
	public bool avoidable;
	public GameCamera gameCamera;

	private Coin[] coins;
	private float left;
	private float width;

	void Awake() {
		coins = GetComponentsInChildren<Coin>(true);

		// The spread of the coins in x from the pattern's position, widened by half a coin on
		// each side.
		float coinWidth = coins[0].collider.bounds.size.x;
		left = float.MaxValue;
		float right = float.MinValue;
		foreach (Coin coin in coins) {
			float x = coin.transform.position.x - transform.position.x;
			left = Mathf.Min(left, x);
			right = Mathf.Max(right, x);
		}
		width = right - left + coinWidth;
		left -= coinWidth * 0.5f;
	}

	// Not in Awake: CoinsManager finds the live patterns during the same Awake pass.
	void Start() {
		Reset();
	}

	void Update() {
		if (transform.position.x + left + width < gameCamera.transform.position.x) {
			Reset();
		}
	}

	public void Reset() {
		foreach (Coin coin in coins) {
			coin.Reset();
		}
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Puts the left edge of the leftmost coin at x and the pattern's origin at y, so each coin
	/// keeps its own height above y.
	/// </summary>
	public void Place(float x, float y) {
		transform.position = new Vector3(x - left, y, transform.position.z);
		gameObject.SetActive(true);
		foreach (Coin coin in coins) {
			coin.gameObject.SetActive(true);
			coin.CheckDoubleCoins();
		}
	}

	public void TranslateAllPlatforms(float x, float y, float z) {
		transform.Translate(x, y, z);
	}

	public float Width {
		get { return width; }
	}
}
