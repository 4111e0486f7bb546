using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The store catalogue: every StoreItem under Resources/Products and Resources/ProductBundles, by product key.
/// Prices and sales can be tuned remotely under the settings' "storePrices" → productKey → price, salePrice, onSale.
/// </summary>
public class StoreManager : MonoBehaviour {
	public static StoreManager instance;
	Dictionary<string, StoreItem> products = new Dictionary<string, StoreItem>();

	void Awake() {
		instance = this;
		foreach (string folder in new string[] { "Products", "ProductBundles" }) {
			foreach (UnityEngine.Object asset in Resources.LoadAll(folder, typeof(StoreItem))) {
				products[((StoreItem)asset).productKey] = (StoreItem)asset;
			}
		}
	}

	public List<StoreItem> GetStoreItems() {
		List<StoreItem> items = new List<StoreItem>(products.Values);
		items.ForEach(UpdateCloudPrices);
		return items;
	}

	public Dictionary<string, StoreItem> GetProductList() {
		return products;
	}

	public StoreItem GetProduct(string productKey) {
		StoreItem item;
		products.TryGetValue(productKey, out item);
		return item;
	}

	/// <summary>
	/// Takes a product key or any store's product id.
	/// </summary>
	public StoreItem GetProductAmbiguousKey(string key) {
		return GetProduct(key) ?? Find(i => i.googleProductId == key || i.amazonProductId == key || i.appleProductId == key);
	}

	public StoreItem GetInAppProduct(string productId) {
		return Find(i => i.appleProductId == productId);
	}

	public StoreItem GetAndroidInAppProduct(string productId) {
		return Find(i => (GamePlatform.app_platform == "Amazon" ? i.amazonProductId : i.googleProductId) == productId);
	}

	StoreItem Find(Predicate<StoreItem> match) {
		return new List<StoreItem>(products.Values).Find(i => i.myCategory == StoreItem.Category.IAP && match(i));
	}

	public void UpdateCloudPrices(StoreItem item) {
		FetchSettings settings = FetchSettings.GetInstance;
		if (settings == null) {
			return;
		}
		item.price = settings.GetSetting<int>(item.price, "storePrices", item.productKey, "price");
		item.salePrice = settings.GetSetting<int>(item.salePrice, "storePrices", item.productKey, "salePrice");
		item.isOnSale = settings.GetSetting<bool>(item.isOnSale, "storePrices", item.productKey, "onSale");
	}

	/// <summary>
	/// Spends the item's price in its currency, then hands the item to the inventory. An item sold for real money,
	/// or one the player cannot afford, is refused.
	/// </summary>
	public void purchaseItem(StoreItem item, InventoryManager.PurchaseType purchaseType) {
		int price = item.GetCurrentPrice();
		if (!item.usesInGameCurrency || InventoryManager.GetConsumableCount(item.currencyUsed) < price) {
			Debug.LogWarning("StoreManager.purchaseItem - cannot buy " + item.productKey + " with " + item.currencyUsed);
			return;
		}
		InventoryManager.instance.AddItemCount(item.currencyUsed, -price, InventoryManager.TransactionType.Spent);
		Yerdy.PurchasedItem(item.productKey, item.currencyUsed == InventoryManager.ComsumableType.Bucks ? "Rubies" : "Coins", price, item.isOnSale);
		InventoryManager.instance.PurchaseItem(item, purchaseType);
		MissionManager.Singleton.BroadcastMessage("OnItemBought", item, SendMessageOptions.DontRequireReceiver);
	}
}
