using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Example script showing how to programmatically create equippable items and assign them to slots.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		// No inventory specified? Don't do anything
		if (equipment == null) return;

		// Get the list of all possible item IDs
		List<InvBaseItem> items = InvDatabase.list[0].items;

		// No items? Don't do anything
		if (items.Count == 0) return;

		const int maxQualityNumber = 12;
		// Integer Random.Range excludes items.Count, so the index is always valid.
		int randomID = Random.Range(0, items.Count);
		InvBaseItem newItemBase = items[randomID];

		// The list index is used as the item ID.
		InvGameItem newItem = new InvGameItem(randomID, newItemBase);
		// Quality is 0 to 11, because the integer upper bound is excluded.
		newItem.quality = (InvGameItem.Quality)Random.Range(0, maxQualityNumber);
		newItem.itemLevel = NGUITools.RandomRange(newItemBase.minItemLevel, newItemBase.maxItemLevel);

		// Equip the item
		equipment.Equip(newItem);
	}
}
