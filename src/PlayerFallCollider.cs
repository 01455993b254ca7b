using UnityEngine;

public class PlayerFallCollider : MonoBehaviour
{
	/// <summary>
	/// Count of overlapping platforms and vehicles, so overlapping surfaces don't end contact
	/// early.
	/// </summary>
	private int isColliding;

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Platform" || other.tag == "Vehicle")
		{
			isColliding++;
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.tag == "Platform" || other.tag == "Vehicle")
		{
			// Clamped at zero because Reset may clear the count while triggers are still inside.
			isColliding = Mathf.Max(isColliding - 1, 0);
		}
	}

	public bool IsColliding()
	{
		return isColliding > 0;
	}

	public void Reset()
	{
		isColliding = 0;
	}
}
