/*
 * Picks coin patterns from the scene without repeats. Each list of indices acts as a bag that a
 * pick draws from and that is refilled when empty. One bag covers every pattern found in Awake,
 * the other only the avoidable ones. A pick only selects a pattern; nothing here activates it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinsManager : MonoBehaviour
{
	CoinsPattern[] patterns;
	List<CoinsPattern> avoidablePatterns = new List<CoinsPattern>();
	List<int> randomCoinPatterns = new List<int>();
	List<int> randomAvoidableCoinPatterns = new List<int>();

	void Awake()
	{
		patterns = (CoinsPattern[]) FindObjectsOfType (typeof(CoinsPattern));
		foreach (CoinsPattern pattern in patterns)
		{
			if (pattern.avoidable)
			{
				avoidablePatterns.Add(pattern);
			}
		}
		ResetCoinsPatternsContainer ();
	}

	void Update ()
	{
	}

	public void Reset()
	{
		foreach(CoinsPattern pattern in patterns)
		{
			pattern.Reset();
		}
	}

	public void TranslateAllPlatforms(float x, float y, float z)
	{
		foreach(CoinsPattern pattern in patterns)
		{
			pattern.TranslateAllPlatforms(x, y, z);
		}
	}
	
	public CoinsPattern StartRandomAvoidableCoinPattern()
	{
		if (randomAvoidableCoinPatterns.Count == 0)
		{
			ResetAvoidableCoinsPatternsContainer();
		}
		
		// If there are no avoidable patterns, the refilled bag is also empty and the lookup below
		// throws.
		int randomIndex = Random.Range (0, randomAvoidableCoinPatterns.Count);
		int randomPatternIndex = randomAvoidableCoinPatterns[randomIndex];

		CoinsPattern randomPattern = avoidablePatterns [randomPatternIndex];
		
		// An already active pattern is not reused: the first inactive one is taken instead and the
		// bag refilled, or null is returned when all are active.
		if (randomPattern.gameObject.activeSelf)
		{
			randomPattern = null;
			foreach (CoinsPattern pattern in avoidablePatterns)
			{
				if (randomPattern!=null) continue;
				if (!pattern.gameObject.activeSelf)
				{
					randomPattern = pattern;
					ResetAvoidableCoinsPatternsContainer();
				}
			}
		}
		else
		{
			// Drawing the index keeps this pattern out of later picks until the bag is refilled.
			randomAvoidableCoinPatterns.RemoveAt(randomIndex);
		}
		
		
		return randomPattern;
	}
	
	public CoinsPattern StartRandomCoinPattern()
	{
		if (randomCoinPatterns.Count == 0)
		{
			ResetCoinsPatternsContainer();
		}
		
		int randomIndex = Random.Range (0, randomCoinPatterns.Count);
		int randomPatternIndex = randomCoinPatterns [randomIndex];

		CoinsPattern randomPattern = patterns [randomPatternIndex];
		
		if (randomPattern.gameObject.activeSelf)
		{
			randomPattern = null;
			foreach (CoinsPattern pattern in patterns)
			{
				if (randomPattern!=null) continue;

				if (!pattern.gameObject.activeSelf)
				{
					randomPattern = pattern;
					ResetCoinsPatternsContainer();
				}
			}
		}
		else
		{
			// Same draw as for avoidable patterns.
			randomCoinPatterns.RemoveAt(randomIndex);
		}


		
		return randomPattern;
	}
	
	void ResetAvoidableCoinsPatternsContainer()
	{
		randomAvoidableCoinPatterns.Clear();
		for(int i = 0; i<avoidablePatterns.Count;i++)
		{
			randomAvoidableCoinPatterns.Add(i);
		}
	}
	
	void ResetCoinsPatternsContainer()
	{
		randomCoinPatterns.Clear();
		for(int i = 0; i<patterns.Length;i++)
		{
			randomCoinPatterns.Add(i);
		}
	}
}
