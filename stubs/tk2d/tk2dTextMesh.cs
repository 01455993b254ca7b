// Stand-in for 2D Toolkit's text mesh: keeps the text and shows it once committed (the scene's
// own text shows until the first Commit).
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour {

	public string text = "";

	private string committed;

	public string CommittedText {
		get { return committed ?? text; }
	}

	public void Commit() {
		committed = text;
	}
}
