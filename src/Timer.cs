using UnityEngine;

/// <summary>
/// Measures real time between Start and Stop.
/// </summary>
public class Timer {

	private float startTime;

	public void Start() {
		startTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Returns the seconds since Start.
	/// </summary>
	public float Stop() {
		return Time.realtimeSinceStartup - startTime;
	}
}
