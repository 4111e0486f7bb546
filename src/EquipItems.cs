using UnityEngine;

/// <summary>
/// Example script showing how to programmatically assign an item.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	void Start ()
	{
		// A null or empty list equips nothing, but the component is still removed below.
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment inv = GetComponent<InvEquipment>();

			if (inv == null)
			{
				inv = gameObject.AddComponent<InvEquipment>();
			}

			const int maxQualityNumber = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int newID = itemIDs[i];
				InvBaseItem bi = InvDatabase.FindByID(newID);

				if (bi != null)
				{
					InvGameItem newItem = new InvGameItem(newID, bi);

					// Integer Random.Range excludes the upper bound, so quality is 0 to 11.
					newItem.quality = (InvGameItem.Quality)Random.Range(0, maxQualityNumber);
					// Random item level, just for testing. Does not affect the stats at all.
					newItem.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);

					inv.Equip(newItem);
				}
				else
				{
					Debug.LogWarning("Can't resolve the item ID of " + newID);
				}
			}
		}
		// Removes only this script once equipping is done. The equipment component stays.
		Destroy(this);
	}
}
