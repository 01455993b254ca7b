// Stand-in for 2D Toolkit's camera and camera anchor: the screen in world units, one unit a
// pixel, the camera's position at the bottom-left of the view.
using UnityEngine;

public class tk2dCamera : MonoBehaviour {

	public Rect ScreenExtents {
		get { return new Rect(transform.position.x, transform.position.y, Screen.width, Screen.height); }
	}
}

public class tk2dCameraAnchor : MonoBehaviour {
	public tk2dBaseSprite.Anchor AnchorPoint;
}
