using UnityEngine;

/// <summary>
/// Turns its object around z while spinning; it spins from the start.
/// </summary>
public class SpinSprite : MonoBehaviour {

	// Degrees per second; a negative value turns clockwise.
	public float speed = -90f;

	private bool isSpinning = true;

	void Update() {
		if (isSpinning) {
			Vector3 angles = transform.eulerAngles;
			transform.eulerAngles = new Vector3(angles.x, angles.y, angles.z + speed * Time.deltaTime);
		}
	}

	public void StartSpin() {
		isSpinning = true;
	}

	public void StopSpin() {
		isSpinning = false;
	}
}
