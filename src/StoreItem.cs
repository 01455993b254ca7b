/*
 * One buyable entry in the store, whose behaviour depends on its Type. Coin-priced types are
 * bought in BuyItem, which checks the balance, deducts the price, raises level up to a cap, saves
 * and logs the purchase to Flurry and GA. In-app types go through the ParentalGate and Unibill,
 * and onPurchased then grants uniquePrice coins or marks DoubleCoins as owned. UpdateInfo turns
 * the type and level into the price, counter and upgrade-icon labels. Every StoreItem listens to
 * all Unibill purchase events and keeps only those for its own inappId.
 */
using UnityEngine;

public class StoreItem : MonoBehaviour {

	// Types of items that can be selled
	public enum Type {
		Mission,
		Counter,
		Upgrade,
		Character,
		InAppPurchase
	}

	public Alert alert;
	public string inappId;
	public string id;
	public Type type;
	/// <summary>
	/// A coin price for most types; for in-app coin packs it is the number of coins granted.
	/// </summary>
	public int uniquePrice;
	/// <summary>
	/// upgradePrices[level] is the price of the next upgrade, so it needs one entry per upgrade
	/// icon.
	/// </summary>
	public int[] upgradePrices;

	public tk2dTextMesh description;
	public tk2dTextMesh priceLabel;
	public tk2dTextMesh counterLabel;
	public tk2dSprite[] upgradeIcons;
	public tk2dSprite coinIcon;

	/// <summary>
	/// By type: upgrades bought, power-ups held, or 1 once a character or DoubleCoins is owned.
	/// </summary>
	private int level;
	private Store store;
	private MissionManager missionManager;
	private ParentalGate parentalGate;
	private bool billerReady = false;

	private void Awake() {
		store = FindObjectOfType(typeof(Store)) as Store;
		missionManager = FindObjectOfType(typeof(MissionManager)) as MissionManager;
		parentalGate = FindObjectOfType(typeof(ParentalGate)) as ParentalGate;

		Unibiller.onPurchaseComplete += onPurchased;		
		Unibiller.onPurchaseCancelled += onCancelled;
		Unibiller.onPurchaseFailed += onFailed;
		Unibiller.onBillerReady += onBillerReady;
	}
	
	private void Start() {

	}

	private void onBillerReady(UnibillState state) {
		if (state != UnibillState.CANT_START) {
			billerReady = true;
		}

	}

	private void onPurchased(PurchasableItem item) {
		if (item.Id != inappId) return;

		DebugUtils.Log("Purchase OK: " + item.Id);
		DebugUtils.Log(string.Format("{0} has now been purchased {1} times.", item.name, Unibiller.GetPurchaseCount(item)));

		// DoubleCoins is marked owned instead of granting coins; any other in-app item adds
		// uniquePrice coins, so a 5000 pack adds 5000.
		if (id == "DoubleCoins") {
			level = 1;
		} else {
			Settings.coins += uniquePrice;
		}
		UpdateInfo();
		store.UpdateInfo();
		Settings.Save();
	}

	private void onCancelled(PurchasableItem item) {
		if (item.Id != inappId) return;

		DebugUtils.Log("Purchase cancelled: " + item.Id);
	}

	private void onFailed(PurchasableItem item) {
		if (item.Id != inappId) return;

		DebugUtils.Log("Purchase failed: " + item.Id);
	}
	
	public void UpdateInfo () {
		if (type == Type.Upgrade){
			int i = 0;
			foreach (tk2dSprite icon in upgradeIcons) {
				// With level 2 and three icons, the first two show.
				icon.gameObject.SetActive(i < level);
				i++;
			}
		}

		if (type == Type.InAppPurchase && id == "DoubleCoins") {
			// Until owned, the price label keeps whatever text it already has.
			if (level != 0) {
				priceLabel.text = EvlalixStringManager.sharedManager().getString(EvlalixStrings.STORE_PURCHASED);
			}
			priceLabel.Commit();
		} else if (type == Type.InAppPurchase) {
			// The text is used as a format string with uniquePrice in {0}; after the first call
			// the placeholder is gone, so later calls leave it unchanged.
			description.text = string.Format(description.text, uniquePrice);
			description.Commit();
		} else if (type == Type.Mission) {
			// id holds the mission's index in the current pack.
			int missionId = int.Parse(id);
			MissionPack pack = missionManager.GetCurrentPack();
			Mission mission = pack.Missions[missionId];

			string completedString = EvlalixStringManager.sharedManager().getString(EvlalixStrings.STORE_MISSION_COMPLETED);

			// A won mission shows the completed string at 0.75 scale and hides its coin icon.
			float scale = (mission.IsWon) ? 0.75f : 1f;
			priceLabel.text = (mission.IsWon) ? completedString : uniquePrice.ToString();
			priceLabel.transform.localScale = new Vector3(scale, scale, 0);
			coinIcon.gameObject.SetActive(!mission.IsWon);

			//Set Description
			description.text = EvlalixStringManager.sharedManager().getString(mission.GetStringId());
			description.text = string.Format(description.text, mission.target);
			description.Commit();

		} else if (priceLabel){
			int finalPrice = uniquePrice;

			// For upgradable items
			if (type == Type.Upgrade){
				// With three icons and prices {100, 250, 500}, level 0 costs 100 and level 3 is
				// maxed, giving finalPrice 0.
				bool max = (level >= upgradeIcons.Length);
				finalPrice = (max) ? 0 : upgradePrices[level];
				coinIcon.gameObject.SetActive(!max);
			// Set counter value for powerups
			} else if (type == Type.Counter ){
				string levelString = EvlalixStringManager.sharedManager().getString(EvlalixStrings.STORE_POWERUP_COUNTER);
				counterLabel.text = levelString + level;
				counterLabel.Commit();
			}

			string maxValue = EvlalixStringManager.sharedManager().getString(EvlalixStrings.STORE_POWERUPS_MAX);

			// Any price of 0 shows the max string, not only a maxed upgrade.
			priceLabel.text = (finalPrice == 0) ? maxValue : finalPrice.ToString();
			priceLabel.Commit();
		}
	}

	// Boton comprar
	private void ParentalGateDelegate(bool passed){
		// Runs when the ParentalGate closes; the sound plays as the purchase starts, before
		// Unibill reports a result.
		if (passed) {
			if (billerReady) {
				Unibiller.initiatePurchase(inappId);
				SoundUtils.Play(store.soundBuyCoins);
			}
		}
	}

	public void BuyItem(){
		if (type == Type.InAppPurchase){
			// Coin packs keep level 0 and can be bought again; DoubleCoins reaches level 1 after
			// purchase and is then blocked.
			if (level < 1) {
				parentalGate.Show(store.gameObject, true, true);
				parentalGate.dismissDelegate = ParentalGateDelegate;
			}
		} else {
			int finalPrice = uniquePrice;
			MissionPack pack = null;
			Mission mission = null;
			if (type == Type.Upgrade){
				// A fully upgraded item cannot be bought.
				if (level >= upgradeIcons.Length) return;
				finalPrice = upgradePrices[level];
			} else if (type == Type.Mission){
				int missionId = int.Parse(id);
				pack = missionManager.GetCurrentPack();
				mission = pack.Missions[missionId];
				if (mission.IsWon) return;
			}

			// A balance equal to the price is enough and leaves zero; when coins are short,
			// nothing happens.
			if (Settings.coins >= finalPrice){
				Settings.coins -= finalPrice;
				// Cap per type: upgrades up to the icon count, counters unbounded, everything else
				// 1.
				int maxLevel = 1;
				if (type == Type.Upgrade){
					maxLevel = upgradeIcons.Length;
				} else if (type == Type.Counter){
					maxLevel = int.MaxValue;
					Tracking.powerupsPurchased ++;
				} else if (type == Type.Character){
					Settings.SelectCharacter(id);
				} else if (type == Type.Mission){
					mission.Win();
				}
				// A counter at 4 goes to 5; an owned character at 1 stays at 1.
				level = Mathf.Min(level + 1, maxLevel);
				UpdateInfo();
				store.UpdateInfo();
				Settings.Save();

				SoundUtils.Play(store.soundBuyItems);

				// Log GA
				string category = string.Empty;
				switch (type)
				{
					case Type.Character:
						category = "Characters";
						break;
					case Type.Counter:
						category = "Single Use Powerup";
						break;
					case Type.Mission:
						category = "Mission Unlock";
						break;
					case Type.Upgrade:
						category = "Powerup Upgrade";
						break;
				};

				DebugUtils.Log("################################## Item purchased: Category="+category+" Item="+id);

				// Missions log the mission's string id and target instead of the item id and
				// level.
				if (type == Type.Mission)
				{
					Flurry.Instance.logEventWithParameters("ItemPurchased", new System.Collections.Generic.Dictionary<string, string>() 
					                                       {
											{"Category", category}, 
											{"Item", mission.GetStringId().ToString()},
											{"Level", mission.target.ToString()}
					},
					false);

					GA.API.Design.NewEvent("Store:ItemPurchased:" + category + ":" + mission.GetStringId().ToString() + ":" + mission.target.ToString());
				}
				else
				{
					Flurry.Instance.logEventWithParameters("ItemPurchased", new System.Collections.Generic.Dictionary<string, string>() 
					                                       {
											{"Category", category}, 
											{"Item", id},
											{"Level", level.ToString()}
						},
						false);
					GA.API.Design.NewEvent("Store:ItemPurchased:" + category + ":" +  id + ":" + level.ToString());
				}
			}
		}
	}

	/// <summary>
	/// The setter writes the field directly, with no bounds check and no UpdateInfo.
	/// </summary>
	public int Level{
		get{
			return level;
		} set{
			level = value;
		}
	}
}
