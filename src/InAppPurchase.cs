/*
 * Runs in-app purchases for a Unity game: it picks one store provider in Awake, builds product id
 * lists from Resources, and passes price, success and failure outcomes to per-call delegates and a
 * static listener. A purchase goes StartPurchase, then the PurchaseAfterStoreInit coroutine, then
 * provider.StartPurchase. The public PurchaseSuccessful and Notify methods receive the outcome.
 * PurchaseSuccessful first saves the product key, receipt and signed data to KeychainPrefs, so an
 * interrupted purchase can be retried from Start or StartPurchase. FinalizePurchase reports the
 * purchase, grants the inventory and deletes that saved record.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class InAppPurchase : MonoBehaviour
{
	public delegate void OnPricesUpdated();
	public delegate void OnPurchaseSuccessfull();
	public delegate void OnPurchaseCancel();
	
	/// <summary>
	/// Starts as an empty lambda, so NotifyPurchaseSuccess and PurchaseSuccessful can invoke it
	/// with no null check.
	/// </summary>
	public static System.Action OnPurchaseListener = () => {};
	
	/// <summary>
	/// Set only in Awake; nearly every method dereferences it, so the serialized field chosen there
	/// must be assigned in the inspector.
	/// </summary>
	private InAppPurchaseProvider provider;
	
	[SerializeField] private InAppPurchaseProvider iosProvider = null;
	[SerializeField] private InAppPurchaseProvider editorProvider = null;
	[SerializeField] private InAppPurchaseProvider googleProvider = null;
	[SerializeField] private InAppPurchaseProvider amazonProvider = null;
	
	public IAPPanel inAppPanel = null;
	
	/// <summary>
	/// Price strings keyed by StoreItem; GetPrice reads it and NotifyPriceUpdateFailed empties it.
	/// </summary>
	public Dictionary<StoreItem,string> productToPrice = new Dictionary<StoreItem, string>();
		
	public OnPricesUpdated pricesUpdatedDelegate = null;
	public OnPurchaseSuccessfull purchaseSuccessfullDelegate = null;
	public OnPurchaseCancel purchaseCanceledDelegate = null;
	
	public Dialog dialog = null;
	
	public static string directOrigin = null;
		
	public static InAppPurchase instance = null;
	/// <summary>
	/// Cache filled on the first call that yields ids; an empty result is not cached, so the
	/// Resources scan repeats on later calls.
	/// </summary>
	private string[] productIdsArray = null;

	private float timeWaited = 0f;
	
	/// <summary>
	/// KeychainPrefs keys for the saved purchase record; the presence of the product key alone
	/// signals an incomplete purchase.
	/// </summary>
	private string OUTSTANDING_PROD_KEY_PARAM = "OPK";
	private string OUTSTANDING_RECEIPT_PARAM = "ORK";
	private string OUTSTANDING_SIGNED_DATA_PARAM = "OSDK";
	
	// Use this for initialization
	void Awake()
	{
		instance = this;		

		// The exact string "Amazon" selects the Amazon provider; any other value, including null,
		// selects the Google provider.
		if ("Amazon" == GameConstants.app_platform)
		{
			provider = amazonProvider;
		}
		else
		{
			provider = googleProvider;
		}
	}

	void Start()
	{
		// Providers that do not init on awake are initialised later by OnIapPanelOpen.
		if(provider.InitOnAwake())
		{
			provider.Init();
		}

		//Check to see if a previous purchase attempt was left incomplete because of a crash/backgrounding
		if(KeychainPrefs.HasKey(OUTSTANDING_PROD_KEY_PARAM))
		{
			// YES runs RetryPurchase; NO keeps the record, so the prompt comes back on the next
			// launch.
			Dialog.Instance.ShowYesNo("Incomplete Purchase", "Something went wrong during your last purchase. Try completing it now?", "YES", "NO", RetryPurchase, null, false);
		}
	}

	/// <summary>
	/// This method retries the analytics and inventory finalization of the saved purchase attempt. This is meant to
	/// just restore/sync the inventory.
	/// </summary>
	private void RetryPurchase()
	{
		UnityEngine.Object[] ProdsObj = Resources.LoadAll("Products", typeof(StoreItem));
		foreach(UnityEngine.Object itm in ProdsObj)
		{
			StoreItem storeItem = (StoreItem)itm;
			// Matches the saved product key against every StoreItem loaded from the Products
			// folder.
			if(storeItem.productKey == KeychainPrefs.GetString(OUTSTANDING_PROD_KEY_PARAM))
			{
				//Call PurchaseSuccessful again, this will call FinalizePurchase, which mimics the RetrievalPurchases functionality here.
				PurchaseSuccessful(storeItem, KeychainPrefs.GetString(OUTSTANDING_RECEIPT_PARAM), KeychainPrefs.GetString(OUTSTANDING_SIGNED_DATA_PARAM));
				// Deleted after the retry even when the provider consumes first and finalization
				// is deferred, so the prompt stops appearing.
				KeychainPrefs.DeleteKey(OUTSTANDING_PROD_KEY_PARAM);
			}
		}
	}
	
	public void OnIapPanelOpen()
	{
		if(!provider.InitOnAwake())
		{
			provider.Init();
		}
	}
	
	/// <summary>
	/// Collects appleProductId from real-money items in Products, then ProductBundles. For example,
	/// three items where one uses in-game currency and one has an empty id give a one-element
	/// array.
	/// </summary>
	public string[] GetProductIdsArray()
	{
		if(productIdsArray != null && productIdsArray.Length > 0)
		{
			return productIdsArray;
		}
		
		List<string> idsList = new List<string>();
		
		UnityEngine.Object[] consumablesObj = Resources.LoadAll("Products", typeof(StoreItem));
		foreach(UnityEngine.Object item in consumablesObj)
		{
			StoreItem con = (StoreItem) item;
			if(!con.usesInGameCurrency && !String.IsNullOrEmpty(con.appleProductId))
			{
				idsList.Add(con.appleProductId);
			}
		}
		
		UnityEngine.Object[] productBundlesObj = Resources.LoadAll("ProductBundles", typeof(StoreItem));
		foreach(UnityEngine.Object item in productBundlesObj)
		{
			StoreItem con = (StoreItem) item;
			if(!con.usesInGameCurrency && !String.IsNullOrEmpty(con.appleProductId))
			{
				idsList.Add(con.appleProductId);
			}
		}
		
		productIdsArray = idsList.ToArray();
		return productIdsArray;
	}

	/// <summary>
	/// Same scan as GetProductIdsArray, but it collects amazonProductId values.
	/// </summary>
	public string[] GetAmazonProductIdsArray()
	{
		if(productIdsArray != null && productIdsArray.Length > 0)
		{
			return productIdsArray;
		}
		
		List<string> idsList = new List<string>();
		
		UnityEngine.Object[] consumablesObj = Resources.LoadAll("Products", typeof(StoreItem));
		foreach(UnityEngine.Object item in consumablesObj)
		{
			StoreItem con = (StoreItem) item;
			if(!con.usesInGameCurrency && !String.IsNullOrEmpty(con.amazonProductId))
			{
				idsList.Add(con.amazonProductId);
			}
		}
		
		UnityEngine.Object[] productBundlesObj = Resources.LoadAll("ProductBundles", typeof(StoreItem));
		foreach(UnityEngine.Object item in productBundlesObj)
		{
			StoreItem con = (StoreItem) item;
			if(!con.usesInGameCurrency && !String.IsNullOrEmpty(con.amazonProductId))
			{
				idsList.Add(con.amazonProductId);
			}
		}

		productIdsArray = idsList.ToArray();
		return productIdsArray;
	}
	
	/// <summary>
	/// Stores the callback before the request, so NotifyPriceUpdateDelegates can invoke it once
	/// prices arrive.
	/// </summary>
	private void RequestProductList(OnPricesUpdated del)
	{
		pricesUpdatedDelegate = del;
		provider.RequestProductList();
	}
		
	public void NotifyPriceUpdateFailed()
	{
		productToPrice.Clear();
	}
	
	public void NotifyPriceUpdateDelegates()
	{
		if(pricesUpdatedDelegate != null)
		{
			pricesUpdatedDelegate();
		}
	}

	public void NotifyPurchaseSuccess()
	{
		// Here the static listener fires before the delegate; PurchaseSuccessful uses the opposite
		// order.
		OnPurchaseListener();
		if(purchaseSuccessfullDelegate != null)
		{
			purchaseSuccessfullDelegate();
		}
	}
	
	/// <summary>
	/// With the default showDialog of false, only the cancel delegate runs.
	/// </summary>
	public void NotifyPurchaseFailed(string msg, bool showDialog = false)
	{
		if(showDialog)
		{
			provider.ShowErrorDialog("Purchase Failed", msg, "OK");
		}

		if(purchaseCanceledDelegate != null)
		{
			purchaseCanceledDelegate();
		}
	}
	
	public string GetPrice(StoreItem prod)
	{
		if(productToPrice.ContainsKey(prod))
		{
			return productToPrice[prod];
		}
		return string.Empty;
	}

	/// <summary>
	/// Linear scan matching either the Apple or the Google id; returns the first match in key
	/// order, or an empty string.
	/// </summary>
	public string GetPrice( string productId )
	{
		foreach (StoreItem item in productToPrice.Keys)
		{
			if(item.appleProductId == productId || item.googleProductId == productId)
			{
				return productToPrice[item];
			}
		}

		return string.Empty;
	}

	
	public virtual void StartPurchase(StoreItem product, OnPurchaseSuccessfull successDel, OnPurchaseCancel cancelDel, string origin = null)
	{
		// While a saved record exists, no new purchase can start, and cancelDel is not invoked.
		if(KeychainPrefs.HasKey(OUTSTANDING_PROD_KEY_PARAM))
		{
			Dialog.Instance.ShowYesNo("Incomplete Purchase", "Something went wrong during your last purchase. Try completing it now?", "YES", "NO", RetryPurchase, null, true);
			return;
		}
		
		Debug.Log ("InAppPurchase.StartPurchase - " + product.googleProductId);

		// Checked before the delegates are stored, so an offline attempt leaves the previous
		// purchase's delegates in place.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			provider.ShowErrorDialog("Not Connected", "You Need An Internet Connection In Order To Make Purchases", "Ok");
			if (cancelDel != null) 
			{
				cancelDel();
			}
			return;
		}

		// Overwritten on every purchase, so only the latest caller is notified.
		purchaseSuccessfullDelegate = successDel;
		purchaseCanceledDelegate = cancelDel;
		
		StartCoroutine(PurchaseAfterStoreInit(product));
		
	}

	IEnumerator PurchaseAfterStoreInit(StoreItem product)
	{
		timeWaited = 0.0f;
		float waitStart = Time.realtimeSinceStartup; // real time: the IAP panel pauses the game (timeScale 0)
		Dialog.Instance.ShowNoButtons ("Contacting Store", "Contacting Store...", true);
		// Polls once per frame until the provider finishes initialising or 9 real seconds pass.
		// For example, started at 100.0 s, the loop exits once realtime reaches 109.0 s.
		while((provider.IsIniting()) && (timeWaited < 9.0f))
		{
			yield return null;
			timeWaited = Time.realtimeSinceStartup - waitStart;
		}		
		Dialog.Instance.Dismiss();

		if (!provider.CanMakePurchase ()) 
		{
			Debug.Log("InAppPurchase.PurchaseAfterStoreInit - provider " + provider.name + "  can't make purchase");
			// Still initialising means the wait timed out; otherwise the store answered but
			// refused purchases.
			if(provider.IsIniting())
			{
				NotifyPurchaseFailed ("Unable to contact store at this time");				
			}
			else
			{
				NotifyPurchaseFailed ("Please Enable In App Purchasing On Your Device");
			}
		}
		else
		{
			Debug.Log("InAppPurchase.PurchaseAfterStoreInit start purchase on provider: " + provider.name);

			provider.StartPurchase(product);
		}
	}

	public void PurchaseSuccessful(StoreItem product, string receipt, string signedData = null)
	{
		Debug.Log("InAppPurchase.PurchaseSuccessful - " + product.googleProductId);
		// Saved before finalizing, so a crash before FinalizePurchase's deletes leaves a record
		// for RetryPurchase.
		KeychainPrefs.SetString(OUTSTANDING_PROD_KEY_PARAM, product.productKey);
		KeychainPrefs.SetString(OUTSTANDING_SIGNED_DATA_PARAM, signedData);
		KeychainPrefs.SetString(OUTSTANDING_RECEIPT_PARAM, receipt);
		KeychainPrefs.Save();

		// try to finalize the purchase
		if (!provider.DoConsumeBeforeAdding (product)) 
		{
			FinalizePurchase (product, receipt, signedData);
		}
		
		Debug.Log("Purchase successful, call success delegate/action");
		if (purchaseSuccessfullDelegate != null)
		{
			purchaseSuccessfullDelegate();
		}

		OnPurchaseListener();
	}

	/// <summary>
	/// Finalizes the purchase. This is where all the acutal inventory is updated for the user. This may get called multiple
	/// times while trying to get around crashes and/or failed purchases.
	/// </summary>
	/// <param name="product"></param>
	/// <param name="receipt"></param>
	/// <param name="signedData"></param>
	public void FinalizePurchase(StoreItem product, string receipt, string signedData = null)
	{
		Debug.Log("InAppPurchase.FinalizePurchase - " + product.googleProductId);
		// Logged on every call, so a retried purchase is logged again.
		StatsTracking.logEvent("IAP Purchase", "productName", product.productName);
		StatsTracking.CommitLogTransaction();
		
		// A reporting failure is only logged; the finally block grants the item anyway. The keys
		// are cleared afterwards, so if PurchaseItem throws they remain for a retry.
		try
		{
			Dictionary<string, int> currencies = GetCurrencyValuesFor(product);
			provider.ReportPurchase(currencies, product, receipt, signedData);
		}
		catch
		{
			UtilScript.LogError("ERROR SENDING PURCHASE DATA TO SERVER");
		}
		finally
		{
			InventoryManager.instance.PurchaseItem(product, InventoryManager.PurchaseType.RealCash);
		}
		
		KeychainPrefs.DeleteKey(OUTSTANDING_PROD_KEY_PARAM);
		KeychainPrefs.DeleteKey(OUTSTANDING_SIGNED_DATA_PARAM);
		KeychainPrefs.DeleteKey(OUTSTANDING_RECEIPT_PARAM);
	}
	
	/// <summary>
	/// Builds the currency totals sent with the report. For example, a consumable of Bucks 100 with
	/// a second amount of Coins 500 gives Rubies 100 and Coins 500. If both types are the same, the
	/// second amount overwrites the first; Abs turns negative counts positive; any other item type
	/// gives an empty dictionary.
	/// </summary>
	private Dictionary<string, int> GetCurrencyValuesFor(StoreItem storeItem)
	{
		Dictionary<string, int> currencies = new Dictionary<string, int>();
		if(storeItem is ConsumableItem)
		{
			ConsumableItem consumable = (ConsumableItem) storeItem;
			if(consumable.consumableType == InventoryManager.ComsumableType.Bucks)
			{
				currencies["Rubies"] = Mathf.Abs(consumable.numberOfConsumables);
			}
			else if(consumable.consumableType == InventoryManager.ComsumableType.Coins)
			{
				currencies["Coins"] = Mathf.Abs(consumable.numberOfConsumables);
			}

			if(consumable.numberOfConsumables2 > 0)
			{
				if(consumable.consumableType2 == InventoryManager.ComsumableType.Bucks)
				{
					currencies["Rubies"] = Mathf.Abs(consumable.numberOfConsumables2);
				}
				else if(consumable.consumableType2 == InventoryManager.ComsumableType.Coins)
				{
					currencies["Coins"] = Mathf.Abs(consumable.numberOfConsumables2);
				}
			}
		}
		else if(storeItem is ProductBundle)
		{
			ProductBundle productBundle = (ProductBundle) storeItem;
			currencies["Rubies"] = Mathf.Abs(productBundle.premiumCurrencyAmount);
			currencies["Coins"] = Mathf.Abs(productBundle.softCurrencyAmount);
		}
		
		return currencies;
	}
}
