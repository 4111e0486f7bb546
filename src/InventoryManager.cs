using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Counts every consumable and currency in KeychainPrefs, and tells the listeners of a type when its count changes.
/// </summary>
public class InventoryManager : MonoBehaviour {
	public enum ComsumableType { None, Coins, Bucks, Mallets, Darts, Plunger, Rock, Nukes, BossNuke, RepairKits, ElecFence }
	public enum CurrencyType { Coins = (int)ComsumableType.Coins }
	public enum TransactionType { Earned, Spent, IAP }
	public enum PurchaseType { RealCash, InGameCurrency, RestoredPurchase }

	public static InventoryManager instance;
	const string COUNT_PREFIX = "Inv_";
	const string DOUBLE_COINS_KEY = "InvDoubleCoins";
	const string NO_ADS_KEY = "InvNoAds";
	Dictionary<ComsumableType, List<InventoryListener>> listeners = new Dictionary<ComsumableType, List<InventoryListener>>();

	void Awake() {
		instance = this;
	}

	public static int GetConsumableCount(ComsumableType type) {
		return KeychainPrefs.GetInt(COUNT_PREFIX + type, 0);
	}

	public int GetItemCount(ComsumableType type) {
		return GetConsumableCount(type);
	}

	/// <summary>
	/// Returns the new count, e.g. 3 and -1 give 2. Saved at once, or at the end of a KeychainPrefs batch.
	/// </summary>
	public int AddItemCount(ComsumableType type, int delta, TransactionType tx) {
		int count = GetConsumableCount(type) + delta;
		KeychainPrefs.SetInt(COUNT_PREFIX + type, count);
		KeychainPrefs.Save();
		if (listeners.ContainsKey(type)) {
			foreach (InventoryListener listener in listeners[type].ToArray()) {
				if (listener != null) {
					listener.UpdateInventory(count);
				}
			}
		}
		return count;
	}

	/// <summary>
	/// Grants what the item holds (a restore grants no counts, only what is owned), marks double coins and
	/// the Egypt world when bought, and any purchase with money removes ads.
	/// </summary>
	public void PurchaseItem(StoreItem item, PurchaseType type) {
		if (item == null) {
			return;
		}
		TransactionType tx = type == PurchaseType.RealCash ? TransactionType.IAP : TransactionType.Earned;
		ConsumableItem consumable = item as ConsumableItem;
		ProductBundle bundle = item as ProductBundle;
		if (type != PurchaseType.RestoredPurchase && consumable != null) {
			AddItemCount(consumable.consumableType, consumable.numberOfConsumables, tx);
			if (consumable.numberOfConsumables2 > 0) {
				AddItemCount(consumable.consumableType2, consumable.numberOfConsumables2, tx);
			}
		}
		if (type != PurchaseType.RestoredPurchase && bundle != null) {
			AddItemCount(ComsumableType.Bucks, bundle.premiumCurrencyAmount, tx);
			AddItemCount(ComsumableType.Coins, bundle.softCurrencyAmount, tx);
		}
		if (item.subCategory == "DoubleCoins") {
			KeychainPrefs.SetInt(DOUBLE_COINS_KEY, 1);
		}
		if (item.subCategory == "StarterEgypt") {
			KeychainPrefs.SetInt(WorldSelectPanel.EGYPT_BOUGHT_PARAM, 1);
		}
		if (type != PurchaseType.InGameCurrency) {
			KeychainPrefs.SetInt(NO_ADS_KEY, 1);
		}
		KeychainPrefs.Save();
	}

	public bool IsDoubleEarnedCoinsBought() {
		return KeychainPrefs.GetInt(DOUBLE_COINS_KEY, 0) == 1;
	}

	public bool IsNoAdsPurchased() {
		return KeychainPrefs.GetInt(NO_ADS_KEY, 0) == 1;
	}

	public void RegisterInventoryListener(ComsumableType type, InventoryListener listener) {
		if (!listeners.ContainsKey(type)) {
			listeners[type] = new List<InventoryListener>();
		}
		if (!listeners[type].Contains(listener)) {
			listeners[type].Add(listener);
		}
	}

	public void UnregisterInventoryListener(ComsumableType type, InventoryListener listener) {
		if (listeners.ContainsKey(type)) {
			listeners[type].Remove(listener);
		}
	}
}
