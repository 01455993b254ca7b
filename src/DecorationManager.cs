/*
 * Tracks the decorations placed for the current stretch and shifts them with the level. It drops
 * each one once it is hidden or has scrolled past the camera's x position, hiding it so the
 * spawner can reuse it.
 */
using UnityEngine;
using System.Collections.Generic;

public class DecorationManager : MonoBehaviour
{
	public GameCamera gameCamera;
	public Gameplay gameplay;
	
	List<Decoration> decorations = new List<Decoration>();
	
	void Awake()
	{
	}
	
	public void AddDecorations(List<Decoration> decorationToAdd)
	{
		foreach (Decoration decoration in decorationToAdd)
		{
			decorations.Add(decoration);
		}
	}
	
	public void Reset()
	{
		foreach (Decoration decoration in decorations)
		{
			decoration.gameObject.SetActive(false);
		}
		// The pool hands these out again, so they are no longer tracked here.
		decorations.Clear();
	}
	
	void Update()
	{
		if (gameplay.IsPaused) return;

		float leftScreen = gameCamera.transform.position.x;
		
		Decoration decoToRemove = null;
		foreach (Decoration decoration in decorations)
		{
			tk2dSprite sprite = decoration.GetComponent<tk2dSprite>();
			float rightDeco = decoration.transform.position.x + sprite.GetBounds().extents.x;
			// Only one decoration is removed per frame, the last match found, because removing
			// from the list inside the foreach would break the enumeration.
			if (!decoration.gameObject.activeSelf || rightDeco < leftScreen)
			{
				decoToRemove = decoration;
			}
		}
		
		if (decoToRemove)
		{
			RemoveDecoration(decoToRemove);
		}
	}
	
	public void TranslateAllPlatforms(float x, float y, float z)
	{
		foreach (Decoration decoration in decorations)
		{
			decoration.transform.Translate(x, y, z);
		}
	}
	
	void RemoveDecoration(Decoration decoration)
	{
		decoration.gameObject.SetActive(false);
		decorations.Remove(decoration);
	}
}
