/*
 * Drives the in-game HUD: a health bar sized from a static ratio, game-over and pause visuals,
 * coin popups, and the weapon and power-up select dialogs, which never open together. Health is
 * static, so a value set while no HUD exists is applied when the next HUD wakes.
 */
using UnityEngine;

public class Hud : MonoBehaviour {
	public static Hud instance;
	/// <summary>
	/// Shared across HUD instances and starts full.
	/// </summary>
	static float health = 1f;

	public Transform healthBar;	// scaled along x with the truck's health
	public GameObject hudBottom, pauseBG, gameOverText, weaponButton;
	public HudPopup coinPopup, bigCoinPopup;
	public PowerupActive[] powerupIndicators = new PowerupActive[0];
	Vector3 barScale;

	void Awake() {
		instance = this;
		if (healthBar != null) {
			// The bar's authored scale stands for full health; later scales are fractions of it.
			barScale = healthBar.localScale;
		}
		NGUITools.SetActive(gameOverText, false);
		UpdateHealth(health);
	}

	public static void UpdateHealth(float ratio) {
		// Capped at 1, so any overflow shows a full bar. A ratio of 0.25 gives a quarter of the
		// authored width.
		health = Mathf.Min(ratio, 1f);
		if (instance != null && instance.healthBar != null) {
			Vector3 scale = instance.barScale;
			scale.x *= health;
			instance.healthBar.localScale = scale;
		}
	}

	public void ShowGameOverText() {
		NGUITools.SetActive(gameOverText, true);
	}

	public void ShowPauseBG(bool show) {
		NGUITools.SetActive(pauseBG, show);
	}

	public void HideHudBottom() {
		NGUITools.SetActive(hudBottom, false);
	}

	// The HUD is back after the menu slid out.
	public void OnShown() {
		NGUITools.SetActive(hudBottom, true);
		NGUITools.SetActive(gameOverText, false);
		// Reapplies the stored health in case it changed while the HUD was hidden.
		UpdateHealth(health);
	}

	public bool leftToolBoxUp {
		get { return IsUp(WeaponSelectDialog.WSDInstance); }
	}

	public bool rightToolBoxUp {
		get { return IsUp(WeaponSelectDialog.PSDInstance); }
	}

	static bool IsUp(WeaponSelectDialog toolBox) {
		return toolBox != null && toolBox.IsShowing();
	}

	// Opens the weapon select dialog. At the start of a new run it opens only when the weapon has run out.
	public void LeftToolBoxTapped(GrenadeManager.GrenadeType weapon, bool newRun) {
		WeaponSelectDialog toolBox = WeaponSelectDialog.WSDInstance;
		// Does nothing if either dialog is already up, so the two never open together.
		if (toolBox == null || IsUp(toolBox) || rightToolBoxUp) {
			return;
		}
		// On a new run the dialog opens only when the weapon is not Rock and either has no
		// consumable mapping or has no stock left. Rock always counts as available.
		if (newRun && (weapon == GrenadeManager.GrenadeType.Rock || (GrenadeManager.instance.grenadeToConsumable.ContainsKey(weapon)
				&& InventoryManager.GetConsumableCount(GrenadeManager.instance.grenadeToConsumable[weapon]) > 0))) {
			return;
		}
		toolBox.ShowWeaponSelectDialog(weapon);
	}

	// The HUD's weapon button.
	void WeaponButtonClicked() {
		LeftToolBoxTapped(GrenadeManager.instance.currentWeapon, false);
	}

	// The HUD's power-up button opens the power-up select dialog.
	void RightToolBoxTapped() {
		WeaponSelectDialog toolBox = WeaponSelectDialog.PSDInstance;
		if (toolBox != null && !IsUp(toolBox) && !leftToolBoxUp) {
			// Like LeftToolBoxTapped but without the new-run check; ElecFence is the weapon passed
			// to the power-up dialog.
			toolBox.ShowWeaponSelectDialog(GrenadeManager.GrenadeType.ElecFence);
		}
	}

	public void HideAllToolboxes() {
		HideLeftToolBox(false);
		HideRightToolBox(false);
	}

	public void HideLeftToolBox(bool animate) {
		Hide(WeaponSelectDialog.WSDInstance, animate);
	}

	public void HideRightToolBox(bool animate) {
		Hide(WeaponSelectDialog.PSDInstance, animate);
	}

	static void Hide(WeaponSelectDialog toolBox, bool animate) {
		// A null dialog, or one not showing, is left alone.
		if (!IsUp(toolBox)) {
			return;
		}
		if (animate) {
			// An animated close goes through CloseOnBack; otherwise the dialog hides at once.
			toolBox.CloseOnBack();
		}
		else {
			toolBox.Hide();
		}
	}

	public void ResetFocus() {
		// Hands NGUI selection back to the weapon button.
		UICamera.selectedObject = weaponButton;
	}

	public void BlockInputOnSessionM(bool block) {
		// Passing true includes inactive children, so buttons shown later are blocked too.
		foreach (UIButtonMessage button in GetComponentsInChildren<UIButtonMessage>(true)) {
			button.enabled = !block;
		}
	}

	// Each returns how long the popup plays, after which the coins are credited.
	public float ShowCoinCountWon(Vector3 pos, int amount) {
		return ShowPopup(coinPopup, amount);
	}

	public float ShowBigCoinCountWon(Vector3 pos, int amount) {
		// Falls back to the normal popup when no big one is set.
		return ShowPopup(bigCoinPopup != null ? bigCoinPopup : coinPopup, amount);
	}

	static float ShowPopup(HudPopup popup, int amount) {
		// A missing popup returns 0 seconds. The text is the amount with a plus sign, e.g. +25.
		return popup == null ? 0f : popup.JustPlayTweens("+" + amount);
	}
}
