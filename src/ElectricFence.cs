using UnityEngine;

/// <summary>
/// The truck's electric fence power-up: while on, a bear reaching the truck is zapped, which uses
/// one fence charge; the last charge turns it off.
/// </summary>
public class ElectricFence : MonoBehaviour {
	public static ElectricFence instance;
	public GameObject fenceModel;
	bool active;

	void Awake() {
		instance = this;
		Reset();
	}

	public bool IsActive() {
		return active;
	}

	public void Activate() {
		active = true;
		if (fenceModel != null) fenceModel.SetActive(true);
	}

	// Turning an active fence off takes its indicator off the HUD.
	public static void Reset() {
		if (instance == null) return;
		bool wasActive = instance.active;
		instance.active = false;
		if (instance.fenceModel != null) instance.fenceModel.SetActive(false);
		if (wasActive) PowerupActive.Refresh();
	}

	public void Zap(EnemyCharacter bear) {
		bear.ApplyExplosion(new Vector2(-3f, 8f), true);
		bear.Kill(GrenadeManager.GrenadeType.ElecFence);
		if (InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.ElecFence, -1, InventoryManager.TransactionType.Spent) <= 0) {
			Reset();
		}
	}
}
