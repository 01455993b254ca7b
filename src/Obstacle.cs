using UnityEngine;

public  class Obstacle : MonoBehaviour
{
	public enum Type
	{
		Enemy,
        Vehicle,
        Zombie,
		Count
	}
	public Type type;
    public Location.Type location;

    /// <summary>
    /// Not read by any of the managers shown.
    /// </summary>
    public int id;

	protected virtual void Awake()
	{
	}

	public virtual void Reset()
	{
	}
}
