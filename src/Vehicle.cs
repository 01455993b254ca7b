/*
 * Defines a Vehicle-type obstacle with a touched flag that other code sets and reads; Reset clears
 * it so a reused vehicle starts untouched.
 */
using UnityEngine;
using Spine;

public class Vehicle : Obstacle {
	bool hasBeenTouched = false;
	
	protected override void Awake() {
		base.Awake();
		
		type = Type.Vehicle;
	}
	
	public override void Reset() {
		base.Reset();
		
		hasBeenTouched = false;
	}
	
	public bool HasBeenTouched {
		get {
			return hasBeenTouched;
		}
		set {
			hasBeenTouched = value;
		}
	}
}
