/*
 * Shows the store's localized price for productId once the Unibill biller reports ready, or "---"
 * when the store gives no price string.
 */
using UnityEngine;

public class PriceLabel : MonoBehaviour {

	public string productId;
	
	private tk2dTextMesh textMesh;
	
	private void Start () {
		textMesh = GetComponent<tk2dTextMesh>();
		// The handler runs for any reported state; if no item matches productId, the text is left
		// as it was.
		Unibiller.onBillerReady += onBillerReady;
	}
	
	private void onBillerReady(UnibillState state) {
		PurchasableItem[] itemArray = Unibiller.AllPurchasableItems;
		
		foreach (PurchasableItem item in itemArray) {
			DebugUtils.Log("inapp id: " + item.Id);
			if (productId == item.Id) {
				textMesh.text = (item.localizedPriceString != null) ? item.localizedPriceString : "---";
				textMesh.Commit();
				break;
			}
		}
	}
}
