/*
 * OnClick checks that the weapon can fire, spends one consumable and tells missions. It aims from
 * the truck's spawn point, loads or builds the grenade object and launches it. It then blocks
 * further throws until Reload runs reloadTime seconds later.
 */
using UnityEngine;

/// <summary>
/// Throws the weapon in hand when the play area is tapped: at the nearest bear (or the coin
/// goblin), else behind the truck. A thrown consumable is spent; the hand reloads after a moment.
/// </summary>
public class LaunchBombs : MonoBehaviour {
	public static LaunchBombs instance;
	public float reloadTime = 0.4f, range = 40f;
	bool loaded = true;

	void Awake() {
		instance = this;
	}

	void OnClick() {
		// Taps are ignored while reloading, while time scale is 0, and during the truck's death.
		if (!loaded || Time.timeScale == 0 || Truck.instance.playingDeath) return;
		GrenadeManager.GrenadeType type = GrenadeManager.instance.currentWeapon;
		if (type != GrenadeManager.GrenadeType.Rock) {
			InventoryManager.ComsumableType consumable = GrenadeManager.instance.grenadeToConsumable[type];
			if (InventoryManager.GetConsumableCount(consumable) < 1) {
				// An empty weapon throws nothing; the tap only switches to Rock, which needs no
				// stock.
				GrenadeManager.instance.SwitchWeapon(GrenadeManager.GrenadeType.Rock);
				return;
			}
			InventoryManager.instance.AddItemCount(consumable, -1, InventoryManager.TransactionType.Spent);
			ItemUsedMission.ItemUsed itemUsed;
			itemUsed.Amount = 1;
			itemUsed.Type = type;
			MissionManager.Singleton.BroadcastMessage("OnItemUsed", itemUsed, SendMessageOptions.DontRequireReceiver);
		}
		Vector3 from = Truck.instance.grenadeSpawnPoint != null ? Truck.instance.grenadeSpawnPoint.position : Truck.instance.transform.position;
		EnemyCharacter bear = EnemyManager.instance.NearestBear(from, range);
		// A bear in range comes first, then the active goblin; with neither, the target is null.
		Transform target = bear != null ? bear.transform : CoinGoblin.activeInstance != null ? CoinGoblin.activeInstance.transform : null;

		GameObject prefab = (GameObject)Resources.Load("Grenades/" + type, typeof(GameObject));
		// A missing prefab still throws: an empty object named after the weapon gets a Grenade
		// component added.
		GameObject thrown = prefab != null ? (GameObject)Instantiate(prefab) : new GameObject(type.ToString());
		Grenade grenade = thrown.GetComponent<Grenade>();
		if (grenade == null) grenade = thrown.AddComponent<Grenade>();
		grenade.weaponType = type;
		// Launch gets the spawn point's offset from the truck, not its world position.
		grenade.Launch(from - Truck.instance.transform.position, target);

		loaded = false;
		Invoke("Reload", reloadTime);
	}

	public void Reload() {
		CancelInvoke("Reload");
		// A reload during the death animation leaves the hand empty.
		loaded = !Truck.instance.playingDeath;
	}

	public void RemoveWeapon() {
		// Cancels any pending reload, so the hand stays empty until Reload is called directly.
		CancelInvoke("Reload");
		loaded = false;
	}
}
