using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays the HUD power-up buttons out in slots, in the order they became available; the others wait
/// in the pool, off the HUD.
/// </summary>
public class PowerupManager : MonoBehaviour {
	public static PowerupManager instance;
	public Vector3 firstSlot = Vector3.zero;
	public Vector3 slotStep = new Vector3(0f, 110f, 0f);
	List<InventoryManager.ComsumableType> slots = new List<InventoryManager.ComsumableType>();

	void Awake() {
		instance = this;
	}

	// After the buttons registered in their Start: the ones in stock take slots, the rest go to the pool.
	IEnumerator Start() {
		yield return null;
		PowerupActive.ActivateAvailButtons();
		Layout();
	}

	public void MoveToEmptySlot(InventoryManager.ComsumableType type) {
		if (!slots.Contains(type)) slots.Add(type);
		Layout();
	}

	public void BackToPool(InventoryManager.ComsumableType type) {
		slots.Remove(type);
		Layout();
	}

	void Layout() {
		for (int i = 0; i < slots.Count; i++) {
			PowerupActive button;
			if (PowerupActive.powerupButtons.TryGetValue(slots[i], out button) && button != null) {
				button.transform.localPosition = firstSlot + slotStep * i;
			}
		}
		foreach (KeyValuePair<InventoryManager.ComsumableType, PowerupActive> pair in PowerupActive.powerupButtons) {
			if (pair.Value != null && !slots.Contains(pair.Key)) NGUITools.SetActive(pair.Value.gameObject, false);
		}
	}
}
