using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the thrown weapon and the equipped power-ups (mallet, fence), launches nukes.
/// </summary>
public class GrenadeManager : MonoBehaviour {
	public enum GrenadeType { None, Rock, Darts, Plunger, Mallet, ElecFence, Nuke, BossNuke, RepairKit, Coins5, Coins10, Coins15 }

	static readonly Dictionary<GrenadeType, InventoryManager.ComsumableType> consumables = new Dictionary<GrenadeType, InventoryManager.ComsumableType> {
		{GrenadeType.Rock, InventoryManager.ComsumableType.Rock}, {GrenadeType.Darts, InventoryManager.ComsumableType.Darts},
		{GrenadeType.Plunger, InventoryManager.ComsumableType.Plunger}, {GrenadeType.Mallet, InventoryManager.ComsumableType.Mallets},
		{GrenadeType.ElecFence, InventoryManager.ComsumableType.ElecFence}, {GrenadeType.Nuke, InventoryManager.ComsumableType.Nukes},
		{GrenadeType.BossNuke, InventoryManager.ComsumableType.BossNuke}, {GrenadeType.RepairKit, InventoryManager.ComsumableType.RepairKits}
	};

	public static GrenadeManager instance;
	public Dictionary<GrenadeType, InventoryManager.ComsumableType> grenadeToConsumable = consumables;
	public string EQUIPPED_WEAPON_KEY = "EquippedWeapon", EQUIPPED_MALLET_KEY = "EquippedMallet", EQUIPPED_FENCE_KEY = "EquippedFence";
	public GrenadeType currentWeapon = GrenadeType.Rock;

	void Awake() {
		instance = this;
		currentWeapon = (GrenadeType)KeychainPrefs.GetInt(EQUIPPED_WEAPON_KEY, (int)GrenadeType.Rock);
	}

	public static GrenadeType ConsumableToGrenade(InventoryManager.ComsumableType type) {
		foreach (KeyValuePair<GrenadeType, InventoryManager.ComsumableType> pair in consumables) {
			if (pair.Value == type) return pair.Key;
		}
		return GrenadeType.None;
	}

	public static string IconFor(GrenadeType type) {
		return "WeaponSlot_" + type;
	}

	/// <summary>
	/// Throwables become the weapon in hand; the mallet and fence are equipped; the other
	/// power-ups are buttons and change nothing here.
	/// </summary>
	public void SwitchWeapon(GrenadeType type) {
		if (type == GrenadeType.Mallet) {
			KeychainPrefs.SetInt(EQUIPPED_MALLET_KEY, 1);
		} else if (type == GrenadeType.ElecFence) {
			KeychainPrefs.SetInt(EQUIPPED_FENCE_KEY, 1);
		} else if (type == GrenadeType.Rock || type == GrenadeType.Darts || type == GrenadeType.Plunger) {
			currentWeapon = type;
			KeychainPrefs.SetInt(EQUIPPED_WEAPON_KEY, (int)type);
		}
		CheckPowerups();
	}

	/// <summary>
	/// Turns the fence and big mallet on only while equipped and in stock, then refreshes the
	/// HUD slots and reloads the hand. A weapon that ran out stays in hand until a throw finds it empty.
	/// </summary>
	public void CheckPowerups() {
		if (KeychainPrefs.GetInt(EQUIPPED_FENCE_KEY, 0) == 1 && InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.ElecFence) > 0) {
			ElectricFence.instance.Activate();
		} else {
			ElectricFence.Reset();
		}
		if (KeychainPrefs.GetInt(EQUIPPED_MALLET_KEY, 0) == 1 && InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Mallets) > 0) {
			MalletManagerFix.instance.currMalletType = Mallet.MalletType.Big;
		} else {
			MalletManagerFix.Reset();
		}
		PowerupActive.Refresh();
		if (LaunchBombs.instance != null) LaunchBombs.instance.Reload();
	}

	/// <summary>
	/// A blast at the truck strong enough to kill every bear; the boss nuke also hits the coin goblin.
	/// </summary>
	public void LaunchNuke(GrenadeType type) {
		Vector3 at = Truck.instance.transform.position;
		Grenade.ExplosionInfo blast;
		blast.x = at.x;
		blast.z = at.z;
		blast.power = 100000f;
		blast.weaponType = type;
		SoundManager.instance.PlaySoundFromResources("Sounds/Game/SndGame_nuke_explode");
		ExplosionManager.instance.ExplodeOne(at, type.ToString());
		Truck.instance.QuickShake(1f);
		foreach (EnemyCharacter bear in EnemyManager.instance.Bears) {
			bear.ApplyDamageFromExplosion(blast);
		}
		if (type == GrenadeType.BossNuke && CoinGoblin.activeInstance != null) {
			CoinGoblin.activeInstance.TakeExplosion(blast);
		}
		if (SessionMHandler.Instance != null) SessionMHandler.Instance.LogAction(SessionMHandler.LAUNCH_NUKE);
	}

	public void EnableSounds(bool enable) {
		if (Truck.instance != null && (!enable || SoundManager.instance.SoundEnabled())) {
			Truck.instance.EnableSounds(enable);
		}
	}
}
