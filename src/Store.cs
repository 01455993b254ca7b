/*
 * The store pop-up, with pages for powerups, characters and coins. Start initialises Unibill, and
 * the ready handler logs the products. UpdateInfo refreshes the coin balance, shows only the tab
 * buttons and the page for the current page, refreshes every page and sets the title from the
 * active one. SelectedPage switches page when a tab is tapped.
 */
using UnityEngine;

public class Store : PopUpMenu {

	public enum Page {
		Powerups,
		Characters,
		Coins
	}

	public Alert alert;
	public tk2dTextMesh coins;
	public StringManagerComponent title;
	public AudioClip soundBuyCoins;
	public AudioClip soundBuyItems;

	private StorePage[] storePages;
	private StoreButton[] buttons;
	/// <summary>
	/// The store opens on the characters page.
	/// </summary>
	private Page page = Page.Characters;
	private bool billerReady = false;

	protected override void Start() {
		base.Start();

		// A missing Unibill inventory resource is only logged; Initialise still runs.
		if (Resources.Load("unibillInventory") == null) {
			Debug.LogError("You must define your purchasable inventory within the inventory editor!");
		}
		
		// Handlers are attached before Initialise so the ready and restore events reach them.
		Unibiller.onBillerReady += onBillerReady;
		Unibiller.onTransactionsRestored += onTransactionsRestored;		

		Unibiller.Initialise();

	}

	private void onBillerReady(UnibillState state) {
		DebugUtils.Log ("onBillerReady:" + state);
		// Any state other than CANT_START counts as ready.
		if (state != UnibillState.CANT_START) {
			billerReady = true;
			PurchasableItem[] itemArray = Unibiller.AllPurchasableItems;
			
			DebugUtils.Log("Items:");
			for (int i=0; i<itemArray.Length; i++) {
				DebugUtils.Log(string.Format("{0} - {1}", itemArray[i].localizedTitle, itemArray[i].localizedPriceString));
			}
		}
	}
		
	private void RestoreTransactions() {
		// Before the biller is ready this does nothing.
		if (billerReady) {
			Unibiller.restoreTransactions();
		}
	}

	private void onTransactionsRestored (bool success) {
		DebugUtils.Log("Transactions restored.");
	}

	protected override void Awake(){
		base.Awake();

		storePages = GetComponentsInChildren<StorePage>();
		buttons = GetComponentsInChildren<StoreButton>();
	}

	public override void UpdateInfo(){
		coins.text = Settings.coins.ToString();
		coins.Commit();

		foreach (StoreButton button in buttons) {
			button.SetActive(button.page == page);
		}

		foreach (StorePage storePage in storePages) {
			bool active = storePage.page == page;
			storePage.gameObject.SetActive(active);
			// Inactive pages are refreshed too, so their items are current when switched to.
			storePage.UpdateInfo();
			if (active){
				title.SetString(storePage.GetTitleId());
			}
		}
	}

	private void SelectedPage(tk2dUIItem item){
		// The tapped tab must carry a StoreButton.
		StoreButton button = item.GetComponent<StoreButton>();
		page = button.page;

		UpdateInfo();
	}
}
