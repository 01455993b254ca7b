/*
 * Runs one text command per call against the Engine. The first word picks the action, the
 * remaining words form its argument, and most actions feed input and then advance one Step. Tap
 * and Show can also be called directly; they look for buttons among live objects and GUILayout
 * lines.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Turns a typed command into the engine's input and frames.
	/// </summary>
	public static class Host
	{
		public static void Run(string line)
		{
			// Splitting with empty entries removed tolerates repeated spaces, and a blank line
			// returns before any Step.
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return;
			string argument = string.Join(" ", words.Skip(1));
			switch (words[0]) {
				case "tap":
					Tap(argument);
					break;
				case "key":
					// A full key stroke takes two frames: press, step, release, step.
					Engine.PressKey(Key(argument));
					Engine.Step();
					Engine.ReleaseKey(Key(argument));
					Engine.Step();
					break;
				case "press":
					Engine.PressKey(Key(argument));
					Engine.Step();
					break;
				case "release":
					Engine.ReleaseKey(Key(argument));
					Engine.Step();
					break;
				case "mousedown":
					// Coordinates are read from words[1] and words[2] directly, so both must be
					// present.
					Engine.MouseDown(Number(words[1]), Number(words[2]));
					Engine.Step();
					break;
				case "mouseup":
					Engine.MouseUp(Number(words[1]), Number(words[2]));
					Engine.Step();
					break;
				case "wait":
					// Unlike the other commands, wait adds no Step here.
					Engine.Wait(Number(argument));
					break;
				case "background":
					Engine.SendApplicationPause(true);
					Engine.Step();
					break;
				case "foreground":
					Engine.SendApplicationPause(false);
					Engine.Step();
					break;
				case "show":
					Show();
					break;
				default:
					Engine.Print("Unknown command: " + line);
					break;
			}
		}

		/// <summary>
		/// The button on the live object of that name, or else the GUILayout button showing that text.
		/// </summary>
		public static void Tap(string name)
		{
			GameObject go = Engine.Find(name);
			tk2dUIItem item = go ? go.GetComponent<tk2dUIItem>() : null;
			if (item) {
				if (!item.Tap()) Engine.Print(name + " does not answer now");
			} else if (Engine.GuiLines.Contains("[" + name + "]")) {
				Engine.TapGui(name);
			} else {
				Engine.Print("No button " + name);
			}
			// The Step runs even when no button was found.
			Engine.Step();
		}

		public static void Show()
		{
			Engine.Print("Buttons: " + string.Join(", ", Engine.LiveObjects.Where(go => go.GetComponent<tk2dUIItem>() != null && go.GetComponent<tk2dUIItem>().enabled).Select(go => go.name)));
			foreach (GameObject go in Engine.LiveObjects) {
				tk2dTextMesh text = go.GetComponent<tk2dTextMesh>();
				if (text && !string.IsNullOrEmpty(text.CommittedText)) Engine.Print(go.name + ": " + text.CommittedText);
			}
			foreach (string gui in Engine.GuiLines) Engine.Print("GUI: " + gui);
		}

		/// <summary>
		/// Key names match case-insensitively, so "space" gives KeyCode.Space; an unknown name
		/// throws.
		/// </summary>
		static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }
		/// <summary>
		/// Invariant culture keeps "1.5" parsing as one and a half whatever the machine's locale.
		/// </summary>
		static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }
	}
}
