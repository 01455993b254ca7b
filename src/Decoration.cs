/*
 * Tags a decoration sprite with its kind and the location it belongs to.
 */
using UnityEngine;

public class Decoration : MonoBehaviour
{
	public Type type = Type.Column;
	public Location.Type location = Location.Type.City;
	
	public enum Type
	{
		Column,
		StreetLight
	}
}
