/*
 * Marks an object for slide animations and keeps its resting position, which other scripts set or
 * read to move it back.
 */
using UnityEngine;

public class AnimatedItem : MonoBehaviour {
	public enum Direction {
		Right,
		Left,
		Up,
		Down
	}
	
	public Direction direction;
	Vector3 originalPosition = Vector3.zero;
	
	void Start() {
		// Zero counts as unset, so a position assigned through OriginalPosition before Start is
		// kept.
		if (originalPosition == Vector3.zero) {
			originalPosition = transform.position;
		}
	}
	
	public Vector3 OriginalPosition {
		get {
			return originalPosition;
		}
		set {
			originalPosition = value;
		}
	}
}
