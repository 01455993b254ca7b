/*
 * Counts overlapping Platform and Vehicle triggers for the player's child sensor, never below
 * zero, so IsColliding tells whether ground is beneath; Reset zeroes it.
 */
using UnityEngine;

public class PlayerFallCollider : MonoBehaviour
{
	private int collidingCount;

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Platform" || other.tag == "Vehicle")
		{
			collidingCount++;
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.tag == "Platform" || other.tag == "Vehicle")
		{
			collidingCount = Mathf.Max(collidingCount - 1, 0);
		}
	}

	public bool IsColliding()
	{
		return collidingCount > 0;
	}

	public void Reset()
	{
		collidingCount = 0;
	}
}
