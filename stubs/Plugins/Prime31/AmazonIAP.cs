// Stand-in for Prime31's Amazon in-app purchasing plugin (AmazonIAP, AmazonIAPManager, AmazonItem, AmazonReceipt).
// Billing answers unpaid: a purchase fails with a reason unless a test sets AmazonIAP.testPays.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AmazonItem
{
	public string sku;
	public string price;
}

public class AmazonReceipt
{
	public string sku;
	public string token;
}

public static class AmazonIAPManager
{
	static Action<bool> sdkAvailable;

	// The SDK announces itself (not in test mode) to each listener a frame after it subscribes.
	public static event Action<bool> onSdkAvailableEvent
	{
		add
		{
			sdkAvailable += value;
			Host.Later(() =>
			{
				if (sdkAvailable != null && Array.IndexOf(sdkAvailable.GetInvocationList(), value) >= 0) value(false);
			});
		}
		remove { sdkAvailable -= value; }
	}
	public static Action<string> onGetUserIdResponseEvent;
	public static Action itemDataRequestFailedEvent;
	public static Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
	public static Action<string> purchaseFailedEvent;
	public static Action<AmazonReceipt> purchaseSuccessfulEvent;
	public static Action<List<string>, List<AmazonReceipt>> purchaseUpdatesRequestSuccessfulEvent;
	public static Action purchaseUpdatesRequestFailedEvent;

	static AmazonIAPManager()
	{
		Host.Relaunched += () =>
		{
			sdkAvailable = null;
			onGetUserIdResponseEvent = purchaseFailedEvent = null;
			itemDataRequestFailedEvent = purchaseUpdatesRequestFailedEvent = null;
			itemDataRequestFinishedEvent = null;
			purchaseSuccessfulEvent = null;
			purchaseUpdatesRequestSuccessfulEvent = null;
		};
	}
}

public static class AmazonIAP
{
	// Test hooks, set by tests only: testPays makes purchases pay; testItems are the products the store lists;
	// testEntitled are the skus the account already owns.
	public static bool testPays;
	public static List<AmazonItem> testItems = new List<AmazonItem>();
	public static List<string> testEntitled = new List<string>();

	static int receipts;

	public static void initiateGetUserIdRequest()
	{
		Host.Later(() => AmazonIAPManager.onGetUserIdResponseEvent?.Invoke("local-user"));
	}

	public static void initiateItemDataRequest(string[] skus)
	{
		List<AmazonItem> available = testItems.FindAll(i => Array.IndexOf(skus, i.sku) >= 0);
		List<string> unavailable = new List<string>(skus);
		unavailable.RemoveAll(s => available.Exists(i => i.sku == s));
		Host.Later(() => AmazonIAPManager.itemDataRequestFinishedEvent?.Invoke(unavailable, available));
	}

	public static void initiatePurchaseRequest(string sku)
	{
		string reason = testEntitled.Contains(sku) ? "Already Entitled" : testPays ? null : "Purchase failed: no payment method on this account";
		if (reason != null)
		{
			Debug.Log("AmazonIAP: " + sku + ": " + reason);
			Host.Later(() => AmazonIAPManager.purchaseFailedEvent?.Invoke(reason));
			return;
		}
		receipts++;
		AmazonReceipt receipt = new AmazonReceipt { sku = sku, token = "receipt." + receipts };
		Host.Later(() => AmazonIAPManager.purchaseSuccessfulEvent?.Invoke(receipt));
	}
}
