/// <summary>
/// Grants numberOfConsumables of consumableType, and numberOfConsumables2 of consumableType2 when above zero.
/// </summary>
public class ConsumableItem : StoreItem {
	public InventoryManager.ComsumableType consumableType;
	public int numberOfConsumables;
	public InventoryManager.ComsumableType consumableType2;
	public int numberOfConsumables2;
}
