// Stand-in for the Flurry analytics plugin: prints the session key and each event.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Flurry {

	public static readonly Flurry Instance = new Flurry();

	public void StartSession(string key) {
		Engine.Print("Flurry: StartSession " + key);
	}

	public void logEventWithParameters(string name, Dictionary<string, string> parameters, bool timed) {
		Engine.Print("Flurry: " + name + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + (timed ? " (timed)" : ""));
	}
}
