using UnityEngine;

/// <summary>
/// Logging helpers; isDebug shows debug-only labels such as HUD's metres.
/// </summary>
public class DebugUtils {

	public static bool isDebug = false;

	public static void Log(object message) {
		Debug.Log(message);
	}

	/// <summary>
	/// Logs an error when the condition is false; Unity objects pass as true when they exist.
	/// </summary>
	public static void Assert(bool condition, string message) {
		if (!condition) {
			Debug.LogError(message);
		}
	}
}
