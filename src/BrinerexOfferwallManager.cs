/*
 * Keeps one instance alive across scenes. CanShowOffers and ShowOffers both pick the first child
 * handler whose keys are configured. Handlers report their payout through HandlerReceivedCurrency,
 * which adds it to the coin inventory and writes it to disk at once.
 */
using UnityEngine;

/// <summary>
/// Persistent front for the offerwall handlers (AbstractOfferwallHandler components on this object
/// or its children); credits what they report as coins.
/// </summary>
public class BrinerexOfferwallManager : MonoBehaviour
{
	public static BrinerexOfferwallManager instance;

	void Awake()
	{
		// A second copy, such as one in a scene loaded again, destroys itself, so instance always
		// stays the first one.
		if (instance != null) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	AbstractOfferwallHandler FirstConfigured()
	{
		// The search runs in GetComponentsInChildren order, which starts with this object, so the
		// earliest configured handler wins. It runs again on every call.
		foreach (AbstractOfferwallHandler handler in GetComponentsInChildren<AbstractOfferwallHandler>()) {
			if (handler.ApiKeysConfigured) return handler;
		}
		return null;
	}

	public bool CanShowOffers()
	{
		return Application.internetReachability != NetworkReachability.NotReachable && FirstConfigured() != null;
	}

	public void ShowOffers()
	{
		AbstractOfferwallHandler handler = FirstConfigured();
		if (handler == null) {
			Debug.Log("BrinerexOfferwallManager - no offerwall configured");
			return;
		}
		Debug.Log("BrinerexOfferwallManager - showing offers from " + handler.GetType().Name);
		handler.ShowOffers();
	}

	public void HandlerReceivedCurrency(AbstractOfferwallHandler handler, int amount)
	{
		Debug.Log("BrinerexOfferwallManager - " + handler.GetType().Name + " gave " + amount + " coins");
		// A zero or negative payout is logged but credits nothing.
		if (amount <= 0) return;
		InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Coins, amount, InventoryManager.TransactionType.Earned);
		// Writes even in batch mode, so an offerwall credit reaches disk without waiting for the
		// run to end.
		KeychainPrefs.SaveEvenIfInBatch();
	}
}
