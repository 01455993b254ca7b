using UnityEngine;

/// <summary>
/// A piece of ground handed out by the SectorFactory; its object also holds a tk2dSprite and a
/// BoxCollider.
/// </summary>
public class Platform : MonoBehaviour {

	public enum Type {
		Normal,
		Gap,
		Union
	}

	// The raised (Air) platforms are the bridges.
	public enum Skin {
		Ground,
		Air,
		Bridge = Air
	}

	public Type type;
	public Skin skin;
	public Location.Type location;

	private bool flipX;

	public bool GetFlipX() {
		return flipX;
	}

	public void SetFlipX(bool flip) {
		flipX = flip;
	}

	public Vector3 GetStreetLightPosition() {
		return new Vector3(transform.position.x, collider.bounds.max.y, transform.position.z);
	}
}
