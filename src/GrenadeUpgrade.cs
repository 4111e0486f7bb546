using UnityEngine;

/// <summary>
/// One weapon's catalogue entry (an asset in Resources/GrenadeUpgrades) and its level, which rises
/// with the kills made with it (kept in KeychainPrefs) or bought with rubies.
/// </summary>
public class GrenadeUpgrade : ScriptableObject {
	public GrenadeManager.GrenadeType grenadeType;
	public string grenadeName, grenadeDescription;
	public int unlockPrice;
	public int power = 50;
	// Total kills that reach level 2, 3, ...; and the rubies that buy each of those levels.
	public int[] levelKills = new int[0];
	public int[] upgradePrices = new int[0];

	string KillsKey { get { return "WeaponKills_" + grenadeType; } }

	public int GetKills() {
		return KeychainPrefs.GetInt(KillsKey, 0);
	}

	public int GetCurrentLevel() {
		int level = 1;
		while (level <= levelKills.Length && GetKills() >= levelKills[level - 1]) {
			level++;
		}
		return level;
	}

	public bool IsMaxLevel() {
		return GetCurrentLevel() > levelKills.Length;
	}

	public int KillsNeededToLevel() {
		return IsMaxLevel() ? 0 : levelKills[GetCurrentLevel() - 1] - GetKills();
	}

	public void Increment() {
		KeychainPrefs.SetInt(KillsKey, GetKills() + 1);
	}

	public int GetUpgradePrice() {
		return IsMaxLevel() ? 0 : upgradePrices[GetCurrentLevel() - 1];
	}

	/// <summary>
	/// Damage grows by a quarter of the base per level: 50 at level 1, 75 at level 3.
	/// </summary>
	public int GetPower() {
		return power + power * (GetCurrentLevel() - 1) / 4;
	}
}
