/*
 * Keeps a pool of decorations and places them along a sector's platforms. Awake hides every
 * decoration in the scene and makes poolCount hidden clones of each, so a template with poolCount
 * 10 yields 11 pooled objects. GetDecorationsBySector puts columns under runs of bridge platforms
 * and street lights on normal platforms. It draws only inactive pool objects that match the
 * current location, and when the pool runs out a decoration is skipped.
 */
using UnityEngine;
using System.Collections.Generic;

public class DecorationSpawner : MonoBehaviour
{
	public Gameplay gameplay;
	public int poolCount = 10;

	List<Decoration> decorations = new List<Decoration>();

	void Awake()
	{
		Decoration[] decorations = FindObjectsOfType(typeof(Decoration)) as Decoration[];
		foreach (Decoration decoration in decorations)
		{
			this.decorations.Add(decoration);
			decoration.gameObject.SetActive(false);
			
			for (int i = 0; i < poolCount; i++)
			{
				Decoration clone = GameObject.Instantiate(decoration, Vector3.zero, Quaternion.identity) as Decoration;
				this.decorations.Add(clone);
				clone.transform.parent = decoration.transform.parent;
				clone.transform.position = decoration.transform.position;
				clone.gameObject.SetActive(false);
			}
		}
	}

	public List<Decoration> GetDecorationsBySector(List<Platform> platforms)
	{
		List<Decoration> decorations = new List<Decoration>();
		List<Platform> availablePlatforms = new List<Platform>();
		List<Platform> normalPlatforms = new List<Platform>();

		foreach (Platform platform in platforms)
		{
			// Normal bridge platforms build up a run; a flipped bridge gap closes it.
			if (platform.skin == Platform.Skin.Bridge)
			{
				if (platform.type == Platform.Type.Normal)
				{
					availablePlatforms.Add(platform);
				}
				else if (platform.type == Platform.Type.Gap && platform.GetFlipX())
				{
					if (availablePlatforms.Count>0){
						CreateColumns(availablePlatforms, decorations);
					}
					else
					{
						// A gap with no run before it gets one column at its left edge.
						Decoration decoration = CreateColumn(platform, false);
						if (decoration)
						{
							decorations.Add(decoration);
						}
					}
					availablePlatforms.Clear();
				}
			}
			if (platform.type == Platform.Type.Normal)
			{
				normalPlatforms.Add(platform);
			}
		}
		
		// Closes a run still open after the last platform.
		if (availablePlatforms.Count > 0)
		{
			CreateColumns(availablePlatforms, decorations);
			availablePlatforms.Clear();
		}

		if (normalPlatforms.Count > 0)
		{
			int count = normalPlatforms.Count;
			// Half the normal platforms, rounded down, get a street light, so 5 gives 2. The index
			// is drawn with repeats, so one platform can be chosen twice.
			for (int i = 0; i < count/2; i++)
			{
				int randomIndex = Random.Range(0, normalPlatforms.Count);
				Decoration decoration = CreateStreetLight(normalPlatforms[randomIndex]);
				if (decoration)
				{
					decorations.Add(decoration);
				}
			}
		}
		
		return decorations;
	}

	public void CreateColumns(List<Platform> availablePlatforms, List<Decoration> addedDecorations)
	{
		foreach (Platform platform in availablePlatforms)
		{
			int index = availablePlatforms.IndexOf(platform);
			// Runs longer than two get columns only at even positions, so a run of 5 gets them at
			// 0, 2 and 4; shorter runs get one on each platform.
			bool notAddColumn = availablePlatforms.Count > 2 && (index % 2 != 0);
			if (!notAddColumn)
			{
				Decoration decoration = CreateColumn(platform, true);
				if (decoration)
				{
					addedDecorations.Add(decoration);
				}
			}
		}	
	}
	
	Decoration CreateColumn(Platform platform, bool center = true)
	{
		Decoration decoration = GetInactiveDecoration(Decoration.Type.Column);
		if (decoration)
		{
			tk2dSprite sprite = platform.GetComponent<tk2dSprite>();
			// x is the platform's center or its left edge, y its bottom edge, and z one more than
			// the platform's.
			Vector3 position = new Vector3(platform.transform.position.x - (center ? 0 : sprite.GetBounds().extents.x), 
			                               platform.transform.position.y - sprite.GetBounds().extents.y, 
			                               platform.transform.position.z + 1);

			decoration.gameObject.SetActive(true);
			decoration.transform.position = position;
		}
		return decoration;
	}

	Decoration CreateStreetLight(Platform platform)
	{
		Decoration decoration = GetInactiveDecoration(Decoration.Type.StreetLight);
		if (decoration)
		{
			Vector3 position = platform.GetStreetLightPosition();
			position.z = decoration.transform.position.z;
			decoration.gameObject.SetActive(true);
			decoration.transform.position = position;
		}
		return decoration;
	}

	Decoration GetInactiveDecoration(Decoration.Type type)
	{
		foreach (Decoration decoration in decorations)
		{
			if (!decoration.gameObject.activeSelf 
			    && decoration.type == type
			    && decoration.location == gameplay.CurrentLocationType)
			{
				return decoration;
			}
		}
		return null;
	}
	
}
