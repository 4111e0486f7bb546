/// <summary>
/// Grants rubies (premium) and coins (soft) together; not consumed by the store, so bought once.
/// </summary>
public class ProductBundle : StoreItem {
	public int premiumCurrencyAmount;
	public int softCurrencyAmount;
}
