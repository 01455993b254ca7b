// Stand-in for the Game Center plugin: prints that it was initialized.
using UnityEngine;

public class GameCenter {

	public static readonly GameCenter Instance = new GameCenter();

	public void Initialize() {
		Engine.Print("GameCenter: Initialize");
	}
}
