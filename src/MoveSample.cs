using UnityEngine;

public class MoveSample: MonoBehaviour
{
	/// <summary>
	/// Two-unit move along x and back, repeating with no end.
	/// </summary>
	void Start(){
		//start the movement left to right repeatedly. Since I started with a delay of 0.1 seconds it will look like it's automatically moving from the start
		iTween.MoveBy(gameObject, iTween.Hash("x", 2, "easeType", "easeInOutExpo", "loopType", "pingPong", "delay", .1f));
	}
}
