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
    /// Tells models of one type apart; PlatformManager picks vehicles by it.
    /// </summary>
    public int id;

	protected virtual void Awake()
	{
	}

	public virtual void Reset()
	{
	}
}
