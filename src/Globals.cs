/*
 * Holds one shared Timer that any script can reach; the loading screen starts it.
 */
using UnityEngine;

public class Globals {
	public static Timer timer = new Timer();
}
