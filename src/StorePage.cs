/*
 * One page of the store, holding the StoreItems beneath it. A ScrollVertically page just refreshes
 * every item. A SelectHorizontaly page shows one item at a time, cycled with NextItem and
 * PreviousItem, and treats it as a character: it is locked with a price while its Level is 0, and
 * otherwise selectable, with the selected character marked. BuySelectedItem either buys the locked
 * item through StoreItem.BuyItem or selects an owned one.
 */
using UnityEngine;

public class StorePage : MonoBehaviour {

	public enum Type {
		ScrollVertically,
		SelectHorizontaly
	}

	public Store.Page page;
	public Type type;
	public tk2dUIItem buttonUnlock;
	public tk2dSprite lockSprite;
	public tk2dSprite boardLocked;
	public tk2dSprite boardUnlocked;
	public tk2dSprite coinIcon;
	public tk2dTextMesh itemNameLabel;
	public tk2dTextMesh costLabel;
	public tk2dTextMesh selectLabel;
	public tk2dSprite selectedSprite;

	private StoreItem[] items;
	private StoreItem currentItem;
	private Store store;
	/// <summary>
	/// Index into items; wraps at both ends.
	/// </summary>
	private int currentItemIndex = 0;

	private void Awake(){
		items = GetComponentsInChildren<StoreItem>();
		store = FindObjectOfType(typeof(Store)) as Store;
	}
	
	private void Start(){
		if (type == Type.SelectHorizontaly){
			// Starts on the first item, so a SelectHorizontaly page needs at least one.
			currentItem = items[currentItemIndex];
		}
	}
	
	public void UpdateInfo(){
		foreach (StoreItem item in items) {
			item.UpdateInfo();
			if (type == Type.SelectHorizontaly){
				// Only the current item stays active on a horizontal page.
				item.gameObject.SetActive(item == currentItem);
			}
		}

		// Character selection Item
		if (type == Type.SelectHorizontaly){
			// Level 0 means the character is not owned yet.
			bool locked = currentItem.Level == 0;
			lockSprite.gameObject.SetActive(locked);
			costLabel.gameObject.SetActive(locked);
			coinIcon.gameObject.SetActive(locked);
			boardLocked.gameObject.SetActive(locked);
			boardUnlocked.gameObject.SetActive(!locked);
			selectLabel.gameObject.SetActive(!locked);
			selectedSprite.gameObject.SetActive(false);


			if (locked){
				costLabel.text = currentItem.uniquePrice.ToString();
				costLabel.Commit();
			} else {
				// Compares the string form of Settings.characterSelected with the item id.
				bool selected = Settings.characterSelected.ToString() == currentItem.id;
				// For an owned character the boards show whether it is the selected one,
				// overriding the settings above.
				boardLocked.gameObject.SetActive(!selected);
				boardUnlocked.gameObject.SetActive(selected);

				selectedSprite.gameObject.SetActive(selected);
				selectLabel.gameObject.SetActive(!selected);
			}

			itemNameLabel.text = currentItem.id;
			itemNameLabel.Commit();
		}
	}

	private void BuySelectedItem(tk2dUIItem item){
		bool locked = currentItem.Level == 0;
		if (locked){
			currentItem.BuyItem();
		} else {
			bool selected = Settings.characterSelected.ToString() == currentItem.id;
			// Tapping the already selected character only refreshes the page.
			if (!selected){
				Settings.SelectCharacter(currentItem.id);
				Settings.Save();
				SoundUtils.Play(store.soundBuyItems);
			}
		}
		UpdateInfo();
	}

	private void NextItem(){
		currentItemIndex ++;
		// With three items, index 2 moves on to 0.
		if (currentItemIndex >= items.Length){
			currentItemIndex = 0;
		}

		currentItem = items[currentItemIndex];
		UpdateInfo();
	}

	private void PreviousItem(){
		currentItemIndex --;		
		// Index 0 moves back to the last item.
		if (currentItemIndex < 0 ){
			currentItemIndex = items.Length -1;
		}
		
		currentItem = items[currentItemIndex];
		UpdateInfo();
	}

	public EvlalixStrings GetTitleId(){
		// Reads the title id from a StringManagerComponent on this object; Store puts it in the
		// header.
		return GetComponent<StringManagerComponent>().GetStringId();
	}
}
