// Counts purchases of the Target consumable.
public class ItemBoughtMission : Mission {
	public InventoryManager.ComsumableType Target;

	void OnItemBought(StoreItem item) {
		ConsumableItem consumable = item as ConsumableItem;
		if (consumable != null && consumable.consumableType == Target) {
			Count(1);
		}
	}
}
