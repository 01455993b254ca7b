/*
 * Shows how many of a store power-up the player holds on an in-game button, showing the empty
 * sprite and turning off taps when the count is zero.
 */
using UnityEngine;

public class PowerupButtonIngame : MonoBehaviour {

	public string powerupId;
	public float distance;
	public tk2dTextMesh counter;
	public tk2dSprite empty;

	private StoreItem storeItem;

	// Use this for initialization
	private void Start () {
		// The StoreItem's Level is the number of this power-up the player holds.
		storeItem = Settings.GetStoreItem(powerupId);

		UpdateInfo();
	}
	
	public void UpdateInfo () {
		counter.text = storeItem.Level.ToString();
		counter.Commit();

		empty.gameObject.SetActive(storeItem.Level == 0);
		GetComponent<tk2dUIItem>().enabled = storeItem.Level != 0;
	}
}
