using UnityEngine;

/// <summary>
/// Store tab: opens its page and shows a selected sprite while that page is the current one.
/// </summary>
public class StoreButton : MonoBehaviour {

	public Store.Page page;
	public tk2dSprite selectedSprite;

	// Only the sprite changes; the tab itself stays live so it can still be tapped.
	public void SetActive(bool active) {
		selectedSprite.gameObject.SetActive(active);
	}
}
