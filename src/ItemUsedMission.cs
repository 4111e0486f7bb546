/// <summary>
/// A mission that counts OnItemUsed messages whose Type matches Target, adding each message's
/// Amount.
/// </summary>
public class ItemUsedMission : Mission {
	public struct ItemUsed {
		public int Amount;
		public GrenadeManager.GrenadeType Type;
	}

	public GrenadeManager.GrenadeType Target;

	void OnItemUsed(ItemUsed item) {
		if (item.Type == Target) {
			Count(item.Amount);
		}
	}
}
