using System;
using UnityEngine;

/// <summary>
/// A product of the store catalogue (an asset under Resources/Products or ProductBundles, its name the product key).
/// Bought with real money (category IAP, price in US cents as a reference) or with currencyUsed. Sorted by price.
/// </summary>
public class StoreItem : ScriptableObject, IComparable {
	public enum Category { InGame, IAP }

	public string productName;
	public string productDesc;
	public string appleProductId;
	public string googleProductId;
	public string amazonProductId;
	public Category myCategory;
	public string subCategory;
	public InventoryManager.ComsumableType currencyUsed;
	public int price;
	public int salePrice;
	public bool isOnSale;

	public string productKey {
		get { return name; }
	}

	public bool usesInGameCurrency {
		get { return myCategory != Category.IAP; }
	}

	public int GetCurrentPrice() {
		return isOnSale ? salePrice : price;
	}

	public string GetDescription() {
		return productDesc;
	}

	public int CompareTo(object other) {
		StoreItem item = (StoreItem)other;
		int byPrice = GetCurrentPrice().CompareTo(item.GetCurrentPrice());
		return byPrice != 0 ? byPrice : string.CompareOrdinal(productKey, item.productKey);
	}
}
