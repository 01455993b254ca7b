using System;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// The start: registers the scenes, loads Loading (which loads Game) or the scene named by the
	/// argument, then runs typed commands, one a line, until quit or end of input.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			PlayerPrefs.Open(Environment.GetEnvironmentVariable("GAME_PREFS") ?? "game.prefs");
			Scenes.Register();
			Engine.LoadScene(args.Length > 0 ? args[0] : "Loading");
			Engine.Step();
			string line;
			while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) {
				if (line.Trim() == "quit") break;
				Host.Run(line);
			}
			PlayerPrefs.Save();
		}
	}
}
