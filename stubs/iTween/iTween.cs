// Stand-in for iTween: one component a tween on the tweened object moves, scales or rotates it
// linearly over "time" after "delay" (pingPong and loop repeat forever), then sends "oncomplete"
// to "oncompletetarget" with "oncompleteparams". Keys are read in any letter case.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {

	enum Kind { Position, Scale, Rotation }

	private Kind kind;
	private bool relative;
	private bool started;
	private Vector3 from;
	private Vector3 to;
	private float time;
	private float delay;
	private float elapsed;
	private string loopType;
	private string onComplete;
	private GameObject onCompleteTarget;
	private object onCompleteParams;

	public static Hashtable Hash(params object[] args) {
		Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) {
		Launch(target, args, Kind.Position, false, (Vector3)args["position"]);
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) {
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveBy(GameObject target, Hashtable args) {
		Launch(target, args, Kind.Position, true, Amount(args, 1f));
	}

	public static void MoveAdd(GameObject target, Hashtable args) {
		MoveBy(target, args);
	}

	public static void MoveAdd(GameObject target, Vector3 amount, float time) {
		MoveBy(target, Hash("amount", amount, "time", time));
	}

	public static void ScaleTo(GameObject target, Hashtable args) {
		Launch(target, args, Kind.Scale, false, (Vector3)args["scale"]);
	}

	public static void RotateTo(GameObject target, Hashtable args) {
		Launch(target, args, Kind.Rotation, false, (Vector3)args["rotation"]);
	}

	// Counts in full turns.
	public static void RotateBy(GameObject target, Hashtable args) {
		Launch(target, args, Kind.Rotation, true, Amount(args, 360f));
	}

	public static void Stop(GameObject target) {
		foreach (iTween tween in target.GetComponents<iTween>()) Destroy(tween);
	}

	static Vector3 Amount(Hashtable args, float unit) {
		if (args.Contains("amount")) return (Vector3)args["amount"] * unit;
		return new Vector3(Number(args, "x", 0f), Number(args, "y", 0f), Number(args, "z", 0f)) * unit;
	}

	static float Number(Hashtable args, string key, float defaultValue) {
		return args.Contains(key) ? Convert.ToSingle(args[key]) : defaultValue;
	}

	static void Launch(GameObject target, Hashtable args, Kind kind, bool relative, Vector3 value) {
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.relative = relative;
		tween.to = value;
		// Only time sets the length: speed, easetype and islocal are not read. A tween given speed
		// therefore runs one second, and moves are in world space. Real iTween instead derives
		// time from speed, eases by default and can move locally.
		tween.time = Number(args, "time", 1f);
		tween.delay = Number(args, "delay", 0f);
		tween.loopType = ((args["looptype"] as string) ?? "none").ToLower();
		tween.onComplete = args["oncomplete"] as string;
		tween.onCompleteTarget = (args["oncompletetarget"] as GameObject) ?? target;
		tween.onCompleteParams = args["oncompleteparams"];
	}

	private Vector3 Value {
		get {
			if (kind == Kind.Position) return transform.position;
			return kind == Kind.Scale ? transform.localScale : transform.eulerAngles;
		}
		set {
			if (kind == Kind.Position) transform.position = value;
			else if (kind == Kind.Scale) transform.localScale = value;
			else transform.eulerAngles = value;
		}
	}

	void Update() {
		if (!started) {
			delay -= Time.deltaTime;
			if (delay > 0f) return;
			// A starting tween takes over from the running ones of its kind.
			foreach (iTween other in GetComponents<iTween>()) {
				if (other != this && other.started && other.kind == kind) Destroy(other);
			}
			from = Value;
			if (relative) to = from + to;
			started = true;
		}

		elapsed += Time.deltaTime;
		Value = Vector3.Lerp(from, to, elapsed / time);
		if (elapsed < time) return;

		if (loopType == "pingpong") {
			Vector3 swap = from;
			from = to;
			to = swap;
			elapsed = 0f;
		} else if (loopType == "loop") {
			Value = from;
			elapsed = 0f;
		} else {
			Destroy(this);
			if (onComplete != null) onCompleteTarget.SendMessage(onComplete, onCompleteParams);
		}
	}
}
