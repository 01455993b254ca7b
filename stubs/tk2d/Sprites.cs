// Stand-in for 2D Toolkit's sprites: a size set by the scene gives the bounds (centred on the
// transform), a colour, and a sprite picked by name from a list the scene may give.
using System;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour {

	public enum Anchor {
		LowerLeft, LowerCenter, LowerRight,
		MiddleLeft, MiddleCenter, MiddleRight,
		UpperLeft, UpperCenter, UpperRight
	}

	public Vector2 size;
	public Color color = Color.white;
	public string[] spriteNames = new string[0];
	public string spriteName;

	public Bounds GetBounds() {
		return new Bounds(Vector3.zero, size);
	}

	public Bounds GetUntrimmedBounds() {
		return GetBounds();
	}

	public int GetSpriteIdByName(string name) {
		return Array.IndexOf(spriteNames, name);
	}

	public void SetSprite(int id) {
		spriteName = spriteNames[id];
	}
}

public class tk2dSprite : tk2dBaseSprite {
}

public class tk2dSlicedSprite : tk2dBaseSprite {
	public Vector2 dimensions;
}

public class tk2dSpriteCollectionData {
}
