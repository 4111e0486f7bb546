/*
 * Drives a scrolling picker of weapon buttons, or of power-up buttons when the object's name
 * contains "Powerup". When the scroller centers on a child, OnCenterFinished runs; one frame later
 * it updates the current button, the labels, the unlock or buy panel, the upgrade display and the
 * select button. Unlocks and upgrades spend Bucks (shown as rubies) after a yes/no confirmation,
 * and an upgrade plays out as an animated run of increments. Selecting or backing out switches the
 * weapon where allowed and slides the panel out, and the tween's finish then calls Hide.
 */
using System;
using System.Collections;
using UnityEngine;

public class WeaponSelectDialog : Dialog 
{
	public UILabel currentWeaponLabel;
	public UILabel currentWeaponDescLabel;
	public UIButton selectButton;
	public Transform anchor;
	
	public TweenPosition tweenPanel;
	
	public static WeaponSelectDialog WSDInstance;
	public static WeaponSelectDialog PSDInstance;
	public static WeaponSelectDialog currInstance;
	
	public UICenterOnChild centerOnChild;
	public BuyWeaponPanelNew weaponBuyPanel;
	public GrenadeUpgradeDisplay upgradeDisplay;

	public GameObject unlockWeaponButton;
	public UILabel unlockWeaponPrice;
	
	[HideInInspector]
	public WeaponButtonNew currentWeaponButton;
	
	private WeaponButtonNew[] weaponButtons;
	
	public UIButtonKeys scrollController;
	
	public void PlayLevelUpSound() {
		SoundManager.instance.PlaySoundFromResources("Sounds/GUI/SndGUI_crate_award", audio, false, 1f, false, false, 1f);
	}
	
	public void PlayBuySound() {
		SoundManager.instance.PlaySoundFromResources("Sounds/GUI/SndGUI_buy", audio, false, 1f, false, false, 1f);
	}
	
	public void PlaySlideSound() {
		SoundManager.instance.PlaySoundFromResources("Sounds/GUI/SndGUI_slide2", audio, false, 1f, false, false, 1f);
	}
	
	[HideInInspector]
	public GrenadeManager.GrenadeType lastBoughtWeapon = GrenadeManager.GrenadeType.None;
	
	/// <summary>
	/// While true, the next OnCenterFinished call is swallowed. Awake sets it, so the first
	/// centering callback after Awake is ignored.
	/// </summary>
	bool blockFirstOnCenterFinish = false;

	void Awake() {
		base.Awake();
		
		// Registration depends on the object name: a name containing "Powerup" becomes
		// PSDInstance, and any other name becomes WSDInstance.
		if(this.name.Contains("Powerup")) {
			PSDInstance = this;
		}
		else {
			WSDInstance = this;
		}
		
		blockFirstOnCenterFinish = true;
		centerOnChild.onCenterFinished = OnCenterFinished;
	}
	
	void Start () 
	{
		weaponButtons = GetComponentsInChildren<WeaponButtonNew>();
	}
	
	public void ShowWeaponInfo() {
		Debug.Log("ShowWeaponInfo, currentWeaponButton null? " + (currentWeaponButton == null));
		if(currentWeaponButton != null) {
			Menu.instance.ShowWeaponLevelDialog(currentWeaponButton.grenadeType, false, true);
		}
	}
	
	public void OnCenterFinished(GameObject centeredOn) {
		if(blockFirstOnCenterFinish)
		{
			blockFirstOnCenterFinish = false;
			return;
		}
		StartCoroutine(OnCenterFinishedDelayed(centeredOn));
	}
	
	/// <summary>
	/// Re-arms PlayClick after four end-of-frame waits, so a burst of centering events produces
	/// only one click.
	/// </summary>
	IEnumerator ClickReset() {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		canPlayClick = true;
	}
	
	/// <summary>
	/// Stays false until ClickReset runs, and PlayClick clears it after each sound.
	/// </summary>
	bool canPlayClick = false;
	void PlayClick() {
		if(canPlayClick) {
			SoundManager.instance.PlaySoundFromResources("Sounds/GUI/SndGUI_select", true, 1f, false);
			canPlayClick = false;
			StartCoroutine("ClickReset");
		}
	}
	
	/// <summary>
	/// Waits until end of frame, then rebuilds all panel state from the centered object's
	/// WeaponButtonNew. An object without that component hides the select button and stops.
	/// </summary>
	IEnumerator OnCenterFinishedDelayed(GameObject centeredOn) {
		yield return new WaitForEndOfFrame();
		currentWeaponButton = centeredOn.GetComponent<WeaponButtonNew>();
		
		if(currentWeaponButton == null) {
			selectButton.gameObject.SetActiveRecursively(false);
			yield break;
		}
		
		PlayClick();
		
		// Subscribes, so later inventory changes on this button refresh the select button, then
		// refreshes it once now.
		currentWeaponButton.onInventoryUpdate = OnInventoryUpdate;
		OnInventoryUpdate();
		
		GrenadeUpgrade grenadeDetails = GrenadeUpgradeManager.instance.GetGrenadeUpgrade(currentWeaponButton.grenadeType);
		
		if(grenadeDetails == null)
		{
			currentWeaponLabel.text = "Not yet implemented";
			currentWeaponDescLabel.text = "Not yet implemented";
			weaponBuyPanel.gameObject.SetActiveRecursively(false);
		}
		else
		{
			currentWeaponLabel.text = grenadeDetails.grenadeName;
			currentWeaponDescLabel.text = grenadeDetails.grenadeDescription;
		
			//show unlock/buy
			if(grenadeDetails.unlockPrice > 0 && !KeychainPrefs.HasKey("Unlock" + grenadeDetails.grenadeType.ToString())) {
				if(unlockWeaponButton != null) {
					unlockWeaponPrice.text = (grenadeDetails.unlockPrice).ToString();	
					unlockWeaponButton.SetActiveRecursively(true);
				}
				weaponBuyPanel.gameObject.SetActiveRecursively(false);
			} else if(currentWeaponButton.grenadeType == GrenadeManager.GrenadeType.Rock) {
				weaponBuyPanel.gameObject.SetActiveRecursively(false);
				if(unlockWeaponButton != null) {
					unlockWeaponButton.SetActiveRecursively(false);
				}
			} else {
				if(unlockWeaponButton != null) {
					unlockWeaponButton.SetActiveRecursively(false);
				}
				weaponBuyPanel.UpdateWeapon(currentWeaponButton.grenadeType, currentWeaponButton.consumableType, null);
				weaponBuyPanel.gameObject.SetActiveRecursively(true);
			}
		}
		
		if(upgradeDisplay != null) {
			upgradeDisplay.showUpgradeButton = true;
			upgradeDisplay.SwitchGrenadeType(currentWeaponButton.grenadeType);
			upgradeDisplay.UpdateDisplay();
			
			// The Rock keeps the upgrade display, but its upgrade button is hidden.
			if(currentWeaponButton.grenadeType == GrenadeManager.GrenadeType.Rock) {
				upgradeDisplay.HideUpgradeButton();
			}
		}
		
		// Only buttons that have a newSprite record "SeenInStore<type>" = 1 and refresh their
		// banner.
		if(currentWeaponButton.newSprite != null) {
			KeychainPrefs.SetInt("SeenInStore"+currentWeaponButton.grenadeType.ToString(), 1);
			currentWeaponButton.UpdateNewBanner();
		}
	}
	
	public void OnInventoryUpdate() {
		// Select is offered when the weapon has at least one consumable in stock, or when it is
		// the Rock, which needs none.
		if(currentWeaponButton != null && (InventoryManager.GetConsumableCount(currentWeaponButton.consumableType) > 0 || currentWeaponButton.grenadeType == GrenadeManager.GrenadeType.Rock)) {
			selectButton.gameObject.SetActiveRecursively(true);	
		} else {
			selectButton.gameObject.SetActiveRecursively(false);	
		}
	}
	
	public void ScrollToObject(GameObject go) {
		// Tapping the already-centered button while it has stock acts as a selection: the weapon
		// is switched and the panel slides out. Any other tap centers on the button and runs the
		// centering update directly.
		if(currentWeaponButton != null && currentWeaponButton.gameObject == go && InventoryManager.GetConsumableCount(currentWeaponButton.consumableType) > 0) {
			GrenadeManager.instance.SwitchWeapon(currentWeaponButton.grenadeType);
			PlaySlideSound();
			tweenPanel.callWhenFinished = "Hide";
			tweenPanel.Play(false);
		} else {
			centerOnChild.CenterOnObject(go);
			OnCenterFinished(go);
		}
	}
	
	public void ScrollToType(GrenadeManager.GrenadeType scrollToWeapon) {
		if(weaponButtons == null) {
			weaponButtons = this.GetComponentsInChildren<WeaponButtonNew>();
		}
		// Every button of the requested type is centered in turn, so with duplicates the last one
		// wins.
		foreach(WeaponButtonNew wp in weaponButtons) {
			if(wp.grenadeType == scrollToWeapon) {
				centerOnChild.CenterOnObject(wp.gameObject);
				OnCenterFinished(wp.gameObject);
			}
		}
	}
	
	public GameObject GetInitialFocusObject() {
		return selectButton.gameObject;
	}

	public void ShowWeaponSelectDialog(GrenadeManager.GrenadeType currentWeapon) {
		if(this.name.Contains("Powerup")) {
			currInstance = this;
		}
		else {
			currInstance = this;
		}
		// Reset on each showing: the panel starts 1000 units below, and no finish callback is set,
		// so the slide-in does not call Hide.
		lastBoughtWeapon = GrenadeManager.GrenadeType.None;
		tweenPanel.transform.localPosition = new Vector3(0f, -1000f, 0f);
		tweenPanel.callWhenFinished = null;
		tweenPanel.eventReceiver = this.gameObject;
		
		ShowOk(this.name.Contains("Powerup") ? "Power-up Selection" : "Weapon Selection", 
				String.Empty, "SELECT", null, true);
		
		PlaySlideSound();
		SetSelected(okButton);

		if(weaponButtons == null) {
			weaponButtons = this.GetComponentsInChildren<WeaponButtonNew>();
		}
		foreach(WeaponButtonNew wp in weaponButtons) {
			if(wp.grenadeType == currentWeapon) {
				centerOnChild.CenterOnObject(wp.gameObject);
				OnCenterFinished(wp.gameObject);
			}
		}
		
		tweenPanel.Play(true);
		GameController.PauseTimeScale();
		// Clicks stay muted until ClickReset finishes, so the delayed centering on the current
		// weapon during opening makes no sound.
		canPlayClick = false;
		StartCoroutine("ClickReset");
	}
	
	public void UpgradeClicked() {
		// With too few Bucks, the ruby purchase panel opens instead of the confirmation.
		if(InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Bucks) < upgradeDisplay.GetUpgradePriceRubies()) {
			IAPPanel.rubyInstance.Show(true);
			return;
		}	
		Dialog.Instance.ShowYesNo("Buy Upgrade", "Upgrade weapon for " + (upgradeDisplay.GetUpgradePriceRubies()) +" rubies?", "Yes", "No", DoUpgrade, null, false);
	}
	
	public void DoUpgrade() {
		upgradeDisplay.HideUpgradeButton();
		InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Bucks, -upgradeDisplay.GetUpgradePriceRubies(), InventoryManager.TransactionType.Spent);
		GrenadeUpgrade upgrade = upgradeDisplay.GetUpgradeDetails();
		// The key names the level being reached; for example, current level 2 gives "..._3". The
		// rubies are deducted before the level-up animation starts.
		string itemKey = "BoughtWeaponUgrade_" + currentWeaponButton.grenadeType.ToString() + "_" + (upgrade.GetCurrentLevel() + 1);
		Yerdy.PurchasedItem(itemKey, "Rubies", Mathf.Abs(upgradeDisplay.GetUpgradePriceRubies()), false);
		PlayBuySound();
		
		StartCoroutine(DoUpgrade(upgrade));
	}
	
	bool isUpgrading = false;
	/// <summary>
	/// Feeds kills into the upgrade until its level changes. Each step adds killsPerLoop =
	/// KillsNeededToLevel/15, clamped to 1..100; for example, 300 needed gives 20 per step. After
	/// each step it pauses about 0.047 s of real time. Once KillsNeededToLevel drops below
	/// killsPerLoop, it adds one kill at a time without pausing. While this runs, isUpgrading makes
	/// SelectClicked do nothing.
	/// </summary>
	IEnumerator DoUpgrade(GrenadeUpgrade upgrade) {
		isUpgrading = true;
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		int startLevel = upgrade.GetCurrentLevel();
		
		int killsPerLoop = Mathf.Clamp(upgrade.KillsNeededToLevel()/15, 1, 100);
		
		while(upgrade.GetCurrentLevel() == startLevel) {
			if(upgrade.KillsNeededToLevel() >= killsPerLoop) {
				for(int i=0; i<killsPerLoop; i++) {
					upgrade.Increment();	
				}
				
				float startTime = Time.realtimeSinceStartup;	
				// Real time is used because the dialog pauses the time scale, and scaled waits
				// such as WaitForSeconds would not advance under it.
				while(Time.realtimeSinceStartup - startTime < 0.046666667f) {
					yield return new WaitForEndOfFrame();
				}
			} else {
				upgrade.Increment();
			}
			upgradeDisplay.UpdateDisplay();
		}	
		
		PlayLevelUpSound();
		upgradeDisplay.showUpgradeButton = true;
		upgradeDisplay.UpdateDisplay();
		isUpgrading = false;
	}
	
	public void UnlockWeapon() {
		if(InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Bucks) < upgradeDisplay.GetUpgradeDetails().unlockPrice) {
			IAPPanel.rubyInstance.Show(true);
			return;
		}	
		Dialog.Instance.ShowYesNo("Unlock Weapon", "Unlock weapon for " + (upgradeDisplay.GetUpgradeDetails().unlockPrice) +" rubies?", "Yes", "No", DoWeaponUnlock, null, false);
	}
	
	void DoWeaponUnlock() {
		
		// Writing "Unlock<type>" is what replaces the unlock offer with the buy panel on the next
		// centering.
		KeychainPrefs.SetInt("Unlock" + upgradeDisplay.GetUpgradeDetails().grenadeType.ToString(), 1);
		currentWeaponButton.UpdateLock();
		
		// Unlocking Darts or Plunger grants the amount from the "Darts1" or "Plunger1" store
		// product; other types get nothing extra.
		if(currentWeaponButton.consumableType == InventoryManager.ComsumableType.Darts) {
			InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Darts, 
				((ConsumableItem)StoreManager.instance.GetProductAmbiguousKey("Darts1")).numberOfConsumables, InventoryManager.TransactionType.Earned);
		} else if(currentWeaponButton.consumableType == InventoryManager.ComsumableType.Plunger) {
			InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Plunger, 
				((ConsumableItem)StoreManager.instance.GetProductAmbiguousKey("Plunger1")).numberOfConsumables, InventoryManager.TransactionType.Earned);
		}
		
		InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Bucks, -upgradeDisplay.GetUpgradeDetails().unlockPrice, 
			InventoryManager.TransactionType.Spent);
		string itemKey = "BoughtWeaponUnlock_" + currentWeaponButton.grenadeType.ToString();
		Yerdy.PurchasedItem(itemKey, "Rubies", Mathf.Abs(upgradeDisplay.GetUpgradeDetails().unlockPrice), false);
		PlayBuySound();
		
		// Reruns the centering update so the panel reflects the new unlocked state.
		OnCenterFinished(currentWeaponButton.gameObject);
	}

	bool CanActivate() {
		if(currentWeaponButton != null){
			if(currentWeaponButton.consumableType == InventoryManager.ComsumableType.Rock) {
				return true;
			}
			return InventoryManager.instance.GetItemCount(currentWeaponButton.consumableType) > 0;
		}
		return false;
	}

	/// <summary>
	/// Items not priced in in-game currency always pass; otherwise the stock of the item's currency
	/// must cover its current price.
	/// </summary>
	bool CanBuyItem(ConsumableItem item) {
		if(!item.usesInGameCurrency) {
			return true;
		}

		InventoryManager.ComsumableType pType = item.currencyUsed;
		int inventItemCount = InventoryManager.instance.GetItemCount(pType);

		return inventItemCount >= item.GetCurrentPrice();
	}
	
	/// <summary>
	/// Order of choice: the Rock always switches; otherwise the centered weapon switches if it maps
	/// to a consumable with stock; otherwise the last bought weapon, if any, is used. In every case
	/// the panel slides out, and the tween's finish calls Hide.
	/// </summary>
	public void SelectClicked() {
		if(isUpgrading) {
			return;	
		}
		
		if(currentWeaponButton != null && currentWeaponButton.grenadeType == GrenadeManager.GrenadeType.Rock) {
			GrenadeManager.instance.SwitchWeapon(currentWeaponButton.grenadeType);
		}
		else if(currentWeaponButton != null && GrenadeManager.instance.grenadeToConsumable.ContainsKey(currentWeaponButton.grenadeType) &&
		InventoryManager.instance.GetItemCount(GrenadeManager.instance.grenadeToConsumable[currentWeaponButton.grenadeType]) > 0) {
			GrenadeManager.instance.SwitchWeapon(currentWeaponButton.grenadeType);
		}
		else if(lastBoughtWeapon != GrenadeManager.GrenadeType.None) 
		{
			GrenadeManager.instance.SwitchWeapon(lastBoughtWeapon);
		}
		
		PlaySlideSound();
		tweenPanel.callWhenFinished = "Hide";
		tweenPanel.Play(false);
	}
	
	public void CloseOnBack() {
		PlaySlideSound();
		tweenPanel.callWhenFinished = "Hide";
		tweenPanel.Play(false);
	}
	
	/// <summary>
	/// Power-up dialogs recheck power-ups and re-enable available power-up buttons before
	/// dismissing. Focus then returns to the HUD.
	/// </summary>
	public void Hide() {
		if(this.name.Contains("Powerup")) {
			GrenadeManager.instance.CheckPowerups();
			PowerupActive.ActivateAvailButtons();
		}
		Dismiss();
		Hud.instance.ResetFocus();
	}
		
	// Update is called once per frame
	void Update () 
	{
		// On Android, Escape closes the dialog; in the OSX editor, the B key does the same.
		if(IsShowing() && Application.platform == RuntimePlatform.Android && 
			Input.GetKey (KeyCode.Escape) || (Application.platform == RuntimePlatform.OSXEditor && Input.GetKey(KeyCode.B))) {
			CloseOnBack();
		}
	}
}
