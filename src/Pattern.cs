using UnityEngine;

/// <summary>
/// A hand-made sector: the SectorFactory builds its parts in order.
/// </summary>
public class Pattern : MonoBehaviour {
	public PatternPart[] parts;

	public PatternPart[] Parts {
		get { return parts; }
	}
}
