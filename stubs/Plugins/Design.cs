// Stand-in for GameAnalytics (GA.API.Design): prints each design event.
using UnityEngine;

namespace GA.API {

	public static class Design {

		public static void NewEvent(string eventName) {
			Engine.Print("GameAnalytics: " + eventName);
		}
	}
}
