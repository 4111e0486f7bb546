/*
 * Connects the game's purchase flow to the Amazon in-app purchase SDK through static events on
 * AmazonIAPManager, which are hooked up in OnEnable and removed in OnDisable only when the app
 * platform is "Amazon". StartPurchase calls the SDK only once onSdkAvailableEvent has set
 * sdkOnline, and the outcome arrives later in purchaseSuccessfulEvent or purchaseFailedEvent,
 * which report to InAppPurchase.instance. Prices flow the other way: RequestProductList asks for
 * item data, and itemDataRequestFinishedEvent rebuilds the shared productToPrice map. The user id
 * and the sandbox flag captured from SDK callbacks are kept so that ReportPurchase can send them
 * with each receipt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InAppPurchaseAmazon : InAppPurchaseProvider {

    /// <summary>
    /// Holds the item from the latest StartPurchase. The "Already Entitled" failure callback
    /// carries only a reason string, so this is the only record of which item was being bought.
    /// </summary>
    private StoreItem currentProduct;
    /// <summary>
    /// Stays false until onSdkAvailableEvent fires, and StartPurchase refuses to call the SDK while
    /// it is false.
    /// </summary>
    protected bool sdkOnline = false;
    /// <summary>
    /// Stays null until onGetUserIdResponseEvent answers, so a purchase reported before then sends
    /// a null user.
    /// </summary>
    protected string amazonUser = null;
    protected bool isSandboxed = false;

    /// <summary>
    /// Holds the skus from the last successful purchase-updates response. The list is refilled from
    /// scratch on each response.
    /// </summary>
    protected List<string> restoredPurchases = new List<string>();

    /// <summary>
    /// Only logs here; the SDK callbacks are wired up in OnEnable.
    /// </summary>
    public override void Init()
    {
        if (GameConstants.app_platform == "Amazon")
        {
            Debug.Log("InAppPurchaseAmazon - Init");
        }
    }

    public override void StartPurchase(StoreItem product)
    {

        currentProduct = product;

        Debug.Log("amazon StartPurchase with amazon product id " + product.amazonProductId);

        // Nothing is queued. The failure is reported with the flag set to true, and a product-list
        // request is sent to contact the store again, so the player must retry.
        if (!sdkOnline)
        {
            Debug.Log("amazon StartPurchase - SDK not online :(");
            InAppPurchase.instance.NotifyPurchaseFailed("There was an error contacting the store, try again in a few seconds.", true);
            RequestProductList();
            return;
        }
        Debug.Log("Initiating amazon purchase with amazon product id " + product.amazonProductId);

        // The result comes back asynchronously through purchaseSuccessfulEvent or
        // purchaseFailedEvent.
        AmazonIAP.initiatePurchaseRequest(product.amazonProductId);
    }

    /// <summary>
    /// Returns false for every product; this flow has no consume step.
    /// </summary>
    public override bool DoConsumeBeforeAdding(StoreItem product)
    {
        return false;
    }

    public override void ReportPurchase(Dictionary<string, int> productValues, StoreItem product, string receipt, string signedData)
    {
        // The user and sandbox values are whatever the SDK callbacks have stored by this point.
        YerdyPurchaseAmazon yPurchase = new YerdyPurchaseAmazon(product.amazonProductId, InAppPurchase.instance.GetPrice(product), receipt, amazonUser, isSandboxed);
        Yerdy.PurchasedInApp(yPurchase, productValues);

    }

    public override void RequestProductList()
    {
        // The response arrives in itemDataRequestFinishedEvent or itemDataRequestFailedEvent.
        AmazonIAP.initiateItemDataRequest(InAppPurchase.instance.GetAmazonProductIdsArray());

    }

    void itemDataRequestFailedEvent()
    {
        InAppPurchase.instance.NotifyPriceUpdateFailed();
    }
    void itemDataRequestFinishedEvent(List<string> unavailableSkus, List<AmazonItem> availableItems)
    {
        // The map is cleared first so that it holds only this response. Skus listed as unavailable
        // are left out, and each price string from the SDK is stored unchanged, keyed by the
        // StoreItem that ForAmazonSku finds.
        InAppPurchase.instance.productToPrice.Clear();
        foreach (AmazonItem item in availableItems)
        {
            string formattedPrice = item.price;
            InAppPurchase.instance.productToPrice.Add(ForAmazonSku(item.sku), formattedPrice);
        }
        // Listeners are notified only after the map has been rebuilt, so they read the new prices.
        InAppPurchase.instance.NotifyPriceUpdateDelegates();

    }

    /// <summary>
    /// The reason is matched as a substring. An "Already Entitled" failure grants currentProduct as
    /// a restored purchase and reports success; any other reason is reported as a failure with the
    /// flag set to false.
    /// </summary>
    void purchaseFailedEvent(string reason)
    {
        //this actually *should* be considered "success" if purchase was already made
        if (reason.Contains("Already Entitled"))
        {
            InventoryManager.instance.PurchaseItem(currentProduct, InventoryManager.PurchaseType.RestoredPurchase);
            InAppPurchase.instance.NotifyPurchaseSuccess();
        }
        else
        {
            InAppPurchase.instance.NotifyPurchaseFailed(reason, false);

        }
    }
    void purchaseSuccessfulEvent(AmazonReceipt receipt)
    {
        // The receipt token is passed as the receipt, and no signed data is passed.
        InAppPurchase.instance.PurchaseSuccessful(ForAmazonSku(receipt.sku), receipt.token, null);
    }


    /// <summary>
    /// Records test mode as the sandbox flag, then requests the user id, which is answered in
    /// onGetUserIdResponseEvent.
    /// </summary>
    void onSdkAvailableEvent(bool isTestMode)
    {
        sdkOnline = true;
        Debug.Log("onSdkAvailableEvent. isTestMode: " + isTestMode);
        isSandboxed = isTestMode;
        AmazonIAP.initiateGetUserIdRequest();
    }

    void onGetUserIdResponseEvent(string userId)
    {
        amazonUser = userId;
    }


    void purchaseUpdatesRequestSuccessfulEvent(List<string> revokedSkuList, List<AmazonReceipt> purchaseReceiptList)
    {
        // Cleared so that only the latest receipts remain; the revoked sku list is not read.
        restoredPurchases.Clear();
        foreach (AmazonReceipt receipt in purchaseReceiptList)
        {
            Debug.Log("purchaseUpdatesRequestSuccessfulEvent:" + receipt.sku);
            restoredPurchases.Add(receipt.sku);
        }
    }

    void purchaseUpdatesRequestFailedEvent()
    {
    }


    /// <summary>
    /// Returns the live list rather than a copy, so its contents change when the next response
    /// arrives.
    /// </summary>
    public List<string> GetRestoredPurchaseList()
    {
        return restoredPurchases;
    }

    /// <summary>
    /// Searches the store items one by one and returns the first whose amazonProductId equals the
    /// sku. If none matches, it logs an error and returns null.
    /// </summary>
    StoreItem ForAmazonSku(string sku)
    {
        foreach (StoreItem i in StoreManager.instance.GetStoreItems())
        {
            if (i.amazonProductId == sku)
            {
                return i;
            }
        }
        Debug.LogError("OH NO, AMAZON SKU " + sku + " DOESN'T HAVE MATCHING STORE ITEM!");
        return null;
    }


    /// <summary>
    /// Subscribing here ties the handlers to the component's enabled state, so a disabled component
    /// receives no SDK callbacks.
    /// </summary>
    void OnEnable()
    {
        if (GameConstants.app_platform == "Amazon")
        {
            AmazonIAPManager.itemDataRequestFailedEvent += itemDataRequestFailedEvent;
            AmazonIAPManager.itemDataRequestFinishedEvent += itemDataRequestFinishedEvent;

            AmazonIAPManager.purchaseFailedEvent += purchaseFailedEvent;
            AmazonIAPManager.purchaseSuccessfulEvent += purchaseSuccessfulEvent;

            //sanity check if sdk is ready
            AmazonIAPManager.onSdkAvailableEvent += onSdkAvailableEvent;
            AmazonIAPManager.onGetUserIdResponseEvent += onGetUserIdResponseEvent;
            AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent += purchaseUpdatesRequestSuccessfulEvent;
            AmazonIAPManager.purchaseUpdatesRequestFailedEvent += purchaseUpdatesRequestFailedEvent;
        }
    }

    /// <summary>
    /// Each subscription in OnEnable has a matching removal here, so repeated enable and disable
    /// cycles do not stack duplicate handlers.
    /// </summary>
    void OnDisable()
    {
        if (GameConstants.app_platform == "Amazon")
        {
            AmazonIAPManager.itemDataRequestFailedEvent -= itemDataRequestFailedEvent;
            AmazonIAPManager.itemDataRequestFinishedEvent -= itemDataRequestFinishedEvent;

            AmazonIAPManager.purchaseFailedEvent -= purchaseFailedEvent;
            AmazonIAPManager.purchaseSuccessfulEvent -= purchaseSuccessfulEvent;

            //sanity check if sdk is ready
            AmazonIAPManager.onSdkAvailableEvent -= onSdkAvailableEvent;
            AmazonIAPManager.onGetUserIdResponseEvent -= onGetUserIdResponseEvent;
            AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent -= purchaseUpdatesRequestSuccessfulEvent;
            AmazonIAPManager.purchaseUpdatesRequestFailedEvent -= purchaseUpdatesRequestFailedEvent;
        }
    }
}
