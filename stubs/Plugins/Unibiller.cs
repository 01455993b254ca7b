// Stand-in for the Unibill billing plugin: products come from Resources/unibillInventory.txt
// (one a line: id;title;price), the biller reports ready on the next frame, and every purchase
// answers unpaid. Only a test's call to CompletePurchase lets one go through.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UnibillState {
	SUCCESS,
	SUCCESS_WITH_ERRORS,
	CANT_START
}

public class PurchasableItem {
	public string Id;
	public string name;
	public string localizedTitle;
	public string localizedPriceString;
}

public static class Unibiller {

	public static event Action<UnibillState> onBillerReady;
	public static event Action<bool> onTransactionsRestored;
	public static event Action<PurchasableItem> onPurchaseComplete;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchasableItem> onPurchaseFailed;

	private static PurchasableItem[] items = new PurchasableItem[0];
	private static Dictionary<string, int> purchaseCounts = new Dictionary<string, int>();

	public static PurchasableItem[] AllPurchasableItems {
		get { return items; }
	}

	public static void Initialise() {
		TextAsset inventory = Resources.Load("unibillInventory") as TextAsset;
		List<PurchasableItem> list = new List<PurchasableItem>();
		if (inventory != null) {
			foreach (string line in inventory.text.Split('\n')) {
				string[] parts = line.Trim().Split(';');
				if (parts.Length < 3) continue;
				list.Add(new PurchasableItem { Id = parts[0], name = parts[1], localizedTitle = parts[1], localizedPriceString = parts[2] });
			}
		}
		items = list.ToArray();

		// Ready is told on a later frame, so handlers added in other Starts still hear it.
		UnibillState state = inventory != null ? UnibillState.SUCCESS : UnibillState.CANT_START;
		new GameObject("Unibiller").AddComponent<ReadyReporter>().state = state;
	}

	public static void initiatePurchase(string id) {
		PurchasableItem item = Find(id);
		if (item != null) Raise(onPurchaseFailed, item);
	}

	/// <summary>For tests only: the purchase of id goes through.</summary>
	public static void CompletePurchase(string id) {
		PurchasableItem item = Find(id);
		if (item == null) return;
		purchaseCounts[id] = GetPurchaseCount(item) + 1;
		Raise(onPurchaseComplete, item);
	}

	public static void restoreTransactions() {
		Raise(onTransactionsRestored, true);
	}

	public static int GetPurchaseCount(PurchasableItem item) {
		int count;
		purchaseCounts.TryGetValue(item.Id, out count);
		return count;
	}

	private static PurchasableItem Find(string id) {
		return Array.Find(items, item => item.Id == id);
	}

	// These statics outlive the worlds a test starts afresh, so handlers of objects gone with an
	// old world are skipped; src adds its handlers itself and never removes them.
	private static void Raise<T>(Action<T> handlers, T arg) {
		if (handlers == null) return;
		foreach (Action<T> handler in handlers.GetInvocationList()) {
			Component owner = handler.Target as Component;
			if (owner is null || (owner && owner.gameObject)) handler(arg);
		}
	}

	private class ReadyReporter : MonoBehaviour {
		public UnibillState state;

		private void Update() {
			Raise(onBillerReady, state);
			Destroy(gameObject);
		}
	}
}
