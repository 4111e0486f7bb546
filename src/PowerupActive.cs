/*
 * Drives the in-game powerup buttons and slot indicators. Buttons for nukes, boss nukes and repair
 * kits register themselves by type in a static dictionary. Using one spends a unit, starts its
 * cooldown and hides the button once stock reaches zero. A static clicksEnabled flag is shared by
 * every instance, so one use blocks all buttons for half a second. Refresh rebuilds the HUD
 * indicator slots for the electric fence and the big mallet and updates the count label of every
 * registered button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PowerupActive : InventoryListener {
	
	public UISprite powerupSprite;
	public UILabel remainingLabel;

	/// <summary>
	/// Set true by ActivateButton and false when a button runs out of stock.
	/// </summary>
	private bool pwrUpWasActivated = false;
	
	private bool isActive = false;

	private static string elecFenceSpriteName = "WeaponSlot_ElectFence";
	private static string thorHammerSpriteName = "ThorsHammer";
	
	/// <summary>
	/// Type given to this indicator by SetSprite; OnClick and UnregisterListener act on it.
	/// </summary>
	private InventoryManager.ComsumableType currentConsumableType;

	public InventoryManager.ComsumableType onlyConsumableType;

	/// <summary>
	/// Static, so entries outlive the objects that added them. A destroyed button stays as a null
	/// entry until Start replaces it.
	/// </summary>
	public static Dictionary<InventoryManager.ComsumableType, PowerupActive> powerupButtons =new Dictionary<InventoryManager.ComsumableType, PowerupActive>();
	public CooldownProgressBar cooldown;

	static bool clicksEnabled = true;


	/// <summary>
	/// Fixed cooldown lengths per type. Other types keep whatever cooldownPeriod the component
	/// already has.
	/// </summary>
	void Awake() {
		if (onlyConsumableType == InventoryManager.ComsumableType.RepairKits) {
			cooldown.cooldownPeriod = 30f;
		} else if (onlyConsumableType == InventoryManager.ComsumableType.Nukes) {
			cooldown.cooldownPeriod = 19f;
		} else if (onlyConsumableType == InventoryManager.ComsumableType.BossNuke) {
			cooldown.cooldownPeriod = 78f;
		}
	}
	
	void Start() {
		if (onlyConsumableType != InventoryManager.ComsumableType.None)
		{
			// Only the first live button of each type is kept. A later one replaces an entry only
			// after the stored object was destroyed.
			if (!powerupButtons.ContainsKey(onlyConsumableType))	{
				powerupButtons.Add(onlyConsumableType, this);
			}else if (powerupButtons[onlyConsumableType] == null){
				powerupButtons[onlyConsumableType]=this;
			}
		}
	}
	
	void OnClick() {
		if (onlyConsumableType == InventoryManager.ComsumableType.Nukes){
			UseNuke();
		}else if(onlyConsumableType == InventoryManager.ComsumableType.BossNuke){
			UseUberNuke();
		} else if (onlyConsumableType == InventoryManager.ComsumableType.RepairKits){
			UseRepair();
		}
		
		// Clicking a mallet or fence indicator switches that item off and clears its equipped key.
		if (currentConsumableType == InventoryManager.ComsumableType.Mallets) {
			MalletManagerFix.Reset();
			KeychainPrefs.SetInt(GrenadeManager.instance.EQUIPPED_MALLET_KEY, 0);
			SoundManager.instance.PlaySoundFromResources("Sounds/Game/SndGame_thor_on_off", false, 1f, true);
		}else if (currentConsumableType == InventoryManager.ComsumableType.ElecFence){
			ElectricFence.Reset();
            KeychainPrefs.SetInt(GrenadeManager.instance.EQUIPPED_FENCE_KEY, 0);
			
		}
	}

	public void UseUberNuke() {
		// Any of these aborts the use: the truck death animation, a running cooldown (a missing
		// cooldown counts as ready), blocked clicks, a paused game or no stock.
		if ( Truck.instance.playingDeath || 
			(cooldown? cooldown.isCoolingDown : false) ||
			!clicksEnabled  || 
			Time.timeScale == 0 || 
			InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.BossNuke)  < 1 ) {
			return;
		}
		
		// Blocking here stops every powerup button, because the flag is static.
		clicksEnabled = false;
		GrenadeManager.instance.LaunchNuke(GrenadeManager.GrenadeType.BossNuke);

		ItemUsedMission.ItemUsed itemUsed;
		itemUsed.Amount = 1;
		itemUsed.Type = GrenadeManager.GrenadeType.BossNuke;
		MissionManager.Singleton.BroadcastMessage("OnItemUsed", itemUsed, SendMessageOptions.DontRequireReceiver);

		// The returned count decides whether to restart the cooldown or retire the button.
		int remaining = InventoryManager.instance.AddItemCount(onlyConsumableType, -1, InventoryManager.TransactionType.Spent);
		
		// Now update inventory
		if(remaining > 0){
			cooldown.gameObject.active = true;
			cooldown.timeOfLast = Time.time;
			UpdateInventory(remaining);
		} else {
			// Clicks are reopened here directly because Deactivate hides the object, and the
			// coroutine below starts only while the object is active.
			clicksEnabled = true;
			cooldown.timeOfLast = Time.time;
			pwrUpWasActivated = false;
			Deactivate();

			PowerupManager.instance.BackToPool(InventoryManager.ComsumableType.BossNuke);
		}
		// Reenable clicks
		if (this.gameObject.active) {
			StartCoroutine(ReenableClicks());
		}
	}

	public void UseNuke() {

		if (Truck.instance.playingDeath || 
			  (cooldown?cooldown.isCoolingDown:false) ||
		      !clicksEnabled  || 
		      Time.timeScale == 0 || 
		      InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Nukes)  < 1 ) {
			return;
		}
		
		clicksEnabled = false;
		GrenadeManager.instance.LaunchNuke(GrenadeManager.GrenadeType.Nuke);
		
		ItemUsedMission.ItemUsed itemUsed;
		itemUsed.Amount = 1;
		itemUsed.Type = GrenadeManager.GrenadeType.Nuke;
		MissionManager.Singleton.BroadcastMessage("OnItemUsed", itemUsed, SendMessageOptions.DontRequireReceiver);

		int remaining = InventoryManager.instance.AddItemCount(onlyConsumableType, -1, InventoryManager.TransactionType.Spent);
		
		// Now update inventory
		if(remaining > 0){
			cooldown.gameObject.active = true;
			cooldown.timeOfLast = Time.time;
			UpdateInventory(remaining);
		} else {
			clicksEnabled = true;
			cooldown.timeOfLast = Time.time;
			pwrUpWasActivated = false;
			Deactivate();
			PowerupManager.instance.BackToPool(InventoryManager.ComsumableType.Nukes);
		}
		// Reenable clicks
		if (this.gameObject.active) {
			StartCoroutine(ReenableClicks());
		}
	}
	
	public void UseRepair() {

		if (Truck.instance.playingDeath || (cooldown?cooldown.isCoolingDown:false) || !clicksEnabled  || Time.timeScale == 0 || InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.RepairKits)  < 1 ) {
			Debug.Log("Returning from UseRepair?");
			return;
		}

		// When the truck is already at full health nothing is spent, but clicks stay blocked until
		// ReenableClicks runs.
		clicksEnabled = false;
		
		// Actually repair truck!
        if (!Truck.instance.IsMaxHealth()) { 
            Truck.instance.HealToMax();
            // Kill any bears on the truck!
            EnemyManager.instance.KillBearsOnTruck();
            
            // Subtract the repair from our inventory
            int remaining = InventoryManager.instance.AddItemCount(onlyConsumableType, -1, InventoryManager.TransactionType.Spent);

			// The mission broadcast and the action log fire only when a kit was actually spent.
			MissionManager.Singleton.BroadcastMessage("OnRepaired", SendMessageOptions.DontRequireReceiver);
			SessionMHandler.Instance.LogAction("usedRepair");
            // Effects here 

            SoundManager.instance.PlaySoundFromResources("Sounds/Game/SndGame_truck_repair", false, 1f, false); 

            // Now update inventory
            if(remaining > 0){
				cooldown.gameObject.active = true;
				cooldown.timeOfLast = Time.time;
				UpdateInventory(remaining);
            }else{
                clicksEnabled = true;
				cooldown.timeOfLast = Time.time;
				pwrUpWasActivated = false;
                Deactivate();
                PowerupManager.instance.BackToPool(InventoryManager.ComsumableType.RepairKits);
            }
        }
		// Reenable clicks
		if (this.gameObject.active) {
			StartCoroutine(ReenableClicks());
		}
	}

	/// <summary>
	/// Waits half a second of scaled time, then reopens clicks for all buttons.
	/// </summary>
	IEnumerator ReenableClicks () {
		yield return new WaitForSeconds(0.5f);
		clicksEnabled = true;
	}

	/// <summary>
	/// Enabling any instance reopens clicks for all of them.
	/// </summary>
	void OnEnable() {
		clicksEnabled = true;
	}
	
	//For activating inventory powerups
	public static void ActivateAvailButtons()
	{
		ActivateButton(InventoryManager.ComsumableType.Nukes);
		ActivateButton(InventoryManager.ComsumableType.RepairKits);
		ActivateButton(InventoryManager.ComsumableType.BossNuke);
	}
	
	public static void ActivateButton(InventoryManager.ComsumableType type)
	{
		if (powerupButtons.ContainsKey(type)) {
			// A registered button with stock is shown, flagged and moved to a free slot. With zero
			// stock nothing happens, and a destroyed entry logs an error.
			if (InventoryManager.instance.GetItemCount(type) > 0 && powerupButtons[type] != null) {
				NGUITools.SetActive(powerupButtons[type].gameObject, true);
				powerupButtons[type].GetComponent<PowerupActive>().pwrUpWasActivated = true;
				PowerupManager.instance.MoveToEmptySlot(type);
				powerupButtons[type].GetComponent<PowerupActive>().UpdateInventory(InventoryManager.instance.GetItemCount(type));
			} else if (powerupButtons[type] == null) {
                Debug.Log("Might have caused no bears C");
				Debug.LogError("powerup Button of type: " + type.ToString() + " is null");
			}
		} else {
			Debug.LogWarning("Power button for type " + type.ToString() + " not implemented yet");
		}
	}
	
	public override void UpdateInventory(int count) {
		if (remainingLabel) {
			remainingLabel.text = count.ToString();
		}

		// An emptied button rebuilds the indicators one frame later, and only while its object is
		// active.
		if (count == 0 && gameObject.active) {
			StartCoroutine(RefreshDelayed());
		}
	}
	
	IEnumerator RefreshDelayed () {
		yield return null;
		Refresh();
	}
	
	void UnregisterListener () {
		InventoryManager.instance.UnregisterInventoryListener(currentConsumableType, this);
	}
	
	/// <summary>
	/// Records the type and registers with InventoryManager under it; UnregisterListener later
	/// removes that registration.
	/// </summary>
	void SetSprite (string spriteName, InventoryManager.ComsumableType consumableType) {
		isActive = true;
		
		this.currentConsumableType = consumableType;
		InventoryManager.instance.RegisterInventoryListener(consumableType, this);
		
		powerupSprite.spriteName = spriteName;
		NGUITools.SetActive(gameObject, true);
	}
	
	void Deactivate () {
        // Guards against a destroyed component, for which Unity's overloaded null comparison is
        // true.
        if (gameObject == null) {
            Debug.Log("Might have caused no bears D");
            return;
        }
		isActive = false;
		NGUITools.SetActive(gameObject, false);
	}
	
	public static void Refresh () {
		if (Hud.instance == null) {
			return;
		}
		clicksEnabled = true;
        
		
		// Every indicator is cleared first, so the slots refill from zero on each call.
		foreach (PowerupActive powerup in Hud.instance.powerupIndicators) {
			powerup.UnregisterListener();
			powerup.Deactivate();
		}
		
		int slot = 0;

		// Slots fill in order, fence before big mallet, and each needs stock above zero and a free
		// index. For example, when only the mallet qualifies it takes slot 0.
		if (ElectricFence.instance.IsActive() && Hud.instance.powerupIndicators.Length >= slot + 1 && InventoryManager.instance.GetItemCount(InventoryManager.ComsumableType.ElecFence) > 0) {
			Hud.instance.powerupIndicators[slot].SetSprite(elecFenceSpriteName, InventoryManager.ComsumableType.ElecFence);
			slot++;
		}

		if (MalletManagerFix.instance.currMalletType == Mallet.MalletType.Big && Hud.instance.powerupIndicators.Length >= slot + 1 && InventoryManager.instance.GetItemCount(InventoryManager.ComsumableType.Mallets) > 0) {
			Hud.instance.powerupIndicators[slot].SetSprite(thorHammerSpriteName, InventoryManager.ComsumableType.Mallets);
			slot++;
		}

		// Updates the count label of every registered button, whether it is shown or hidden.
		foreach (KeyValuePair<InventoryManager.ComsumableType, PowerupActive> powerupButton in powerupButtons){
			// Skips a destroyed button; labels for later entries are still updated.
			if (powerupButton.Value == null){continue;}
			PowerupActive button = powerupButton.Value.GetComponent<PowerupActive>();
			if(button.remainingLabel != null){
				button.remainingLabel.text = InventoryManager.instance.GetItemCount(powerupButton.Key).ToString();
			}
		}
	}
	
	/// <summary>
	/// Hides every HUD indicator, then lets Refresh show again those that still qualify.
	/// </summary>
	public static void Reset (bool onGameOver) {
		if (Hud.instance != null) {
			foreach (PowerupActive powerup in Hud.instance.powerupIndicators) {
				NGUITools.SetActive(powerup.gameObject, false);
			}
		}
		Refresh();		
	}
}
