/*
 * Scrolls a row of background tiles for parallax. Start clones the child sprite into a pool laid
 * edge to edge; each frame Update moves only the leftmost active tile by a fraction of camera
 * velocity, snaps the others to it, and wraps that tile to the right end once it falls behind the
 * camera. After Stop, tiles drop out instead of wrapping, and Reset lines them all up again from
 * the saved position.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundManager : MonoBehaviour
{
	tk2dSprite background;
	tk2dSprite lastBackground;

	public GameCamera gameCamera;
	public Gameplay gameplay;
	
	bool isActive;
	
	/// <summary>
	/// Fraction of the camera's horizontal velocity applied per second; at 0.3 with a VelocityX of
	/// 300, a 0.02 s frame moves the leading tile 1.8 units.
	/// </summary>
	public float speedPercentaje = 0.3f;
	
	List<tk2dSprite> backgrounds = new List<tk2dSprite>();

	public int pool = 3;
	Vector3 originalPosition = Vector3.zero;
	
	void Awake()
	{
		background = GetComponentInChildren<tk2dSprite> ();
	}
	
	// RESET BACKGROUND
	public void Reset(Vector3 position)
	{
		// The given position is taken as the left edge, so half the width is added to reach the
		// sprite's center.
		position.x += background.GetBounds().extents.x;
		originalPosition = position;
		Reset ();
	}
	public void Reset()
	{
		isActive = true;

		tk2dSprite lastActive = background;

		// When the saved position is zero, tiles are neither moved nor reactivated.
		if (originalPosition!=Vector3.zero)
		{
			background.transform.position = originalPosition;
			foreach (tk2dSprite sprite in backgrounds)
			{
				if (backgrounds.IndexOf(sprite) > 0)
				{
					Vector3 position = new Vector3(lastActive.transform.position.x + lastActive.GetBounds().size.x, 
					                               lastActive.transform.position.y, 
					                               lastActive.transform.position.z);
					sprite.transform.position = position;
					lastActive = sprite;
				}
				sprite.gameObject.SetActive(true);
			}
		}
	}
	
	void Start ()
	{
		isActive = true;

		backgrounds.Add (background);
		lastBackground = background;
		originalPosition = background.transform.position;
		
		for (int i = 0; i < pool-1; i++)
		{
			Vector3 position = new Vector3(lastBackground.transform.position.x + lastBackground.GetBounds().size.x, 
			                               lastBackground.transform.position.y, 
			                               lastBackground.transform.position.z);
			tk2dSprite clone = GameObject.Instantiate(background, position, Quaternion.identity) as tk2dSprite;
			backgrounds.Add(clone);
			clone.transform.parent = background.transform.parent;
			lastBackground = clone;
		}

	}

	public void Stop()
	{
		isActive = false;
	}
	
	void Update()
	{
		if (gameplay.IsPaused) return;

		float minX = int.MaxValue;
		tk2dSprite firstBackground = null;
		foreach (tk2dSprite sprite in backgrounds)
		{
			if (sprite.gameObject.activeSelf && sprite.transform.position.x < minX)
			{
				firstBackground = sprite;
				minX = sprite.transform.position.x;
			}
		}
		
		if (firstBackground)
		{
			firstBackground.transform.Translate(gameCamera.VelocityX * speedPercentaje * Time.deltaTime, 0,0);
			
			float rightX = firstBackground.transform.position.x + firstBackground.GetBounds().extents.x;
			// Its right edge has passed the camera's x position.
			if (rightX < gameCamera.transform.position.x)
			{
				if (isActive)
				{
					Vector3 position = firstBackground.transform.position;
					// Centers the tile half a width past the rightmost edge of the strip, so its
					// left edge meets that end.
					position.x = GetLastSpriteX() + firstBackground.GetBounds().extents.x;
					firstBackground.transform.position = position;
					lastBackground = firstBackground;
				}
				else
				{
					firstBackground.gameObject.SetActive(false);
				}
			}

			foreach (tk2dSprite sprite in backgrounds)
			{
				if (sprite == firstBackground) continue;

				float distance = sprite.transform.position.x - firstBackground.transform.position.x;
				// Snaps each other tile to a whole number of steps of width minus one from the
				// leading tile: with width 100, the leader at 0 and a tile at 99, round(0.99) is
				// 1, so the tile lands at 99.
				float xRound = Mathf.Round(distance / firstBackground.GetBounds().size.x) *  (firstBackground.GetBounds().size.x-1) + firstBackground.transform.position.x;
				sprite.transform.position = new Vector3(xRound, sprite.transform.position.y, sprite.transform.position.z);
			}

		}
	}
	
	public void TranslateAllPlatforms(float x, float y, float z)
	{
		foreach (tk2dSprite sprite in backgrounds)
		{
			sprite.transform.Translate(x, y, z);
		}
	}
	
	float GetLastSpriteX()
	{
		float lastRightX = 0;
		foreach (tk2dSprite sprite in backgrounds)
		{
			float rightX = sprite.transform.position.x + sprite.GetBounds().extents.x;
			if (rightX > lastRightX)
			{
				lastRightX = rightX;
			}
		}
		return lastRightX;
	}

	public Vector3 GetLastBackgroundPosition()
	{
		Vector3 position = lastBackground.transform.position;
		position.x += lastBackground.GetBounds().extents.x;
		return position;
	}

}
