using UnityEngine;

// A weapon's level: after a level-up (with a share button) or as info from the weapon select dialog.
public class WeaponLevelDialog : Dialog {
	public static WeaponLevelDialog instance;
	public GameObject fbButton;
	string weaponName;
	int level;

	public bool isActive {
		get { return IsShowing(); }
	}

	protected override void Awake() {
		instance = this;
		base.Awake();
	}

	public bool ShowWeaponDialog(GrenadeManager.GrenadeType type, bool onLevelUp, bool fromInfo) {
		GrenadeUpgrade upgrade = GrenadeUpgradeManager.instance.GetGrenadeUpgrade(type);
		if (upgrade == null) {
			return false;
		}
		weaponName = upgrade.grenadeName;
		level = upgrade.GetCurrentLevel();
		// From the weapon select dialog time is already paused.
		if (onLevelUp) {
			ShowOk("Weapon Level Up!", weaponName + " reached level " + level + "!", "OK", null, !fromInfo);
			SoundManager.instance.PlaySoundFromResources("Sounds/GUI/SndGUI_level_up", false, 1f, false);
		}
		else {
			ShowOk(weaponName, "Level " + level + "\n" + upgrade.grenadeDescription, "OK", null, !fromInfo);
		}
		NGUITools.SetActive(fbButton, onLevelUp && GameParameters.hideAllFB == GameParameters.Bool.False);
		return true;
	}

	public void ShareClicked() {
		SocialManager.instance.ShareWeaponLevelUp(weaponName, level);
	}

	public void CloseOnBack() {
		OkClicked();
	}
}
