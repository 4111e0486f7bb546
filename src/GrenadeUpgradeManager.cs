using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the weapon catalogue (Resources/GrenadeUpgrades) and counts kills toward weapon levels.
/// </summary>
public class GrenadeUpgradeManager : MonoBehaviour {
	public static GrenadeUpgradeManager instance;
	List<GrenadeUpgrade> upgrades = new List<GrenadeUpgrade>();

	void Awake() {
		instance = this;
		foreach (Object asset in Resources.LoadAll("GrenadeUpgrades", typeof(GrenadeUpgrade))) {
			upgrades.Add((GrenadeUpgrade)asset);
		}
	}

	public GrenadeUpgrade GetGrenadeUpgrade(GrenadeManager.GrenadeType type) {
		foreach (GrenadeUpgrade upgrade in upgrades) {
			if (upgrade.grenadeType == type) return upgrade;
		}
		return null;
	}

	public int GetPower(GrenadeManager.GrenadeType type) {
		GrenadeUpgrade upgrade = GetGrenadeUpgrade(type);
		return upgrade != null ? upgrade.GetPower() : 50;
	}

	/// <summary>
	/// Returns true when this kill took the weapon to a new level.
	/// </summary>
	public bool AddKill(GrenadeManager.GrenadeType type) {
		GrenadeUpgrade upgrade = GetGrenadeUpgrade(type);
		if (upgrade == null || upgrade.IsMaxLevel()) return false;
		int level = upgrade.GetCurrentLevel();
		upgrade.Increment();
		return upgrade.GetCurrentLevel() > level;
	}
}
