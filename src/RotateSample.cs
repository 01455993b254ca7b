/*
 * On start, iTween rotates the object back and forth on its x axis. The motion repeats forever
 * after a 0.4 second delay.
 */
using UnityEngine;

public class RotateSample: MonoBehaviour
{
	void Start(){
		iTween.RotateBy(gameObject, iTween.Hash("x", 0.25f, "easeType", "easeInOutBack", "loopType", "pingPong", "delay", .4f));
	}
}
