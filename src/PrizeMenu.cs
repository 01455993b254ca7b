/*
 * A prize pop-up where the player taps one of several hexagon buttons to win a random coin pack.
 * SelectHexa picks the pack, adds its reward to Settings.coins at once, spends the debriefing's
 * zombies and saves. The hexarock then turns so the picked hexagon is upright, and ShowReward
 * slides it down and starts spawning coins every 0.2 s. Update counts the shown balance up and the
 * prize down each frame until the prize reaches zero. Back works only after a pick.
 */
using UnityEngine;

public class PrizeMenu : PopUpMenu {

	public tk2dTextMesh coinsLabel;
	public tk2dTextMesh coinPrize;
	public Transform hexarock;
	public Transform prizeTransform;
	public Transform coinTarget;
	public tk2dUIItem backButton;
	public tk2dSprite[] packs;
	public tk2dUIItem[] prizeButtons;
	/// <summary>
	/// Parallel to packs: rewards[i] is the coin prize for packs[i], so it needs at least
	/// packs.Length entries.
	/// </summary>
	public int[] rewards;

	private tk2dUIItem selectedItem;
	private Vector3 selectedItemPosition;
	private Coin[] coins;
	private bool hexaAlreadySelected;
	private bool rewardShowed;
	/// <summary>
	/// showMoney starts at the balance before the prize and Update moves it toward Settings.coins;
	/// prizeMoney moves down toward zero by the same step.
	/// </summary>
	private int showMoney;
	private int prizeMoney;
	/// <summary>
	/// Coins moved per frame, derived from the prize in SelectHexa.
	/// </summary>
	private float animSpeed;

	protected override void Awake() {
		base.Awake();

		prizeTransform.gameObject.SetActive(false);
		// A pool of coin objects; TriggerCoin reuses whichever is inactive.
		coins = GetComponentsInChildren<Coin>();
	}

	public override void UpdateInfo(){
		base.UpdateInfo ();

		coinsLabel.text = showMoney.ToString();
		coinsLabel.Commit();
		
		coinPrize.text = prizeMoney.ToString();
		coinPrize.Commit();
	}

	public override void Show(GameObject parentMenu, bool animMiddleCenter = true, bool cameraRegister = true){
		// Read before any prize is added, so the count-up starts from the old balance.
		showMoney = Settings.coins;

		hexarock.rotation = Quaternion.identity;
		hexaAlreadySelected = false;
		rewardShowed = false;
		// Hidden until ShowReward, so the player has to pick a hexagon before leaving.
		backButton.gameObject.SetActive(false);

		foreach (Coin coin in coins) {
			coin.gameObject.SetActive(false);
		}

		foreach (tk2dUIItem item in prizeButtons) {
			item.enabled = true;
		}

		// The hexagon picked last time, moved down by ShowReward, goes back to its place.
		if (selectedItem) selectedItem.transform.localPosition = selectedItemPosition;
		
		base.Show(parentMenu, animMiddleCenter, cameraRegister);
	}

	public override void Hide(){
		base.Hide ();
		rewardShowed = false;
		// Stops the repeating coin spawns that ShowReward started.
		CancelInvoke("TriggerCoin");
		prizeTransform.gameObject.SetActive(false);
		foreach (Coin coin in coins) {
			coin.gameObject.SetActive(false);
		}
	}

	protected override void ApplyGoBack(){
		base.ApplyGoBack();
	}

	// Update is called once per frame
	protected override void Update () {
		if (rewardShowed){
			// The step is at least 1: a 100-coin prize gives animSpeed 0.5, cast to 0, so 1 coin a
			// frame for 100 frames; a 1000-coin prize gives 5 a frame for 200 frames.
			showMoney = Mathf.Min(showMoney + Mathf.Max((int)animSpeed, 1), Settings.coins);
			prizeMoney = Mathf.Max(prizeMoney - Mathf.Max((int)animSpeed, 1), 0);
			UpdateInfo();

			// Coin spawning ends together with the count.
			if (prizeMoney == 0){
				rewardShowed = false;
				CancelInvoke("TriggerCoin");
			}
		}

		// Back button
		if (Input.GetKeyDown(KeyCode.Escape) && hexaAlreadySelected){
			GoBack();
		}
	}

	private void SelectHexa(tk2dUIItem item){
		// Only the first pick after each Show counts; disabling the buttons below blocks further
		// taps as well.
		if (!hexaAlreadySelected){
			prizeTransform.gameObject.SetActive(true);
			// Keeps the prize's x and y and places it 2 units further along z than the tapped
			// hexagon.
			prizeTransform.position = new Vector3(prizeTransform.position.x,
			                                      prizeTransform.position.y,
			                                      item.transform.position.z + 2f);

			selectedItem = item;
			// Saved so the next Show can put the hexagon back after ShowReward moves it down.
			selectedItemPosition = item.transform.localPosition;
			hexaAlreadySelected = true;

			// The integer Random.Range excludes its maximum, so each pack index from 0 to Length-1
			// is equally likely.
			int packIndex = Random.Range(0, packs.Length);
			tk2dSprite pack = packs[packIndex];
			Debriefing debriefing = parent.GetComponent<Debriefing>();

			foreach (tk2dSprite sprite in packs) {
				sprite.gameObject.SetActive(sprite == pack);
			}

			prizeMoney = rewards[packIndex];
			// The coins are credited and saved here, before any animation plays, so leaving early
			// still keeps the prize.
			Settings.coins += prizeMoney;
			coinPrize.text = prizeMoney.ToString();
			coinPrize.Commit();

			if (debriefing){
				// The prize is paid for with zombies only when the parent menu has a Debriefing.
				Settings.zombies -= debriefing.zombiesCountToGift;
				debriefing.ResetZombieBar();
				debriefing.UpdateInfo();
			}

			Settings.Save();


			// Depending on the amount of coins => speed to show
			animSpeed = prizeMoney * 0.005f;

			// Turning the hexarock by the negative of the hexagon's euler angles brings it
			// upright; an upright hexagon goes straight to ShowReward.
			if (item.transform.eulerAngles.z != 0) {
				iTween.RotateTo(hexarock.gameObject, iTween.Hash("rotation", item.transform.eulerAngles * -1,
				                                                 "time", 1f,
				                                                 "OnCompleteTarget", this.gameObject,
				                                                 "OnComplete", "ShowReward"));
			} else {
				ShowReward();
			}

			foreach (tk2dUIItem button in prizeButtons) {
				button.enabled = false;
			}

		}
	}

	private void TriggerCoin(){
		// Set on the first spawn, so Update starts counting about 1 s after ShowReward.
		rewardShowed = true;
		Coin coin = GetInactiveCoin();
		// When every pooled coin is in flight, this tick spawns nothing.
		if (coin){
			coin.gameObject.SetActive(true);
			coin.transform.position = new Vector3(prizeTransform.position.x, prizeTransform.position.y, 0f);
			coin.PlayIdle();
			// The coin is handed back through oncompleteparams, so OnCoinAnimCompleted knows which
			// coin landed.
			iTween.MoveTo(coin.gameObject, iTween.Hash("position", coinTarget.position,
			                                             "time", 1f,
			                                             "OnCompleteTarget", this.gameObject,
			                                             "OnComplete", "OnCoinAnimCompleted",
			                                             "oncompleteparams", coin	));
		}
	}

	private void OnCoinAnimCompleted(Coin coin){
		coin.Disappear();
	}

	private Coin GetInactiveCoin(){
		foreach (Coin coin in coins) {
			if (!coin.gameObject.activeSelf){
				return coin;
			}
		}
		return null;
	}

	private void ShowReward(){
		// Slides the picked hexagon down by its sprite's height over 0.5 s.
		float ySize = selectedItem.GetComponentInChildren<tk2dSprite>().GetBounds().size.y;
		iTween.MoveAdd(selectedItem.gameObject, Vector3.up * -ySize, .5f);
		backButton.gameObject.SetActive(true);
		// First coin after 1 s, then one every 0.2 s until Update or Hide cancels the calls.
		InvokeRepeating("TriggerCoin", 1f, .2f);
	}

}
