using UnityEngine;

/// <summary>
/// Shows the centred weapon's level, the kills to the next one and the ruby price of an upgrade.
/// </summary>
public class GrenadeUpgradeDisplay : MonoBehaviour {
	public UILabel levelLabel, progressLabel, priceLabel;
	public GameObject upgradeButton;
	[HideInInspector]
	public bool showUpgradeButton = true;
	GrenadeUpgrade upgrade;

	public void SwitchGrenadeType(GrenadeManager.GrenadeType type) {
		upgrade = GrenadeUpgradeManager.instance.GetGrenadeUpgrade(type);
	}

	public GrenadeUpgrade GetUpgradeDetails() {
		return upgrade;
	}

	public int GetUpgradePriceRubies() {
		return upgrade != null ? upgrade.GetUpgradePrice() : 0;
	}

	public void HideUpgradeButton() {
		showUpgradeButton = false;
		if (upgradeButton != null) NGUITools.SetActive(upgradeButton, false);
	}

	/// <summary>
	/// Weapons without levels show nothing; at the top level the button goes.
	/// </summary>
	public void UpdateDisplay() {
		bool hasLevels = upgrade != null && upgrade.levelKills.Length > 0;
		SetText(levelLabel, hasLevels ? "LEVEL " + upgrade.GetCurrentLevel() : string.Empty);
		SetText(progressLabel, !hasLevels ? string.Empty : upgrade.IsMaxLevel() ? "MAX LEVEL" : upgrade.KillsNeededToLevel() + " kills to next level");
		SetText(priceLabel, GetUpgradePriceRubies().ToString());
		if (upgradeButton != null) NGUITools.SetActive(upgradeButton, showUpgradeButton && hasLevels && !upgrade.IsMaxLevel());
	}

	static void SetText(UILabel label, string text) {
		if (label != null) label.text = text;
	}
}
