/*
 * Tags an icon with a character, so the HUD can show only the selected one.
 */
using UnityEngine;

public class CharacterIcon : MonoBehaviour {

	public Settings.Character character;
}
