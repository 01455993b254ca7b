using UnityEngine;

/// <summary>
/// One piece of a Pattern; gap parts use isClose, isUp and gapDistance as a random gap would.
/// </summary>
[System.Serializable]
public class PatternPart {
	public Platform.Type type;
	public bool isClose;
	public bool isUp;
	public Vector2 gapDistance;
}
