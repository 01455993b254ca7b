using System.Collections.Generic;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the scenes the way example/ does, in a fresh world, and drives them with its commands.
/// </summary>
public static class Game
{
	public static List<string> Printed = new List<string>();

	public static void Start(string scene = "Game", bool tutorialSeen = true)
	{
		Engine.Reset();
		Tracking.ResetAllValues();
		Settings.cheats.testPowerup = Powerup.Type.None;
		Printed = new List<string>();
		Engine.Output = Printed.Add;
		if (tutorialSeen) PlayerPrefs.SetInt("isTutorialShowed", 1);
		Scenes.Register();
		Engine.LoadScene(scene);
		Engine.Step();
	}

	/// <summary>Runs typed commands as the start does.</summary>
	public static void Run(params string[] commands)
	{
		foreach (string command in commands) Host.Run(command);
	}

	public static GameObject Live(string name) { return Engine.Find(name); }

	public static string Text(string name) { return Live(name).GetComponent<tk2dTextMesh>().CommittedText; }

	public static T Find<T>() where T : Object { return Object.FindObjectOfType(typeof(T)) as T; }

	public static void NoErrors() { Assert.Empty(Engine.Errors); }
}
