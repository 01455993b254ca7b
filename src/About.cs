/*
 * Runs a pop-up whose scroll object, once the open animation ends, moves up by distance over time
 * seconds and then loops back to start, until Hide stops the tween and deactivates it.
 */
using UnityEngine;

public class About : PopUpMenu {
	public GameObject scrollObject;
	public int distance = 1000;
	public float time = 10f;
	
	public override void Show(GameObject parentMenu, bool animMiddleCenter, bool cameraRegister) {
		base.Show(parentMenu, animMiddleCenter, cameraRegister);
	}
	
	protected override void ShowDidFinished() {
		base.ShowDidFinished();
		
		scrollObject.SetActive(true);
		ResetScroll();
	}
	
	public override void Hide() {
		base.Hide();
		
		iTween.Stop(scrollObject);
		scrollObject.SetActive(false);
	}
	
	private void ResetScroll() {
		scrollObject.transform.localPosition = Vector3.zero;
		// oncomplete calls ResetScroll again on this object, which makes it loop: with distance
		// 1000 and time 10 it climbs 100 units per second, then jumps back to zero.
		iTween.MoveBy(scrollObject, iTween.Hash("amount", new Vector3(0f, distance, 0f), "time", time, "oncomplete", "ResetScroll", "oncompletetarget", gameObject, "easetype", "linear"));
	}
}
