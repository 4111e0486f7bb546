/*
 * Base for components that receive an inventory count through UpdateInventory.
 */
using UnityEngine;

public abstract class InventoryListener : MonoBehaviour {
	public abstract void UpdateInventory(int count);
}
