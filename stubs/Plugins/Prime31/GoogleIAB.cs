// Stand-in for Prime31's Google Play billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo).
// Billing answers unpaid: a purchase fails with a reason unless a test sets GoogleIAB.testPays.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string productId;
	public string originalJson;
	public string signature;
}

public class GoogleSkuInfo
{
	public string productId;
	public string price;
}

public static class GoogleIABManager
{
	public static Action billingSupportedEvent;
	public static Action<string> billingNotSupportedEvent;
	public static Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static Action<GooglePurchase> purchaseSucceededEvent;
	public static Action<string> purchaseFailedEvent;
	public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static Action<string> queryInventoryFailedEvent;
	public static Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static Action<string> consumePurchaseFailedEvent;

	static GoogleIABManager()
	{
		Host.Relaunched += () =>
		{
			billingSupportedEvent = null;
			billingNotSupportedEvent = purchaseFailedEvent = queryInventoryFailedEvent = consumePurchaseFailedEvent = null;
			purchaseCompleteAwaitingVerificationEvent = null;
			purchaseSucceededEvent = consumePurchaseSucceededEvent = null;
			queryInventorySucceededEvent = null;
		};
	}
}

public static class GoogleIAB
{
	// Test hooks, set by tests only: testPays makes purchases pay; testSkus are the products the store lists;
	// owned are the account's purchases not yet consumed (kept through a restart of the app, as the store keeps them).
	public static bool testPays;
	public static List<GoogleSkuInfo> testSkus = new List<GoogleSkuInfo>();
	public static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

	public static bool consumingSomething;
	static bool bound;
	static bool autoVerify;
	static int orders;

	public static void init(string publicKey)
	{
		bound = !string.IsNullOrEmpty(publicKey);
		if (bound) Host.Later(() => GoogleIABManager.billingSupportedEvent?.Invoke());
		else Host.Later(() => GoogleIABManager.billingNotSupportedEvent?.Invoke("No public key"));
	}

	public static void setAutoVerifySignatures(bool shouldVerify)
	{
		autoVerify = shouldVerify;
	}

	public static void unbindService()
	{
		bound = false;
	}

	public static void queryInventory(string[] skus)
	{
		if (!bound)
		{
			Host.Later(() => GoogleIABManager.queryInventoryFailedEvent?.Invoke("Billing service not bound"));
			return;
		}
		List<GooglePurchase> mine = owned.FindAll(p => Array.IndexOf(skus, p.productId) >= 0);
		List<GoogleSkuInfo> listed = testSkus.FindAll(s => Array.IndexOf(skus, s.productId) >= 0);
		Host.Later(() => GoogleIABManager.queryInventorySucceededEvent?.Invoke(mine, listed));
	}

	public static void purchaseProduct(string sku)
	{
		string reason = null;
		if (!bound) reason = "Billing service not bound";
		else if (!testPays) reason = "Payment declined: no payment method on this account";
		else if (owned.Exists(p => p.productId == sku)) reason = "Item already owned: " + sku;
		if (reason != null)
		{
			Host.Later(() => GoogleIABManager.purchaseFailedEvent?.Invoke(reason));
			return;
		}
		orders++;
		GooglePurchase bought = new GooglePurchase { productId = sku, signature = "signature." + orders };
		bought.originalJson = "{\"orderId\":\"order." + orders + "\",\"productId\":\"" + sku + "\"}";
		owned.Add(bought);
		bool verify = autoVerify;
		Host.Later(() =>
		{
			if (verify) GoogleIABManager.purchaseCompleteAwaitingVerificationEvent?.Invoke(bought.originalJson, bought.signature);
			GoogleIABManager.purchaseSucceededEvent?.Invoke(bought);
		});
	}

	public static void testPurchaseProduct()
	{
		// Google Play answers its reserved android.test.purchased product with a successful
		// purchase and no payment. Here that product goes through purchaseProduct like any other
		// sku, so it fails unless testPays is set, and it then fails as already owned until it is
		// consumed.
		purchaseProduct("android.test.purchased");
	}

	public static void consumeProduct(string sku)
	{
		// The consumption takes effect when the store answers, a frame later.
		Host.Later(() =>
		{
			GooglePurchase p = owned.Find(o => o.productId == sku);
			if (p != null && owned.Remove(p)) GoogleIABManager.consumePurchaseSucceededEvent?.Invoke(p);
			else GoogleIABManager.consumePurchaseFailedEvent?.Invoke("Item not owned: " + sku);
		});
	}

	public static void consumeProducts(string[] skus)
	{
		foreach (string sku in skus) consumeProduct(sku);
	}
}
