/*
 * Counts reach the button through the inventory listener registered on Start, and each one also
 * fires onInventoryUpdate. The lock and "new" banner are read from keychain keys named after the
 * grenade type and are only refreshed when UpdateLock or UpdateNewBanner is called.
 */
using UnityEngine;

/// <summary>
/// One weapon or power-up in a selection dialog: its count, its lock until unlocked with rubies and
/// a "new" banner until seen in the store.
/// </summary>
public class WeaponButtonNew : InventoryListener {
	public GrenadeManager.GrenadeType grenadeType;
	public InventoryManager.ComsumableType consumableType;
	public UILabel countLabel;
	public GameObject lockSprite;
	public GameObject newSprite;
	[HideInInspector]
	public System.Action onInventoryUpdate;

	void Start() {
		// Rock is never registered or given a starting count, so its label is never set here.
		if (consumableType != InventoryManager.ComsumableType.Rock) {
			InventoryManager.instance.RegisterInventoryListener(consumableType, this);
			UpdateInventory(InventoryManager.GetConsumableCount(consumableType));
		}
		UpdateLock();
		UpdateNewBanner();
	}

	void OnDestroy() {
		// Skips unregistering when no InventoryManager instance exists.
		if (InventoryManager.instance != null) InventoryManager.instance.UnregisterInventoryListener(consumableType, this);
	}

	public override void UpdateInventory(int count) {
		if (countLabel != null) countLabel.text = count.ToString();
		if (onInventoryUpdate != null) onInventoryUpdate();
	}

	public void UpdateLock() {
		GrenadeUpgrade upgrade = GrenadeUpgradeManager.instance.GetGrenadeUpgrade(grenadeType);
		// The lock shows only when the upgrade exists, costs more than zero and has no "Unlock"
		// key, so a zero-price weapon is never locked.
		if (lockSprite != null) NGUITools.SetActive(lockSprite, upgrade != null && upgrade.unlockPrice > 0 && !KeychainPrefs.HasKey("Unlock" + grenadeType));
	}

	public void UpdateNewBanner() {
		if (newSprite != null) NGUITools.SetActive(newSprite, !KeychainPrefs.HasKey("SeenInStore" + grenadeType));
	}
}
