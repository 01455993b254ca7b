/*
 * A base class for pop-up screens that slide in over a parent menu and slide back out. Start saves
 * each AnimatedItem's resting position, pushes the item one screen width or height off in its
 * direction, and hides the pop-up. Show brings the items back with iTween, can grow MiddleCenter
 * anchors from zero, and fades a dark layer in by coroutine. Hide plays these moves in reverse.
 * GoBack waits animTime, then ApplyGoBack deactivates the pop-up and hands UI input back to the
 * parent. With cameraRegister set, the pop-up's own UI camera only returns once the fade in ends,
 * so taps are ignored while it animates.
 */
using UnityEngine;
using System.Collections;

public class PopUpMenu : MonoBehaviour {

	/// <summary>
	/// Optional; every use checks it before touching it.
	/// </summary>
	public tk2dSlicedSprite blackLayer;
	public float animTime = 0.5f;
	public float backgroundLayerAlpha = 0.75f;
	public AudioClip backSound;

	/// <summary>
	/// Set once in Start from the camera's screen extents; every slide offset is one full width or
	/// height of it.
	/// </summary>
	protected Rect screenSize;
	/// <summary>
	/// The menu passed to the latest Show; ApplyGoBack re-registers its UI camera and refreshes its
	/// MainMenu, if it has one.
	/// </summary>
	protected GameObject parent;

	/// <summary>
	/// Gathered once in Awake, so children added later are neither scaled nor moved.
	/// </summary>
	private tk2dCameraAnchor[] anchors;
	private AnimatedItem[] animatedItems;
	/// <summary>
	/// Stored by Show and read by Hide, ApplyGoBack and ShowDidFinished, so the hide and the camera
	/// handling mirror the last show.
	/// </summary>
	private bool isMiddleCenterAnimated = false;
	private bool isCameraRegister = false;

	protected virtual void Awake(){
		anchors = GetComponentsInChildren<tk2dCameraAnchor>();
		animatedItems = GetComponentsInChildren<AnimatedItem>();
	}

	// Use this for initialization
	protected virtual void Start () {
		// Needs a tk2dCamera on this same object.
		screenSize = GetComponent<tk2dCamera>().ScreenExtents;

		// Stretched to the screen extents plus one unit on each axis so the dim layer covers the
		// whole view.
		if (blackLayer) blackLayer.dimensions = new Vector2(screenSize.width + 1f, screenSize.height + 1f);

		foreach (AnimatedItem animatedItem in animatedItems) {
			// The pre-offset position is what Show tweens back to; with a screen width of 960, an
			// item at x 10 with Direction.Right waits at x 970.
			animatedItem.OriginalPosition = animatedItem.transform.position;

			if (animatedItem.direction == AnimatedItem.Direction.Right){
				animatedItem.transform.position += new Vector3(screenSize.width, 0f, 0f);
			} else if (animatedItem.direction == AnimatedItem.Direction.Left){
				animatedItem.transform.position += new Vector3(-screenSize.width, 0f, 0f);
			} else if (animatedItem.direction == AnimatedItem.Direction.Down){
				animatedItem.transform.position += new Vector3(0f, -screenSize.height, 0f);
			} else if (animatedItem.direction == AnimatedItem.Direction.Up){
				animatedItem.transform.position += new Vector3(0f, screenSize.height, 0f);
			}
		}

		// The pop-up starts hidden; Show reactivates it.
		gameObject.SetActive(false);

		UpdateInfo();
	}

	protected virtual void GoBack(){
		Hide();
		// Deactivation waits animTime so Hide's tweens and fade can play out first.
		Invoke("ApplyGoBack", animTime);
	}

	protected virtual void ApplyGoBack(){
		gameObject.SetActive(false);

		// Returns input to the parent's camera, which Show took out of tk2dUIManager.
		if (isCameraRegister) tk2dUIManager.RegisterCamera(parent.GetComponent<tk2dUICamera>());

		MainMenu mainMenu = parent.GetComponent<MainMenu>();
		if (mainMenu) mainMenu.UpdateInfo();
	}

	// Update is called once per frame
	protected virtual void Update () {
		// Back button
		if (Input.GetKeyDown(KeyCode.Escape)){
			// In Unity the Android back key also reports as KeyCode.Escape.
			GoBack();
			SoundUtils.Play(backSound);
		}
	}

	/// <summary>
	/// Empty hook that subclasses override to refresh their labels; Start and every Show call it.
	/// </summary>
	public virtual void UpdateInfo(){
	}

	public virtual void Show(GameObject parentMenu, bool animMiddleCenter = true, bool cameraRegister = true){
		parent = parentMenu;
		gameObject.SetActive(true);
		// Runs after activation and before the tweens start, so the labels are already current on
		// the first visible frame.
		UpdateInfo();

		isMiddleCenterAnimated = animMiddleCenter;
		isCameraRegister = cameraRegister;

		if (isMiddleCenterAnimated){
			foreach (tk2dCameraAnchor anchor in anchors) {
				if (anchor.AnchorPoint == tk2dBaseSprite.Anchor.MiddleCenter){
					// Set to zero first so easeOutBack grows the anchor from nothing, overshooting
					// a little before settling at scale 1.
					anchor.transform.localScale = new Vector3(0f, 0f, 0f);

					iTween.ScaleTo(anchor.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f),
													"time", animTime,
													"easetype", "easeOutBack"));
				}
			}
		}

		foreach (AnimatedItem animatedItem in animatedItems) {
			// MoveTo an absolute target, so after Hide's relative MoveBy a later Show still
			// returns each item to the same spot.
			iTween.MoveTo(animatedItem.gameObject, iTween.Hash("position", animatedItem.OriginalPosition,
															   "time", animTime,
															   "easetype", "easeOutSine"));
		}

		if (blackLayer){
			// Keeps the rgb and zeroes only the alpha; the coroutine then raises it.
			blackLayer.color = new Color(blackLayer.color.r, blackLayer.color.g, blackLayer.color.b, 0f);
		}

		// Started by name because StopCoroutine(string), as used in Hide, only stops coroutines
		// started by name.
		StartCoroutine("FadeInBlackLayer", animTime);

		if (isCameraRegister) {
			// Both cameras leave the UI manager: this one comes back in ShowDidFinished, the
			// parent's in ApplyGoBack.
			tk2dUIManager.UnregisterCamera(GetComponent<tk2dUICamera>());
			tk2dUIManager.UnregisterCamera(parent.GetComponent<tk2dUICamera>());
		}
	}

	public virtual void Hide(){
		if (isMiddleCenterAnimated){
			foreach (tk2dCameraAnchor anchor in anchors) {
				if (anchor.AnchorPoint == tk2dBaseSprite.Anchor.MiddleCenter){
					iTween.ScaleTo(anchor.gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 0f),
													"time", animTime,
													"easetype", "easeInBack"));
				}
			}
		}

		foreach (AnimatedItem animatedItem in animatedItems) {
			// Stays zero for any direction other than the four handled, so such an item does not
			// move.
			Vector3 movement = Vector3.zero;
			if (animatedItem.direction == AnimatedItem.Direction.Right){
				movement = new Vector3(screenSize.width, 0f, 0f);
			} else if (animatedItem.direction == AnimatedItem.Direction.Left){
				movement = new Vector3(-screenSize.width, 0f, 0f);
			} else if (animatedItem.direction == AnimatedItem.Direction.Down){
				movement = new Vector3(0f, -screenSize.height, 0f);
			} else if (animatedItem.direction == AnimatedItem.Direction.Up){
				movement = new Vector3(0f, screenSize.height, 0f);
			}

			// Relative move by the same offset Start used, so an item that reached
			// OriginalPosition ends where it waited before the show.
			iTween.MoveBy(animatedItem.gameObject, iTween.Hash("amount", movement,
															      "time", animTime,
															      "easetype", "easeInSine"));

		}

		// A fade in still running would finish the show after this hide, so it stops here.
		StopCoroutine("FadeInBlackLayer");
		StartCoroutine(FadeOutBlackLayer(animTime));

		// Removed at once so taps on the pop-up are ignored while it slides out.
		if (isCameraRegister) tk2dUIManager.UnregisterCamera(GetComponent<tk2dUICamera>());
	}

	protected virtual void ShowDidFinished(){
		// Reached only from the end of FadeInBlackLayer; subclasses can override it to act when
		// the show animation has finished.
		if (isCameraRegister) tk2dUIManager.RegisterCamera(GetComponent<tk2dUICamera>());
	}

	// Fade in
	private IEnumerator FadeInBlackLayer(float time) {
		float t = 0.0f;
		while (t < 1.0f) {
			// Waits before each step, so the first alpha change shows on the next frame.
			yield return new WaitForEndOfFrame();
			// With time 0.5 at 60 fps (deltaTime about 0.0167), t grows by about 0.033 a frame and
			// passes 1 after about 30 frames; Lerp clamps t, so the last alpha is exactly
			// backgroundLayerAlpha.
			t += Time.deltaTime / time;
			float alpha = Mathf.Lerp(0f, backgroundLayerAlpha, t);

			if (blackLayer){
				blackLayer.color = new Color(blackLayer.color.r, blackLayer.color.g, blackLayer.color.b, alpha);
			}
		}
		// Skipped when Hide stops the fade early, so the pop-up's camera is not re-registered in
		// that case.
		ShowDidFinished();
	}
	
	// Fade out
	private IEnumerator FadeOutBlackLayer(float time) {
		float t = 0.0f;
		while (t < 1.0f) {
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime / time;
			// Same timing as the fade in, but it always starts from backgroundLayerAlpha, whatever
			// alpha the layer shows at that moment.
			float alpha = Mathf.Lerp(backgroundLayerAlpha, 0f, t);

			if (blackLayer){
				blackLayer.color = new Color(blackLayer.color.r, blackLayer.color.g, blackLayer.color.b, alpha);
			}
		}
	}
}
