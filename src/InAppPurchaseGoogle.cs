/*
 * Drives purchases through the GoogleIAB plugin calls and the GoogleIABManager events, subscribed
 * only on the "Google" platform. Init calls InitGoogle, and billingSupportedEvent then queries the
 * inventory. googleQueryInventorySuccess consumes owned consumables, fills productToPrice and
 * marks the provider ready. A purchase goes from StartPurchase to googlePurchaseSuccessful and
 * then to InAppPurchase. Consumables are consumed through DoConsumeBeforeAdding and granted in
 * googleConsumeSuccessful. The flags googleIniting, googleInited, productsLoaded and
 * asyncCallInProgress are shared: each is set before an async call and cleared by the callbacks,
 * and they decide whether a purchase or a new init may start.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class InAppPurchaseGoogle : InAppPurchaseProvider
{
	
	bool googleIniting = false;
	bool googleInited = false;
	/// <summary>
	/// Set before the init, purchase and consume calls, and cleared by every response handler.
	/// While it is set, StartPurchase refuses and InitGoogle does nothing.
	/// </summary>
	bool asyncCallInProgress = false;
	protected bool productsLoaded;
	protected bool sdkOnline = false;
    protected bool isSandboxed = false;
    /// <summary>
    /// Keeps a second inventory query from starting while one is pending; it is cleared on either
    /// success or failure.
    /// </summary>
    bool queryingInventory = false;
	
    /// <summary>
    /// Overrides the base value of true, so this provider starts only through Init.
    /// </summary>
    public override bool InitOnAwake()
    {
        return false;
    }

    public override void Init()
    {
        if (GameConstants.app_platform == "Google")
        {
            InitGoogle();
        }
    }


    /// <summary>
    /// Stays true from InitGoogle until the inventory query succeeds or fails, or billing is
    /// reported unsupported.
    /// </summary>
    public override bool IsIniting()
    {
        return googleIniting;
    }
	
	public override void StartPurchase(StoreItem product)
	{

        // The checks run in order. If products are not loaded, the purchase fails with the flag
        // set to true and InitGoogle is called, which is ignored if an init is already running.
        if (!productsLoaded)
        {
            InAppPurchase.instance.NotifyPurchaseFailed("Contacting store to refresh product list, try again in a few seconds.", true);
            InitGoogle();
            return;
        }
        if (asyncCallInProgress)
        {
            InAppPurchase.instance.NotifyPurchaseFailed("Waiting for store refresh to finish, try again in a few seconds.", true);
            return;
        }


        // In sandbox mode a test purchase is made instead, and asyncCallInProgress is left unset.
        if (isSandboxed)
		{
			GoogleIAB.testPurchaseProduct();
			return;

		}
        else
        {
            Debug.Log("InAppPurchaseGoogle StartPurchase - purchaseProduct " + product.googleProductId);
            // Set before the call so that a second purchase is refused until purchaseFailedEvent
            // or googlePurchaseSuccessful clears it.
            asyncCallInProgress = true;
            GoogleIAB.purchaseProduct(product.googleProductId);

        }
	}
	
	/// <summary>
	/// For consumables this starts a consume and returns true; the item is then granted later in
	/// googleConsumeSuccessful through FinalizePurchase. Other items return false.
	/// </summary>
	public override bool DoConsumeBeforeAdding(StoreItem product)
	{
        if (product is ConsumableItem)
        {
            asyncCallInProgress = true;
            Debug.Log("InAppPurchaseGoogle call consumeProduct:" + product.googleProductId);

            GoogleIAB.consumeProduct(product.googleProductId);
            return true;
        }

        return false;
	}
	
	public override void ReportPurchase(System.Collections.Generic.Dictionary<string, int> productValues, StoreItem product, string receipt, string signedData)
	{
		YerdyPurchaseGoogle yPurchase = new YerdyPurchaseGoogle(product.googleProductId, InAppPurchase.instance.GetPrice(product), receipt, signedData, isSandboxed);
	   	Yerdy.PurchasedInApp(yPurchase,productValues);
	}

    #region interface implementation
    public override bool CanMakePurchase()
    {
       // Both flags become true together in googleQueryInventorySuccess.
       return (googleInited && productsLoaded);
    }
	
	/// <summary>
	/// Only clears the async flag; the grant comes from purchaseSucceededEvent.
	/// </summary>
	void googleVerifiedEvent(string signedData, string signature)
	{
		asyncCallInProgress = false;
		Debug.Log("InAppPurchaseGoogle google verified:" + signedData);

	}
		
		
	/// <summary>
	/// Linear search by googleProductId that returns the first match, or logs and returns null.
	/// </summary>
	StoreItem ForGoogleId(string googleId)
	{
		foreach (StoreItem i in StoreManager.instance.GetStoreItems())
		{
			if (i.googleProductId == googleId)
			{
				return i;
			}
		}
        Debug.LogError("InAppPurchaseGoogle OH NO, GOOGLE ID " + googleId + " DOESN'T HAVE MATCHING STORE ITEM!");
		return null;
	}
	
	void googlePurchaseSuccessful(GooglePurchase googlePurchase)
	{
		asyncCallInProgress = false;
		
		Debug.Log("InAppPurchaseGoogle google successful:" + googlePurchase.productId);
        // The signature is passed as the receipt and the original JSON as the signed data.
        InAppPurchase.instance.PurchaseSuccessful(ForGoogleId(googlePurchase.productId), googlePurchase.signature, googlePurchase.originalJson);
		
	}
	
	void googleConsumeSuccessful(GooglePurchase googlePurchase)
	{
		asyncCallInProgress = false;
		Debug.Log("InAppPurchaseGoogle google consume successful:" + googlePurchase.productId);
		// Cleared in both the consume success and the consume failure handlers.
		GoogleIAB.consumingSomething = false;
		
		// GetAndroidInAppProduct only confirms that the item exists; the item passed on is looked
		// up again by ForGoogleId.
		StoreItem item = StoreManager.instance.GetAndroidInAppProduct(googlePurchase.productId);
		if (item != null)
		{
            InAppPurchase.instance.FinalizePurchase(ForGoogleId(googlePurchase.productId), googlePurchase.originalJson, googlePurchase.signature);
		}
		else
		{
			Debug.LogError("InAppPurchaseGoogle COULD NOT FIND ITEM - " + googlePurchase.productId);
		}
		
		
	}
	
	/// <summary>
	/// Only resets flags: nothing is granted and no failure is reported.
	/// </summary>
	void googleConsumeFailed(string reason)
	{
		asyncCallInProgress = false;
		Debug.Log("InAppPurchaseGoogle google consume failed: " + reason);
		GoogleIAB.consumingSomething = false;
	}
	
	
	
	/// <summary>
	/// Sets sdkOnline, then collects ids of length 2 or more, skipping null ids, so an id of "a" is
	/// skipped and "ab" is kept.
	/// </summary>
	void billingSupportedEvent()
	{
		Debug.Log("InAppPurchaseGoogle google billing supported, starting inventory query");
		sdkOnline = true;
		//query inventory

		
		
		
		
		
		Dictionary<string,StoreItem> someDict = StoreManager.instance.GetProductList();
		
		List<string> storeItemIdentifiers = new List<string>();
		
		
		foreach (StoreItem item in someDict.Values)
		{
			if (item.googleProductId != null && item.googleProductId.Length > 1)
			{
				storeItemIdentifiers.Add(item.googleProductId);	
			}
		}

        // If a query is already pending, this list is dropped rather than queued.
        if (!queryingInventory)
        {
            queryingInventory = true;
            GoogleIAB.queryInventory(storeItemIdentifiers.ToArray());
        }
		
		
	}
	
	/// <summary>
	/// Clears every flag that InitGoogle checks, so a later call can retry the init.
	/// </summary>
	void billingNotSupportedEvent(string reason)
	{
		asyncCallInProgress = false;		
        googleInited = false;
        googleIniting = false;
        Debug.LogError("InAppPurchaseGoogle GOOGLE BILLING NOT SUPPORTED - " + reason);
		sdkOnline = false;

	}
	
	/// <summary>
	/// Sends a single bulk consume for all the skus, then waits 0.2 seconds, and nothing runs after
	/// the wait. asyncCallInProgress stays set until a consume callback arrives.
	/// </summary>
	IEnumerator ConsumeItems(List<StoreItem> items)
	{
		List<string> skus = new List<string>();
		
		foreach (StoreItem item in items)
		{
			skus.Add(item.googleProductId);
		}
		
		
		asyncCallInProgress = true;
		Debug.Log("InAppPurchaseGoogle ConsumeItems bulk consume " + String.Join(",",skus.ToArray()));
		GoogleIAB.consumeProducts(skus.ToArray());

		yield return new WaitForSeconds(0.2f);
		
	}
	
	/// <summary>
	/// Clears the init flags so that InitGoogle can start again; productsLoaded keeps its value.
	/// </summary>
	void googleQueryInventoryFailed(string reason)
	{
        queryingInventory = false;
		asyncCallInProgress = false;
		
		googleInited = false;
        googleIniting = false;
		Debug.Log("InAppPurchaseGoogle google query inventory failed: " + reason);
		asyncCallInProgress = false;
		
	}
	
	void googleQueryInventorySuccess(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
        queryingInventory = false;
		asyncCallInProgress = false;
		Debug.Log("InAppPurchaseGoogle google inventory query success");

		List<StoreItem> itemsToConsume = new List<StoreItem>();
		
		// Owned consumables found by the query are consumed together in the ConsumeItems
		// coroutine.
		if (purchases.Count > 0)
		{
			foreach (GooglePurchase purchase in purchases)
			{
				StoreItem item = StoreManager.instance.GetAndroidInAppProduct(purchase.productId);
				if (item != null && item is ConsumableItem)
				{
					itemsToConsume.Add(item);
				}
			}
		
			if (itemsToConsume.Count > 0)
			{
				
				StartCoroutine(ConsumeItems(itemsToConsume));
			}
			
		}
		
		if (skus.Count > 0)
		{
			foreach (GoogleSkuInfo skuInfo in skus)
			{
				StoreItem item = ForGoogleId(skuInfo.productId);

                // Unlike the Amazon path, the map is not cleared, and only missing keys are added,
                // so the first stored price for an item is kept.
                if(!InAppPurchase.instance.productToPrice.ContainsKey(item)) {
				    InAppPurchase.instance.productToPrice.Add(item, skuInfo.price);
                }
			}
		}
		
		// These are set last, after the consume has started and the prices are stored, which
		// allows purchases through CanMakePurchase and StartPurchase.
		googleInited = true;
		googleIniting = false;
		productsLoaded = true;
		
		
	}
	
	void purchaseFailedEvent(string reason)
	{
		asyncCallInProgress = false;
		Debug.Log("InAppPurchaseGoogle purchaseFailedEvent: " + reason);
		// The match is a case-sensitive substring test: a reason containing "cancel" is reported
		// with the flag set to false, and anything else with true.
		if (reason.Contains("cancel"))
		{
			InAppPurchase.instance.NotifyPurchaseFailed(reason, false);
		}
		else
		{
			InAppPurchase.instance.NotifyPurchaseFailed(reason, true);
		}
		
	}
	#endregion

    /// <summary>
    /// Subscribes only on the Google platform, and OnDisable removes the same handlers one for one.
    /// </summary>
    void OnEnable()
    {
        if (GameConstants.app_platform == "Google")
        {
            GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += googleVerifiedEvent;
            GoogleIABManager.purchaseSucceededEvent += googlePurchaseSuccessful;
            GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
            GoogleIABManager.queryInventorySucceededEvent += googleQueryInventorySuccess;
            GoogleIABManager.queryInventoryFailedEvent += googleQueryInventoryFailed;
            GoogleIABManager.consumePurchaseSucceededEvent += googleConsumeSuccessful;
            GoogleIABManager.consumePurchaseFailedEvent += googleConsumeFailed;
        }
    }
    void OnDisable()
    {
        if (GameConstants.app_platform == "Google")
        {
            GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= googleVerifiedEvent;
            GoogleIABManager.purchaseSucceededEvent -= googlePurchaseSuccessful;
            GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
            GoogleIABManager.queryInventorySucceededEvent -= googleQueryInventorySuccess;
            GoogleIABManager.queryInventoryFailedEvent -= googleQueryInventoryFailed;
            GoogleIABManager.consumePurchaseSucceededEvent -= googleConsumeSuccessful;
            GoogleIABManager.consumePurchaseFailedEvent -= googleConsumeFailed;
        }
    }

    #region Init

    /// <summary>
    /// Starts only when no init is running, none has finished and no async call is pending. The
    /// result arrives in billingSupportedEvent or billingNotSupportedEvent.
    /// </summary>
    void InitGoogle()
    {
        if ((!googleIniting && !googleInited) && !asyncCallInProgress)
        {
            Debug.Log("InAppPurchaseGoogle InitGoogle - do it!");
            googleIniting = true;
            asyncCallInProgress = true;
            GoogleIAB.init(GameConstants.googlePublicKey);
            GoogleIAB.setAutoVerifySignatures(true);
        }
        else
        {
            Debug.Log("InAppPurchaseGoogle InitGoogle - already initing?!");
        }
    }
	/// <summary>
	/// The billing service is unbound both when the app quits and when the component is destroyed.
	/// </summary>
	void OnApplicationQuit()
	{
        if (GameConstants.app_platform == "Google")
        {
            GoogleIAB.unbindService();
        }
	}
	
	void OnDestroy()
	{
        if (GameConstants.app_platform == "Google")
        {
		    GoogleIAB.unbindService();
        }
	}
    #endregion


}
