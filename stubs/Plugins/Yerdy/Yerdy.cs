// Stand-in for the Yerdy SDK (Yerdy, YerdyCallbacks, YerdyPurchaseGoogle, YerdyPurchaseAmazon): it connects a frame
// after Init and again on each resume; logged calls are recorded in Yerdy.events; no pull message is available
// unless a test adds one (TestAddMessage); showing it hands out its rewards or purchase, then dismisses it.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class YerdyCallbacks
{
	public static Action YerdyConnected;
	public static Action<string> HandleInAppPurchase;
	public static Action<string> HandleItemPurchase;
	public static Action<Dictionary<string, int>> HandleRewards;
	public static Action<string> DidDismissMessage;
}

public abstract class YerdyPurchase
{
	public readonly string store, productId, price;
	public readonly bool sandbox;

	protected YerdyPurchase(string store, string productId, string price, bool sandbox)
	{
		this.store = store;
		this.productId = productId;
		this.price = price;
		this.sandbox = sandbox;
	}
}

public class YerdyPurchaseGoogle : YerdyPurchase
{
	public YerdyPurchaseGoogle(string productId, string price, string receipt, string signature, bool sandbox)
		: base("Google", productId, price, sandbox)
	{
	}
}

public class YerdyPurchaseAmazon : YerdyPurchase
{
	public YerdyPurchaseAmazon(string productId, string price, string receipt, string user, bool sandbox)
		: base("Amazon", productId, price, sandbox)
	{
	}
}

public static class Yerdy
{
	public enum LogLevel { ERROR, INFO, DEBUG }
	public enum AndroidPlatform { NONE, GOOGLE, AMAZON }

	class Message
	{
		public Dictionary<string, int> rewards;
		public string inAppPurchase, itemPurchase;
	}

	public static bool ShouldShowAnotherMessageAfterUserCancel = true;
	public static readonly List<string> events = new List<string>();
	static readonly Dictionary<string, Message> messages = new Dictionary<string, Message>();
	static LogLevel logLevel = LogLevel.ERROR;
	static YerdySession session;

	// Test hook: a pull message becomes available at the placement.
	public static void TestAddMessage(string placement, Dictionary<string, int> rewards, string inAppPurchase, string itemPurchase)
	{
		messages[placement] = new Message { rewards = rewards, inAppPurchase = inAppPurchase, itemPurchase = itemPurchase };
	}

	static void Record(string entry)
	{
		events.Add(entry);
		if (logLevel == LogLevel.DEBUG) Debug.Log("Yerdy: " + entry);
	}

	public static void SetLogLevel(LogLevel level)
	{
		logLevel = level;
	}

	public static void SetAndroidPlatform(AndroidPlatform androidPlatform)
	{
		Record("platform " + androidPlatform);
	}

	public static void ConfigureGoogleLVL(string publicKey)
	{
		Record("Google LVL key set");
	}

	public static void Init(string publisherKey, params string[] currencies)
	{
		Record("init " + publisherKey + " currencies " + string.Join(",", Array.FindAll(currencies, c => c != null)));
		if (session == null)
		{
			GameObject go = new GameObject("YerdySession");
			UnityEngine.Object.DontDestroyOnLoad(go);
			session = go.AddComponent<YerdySession>();
		}
		Connect();
	}

	internal static void Connect()
	{
		Host.Later(() => YerdyCallbacks.YerdyConnected?.Invoke());
	}

	public static bool IsMessageAvailable(string placement)
	{
		return messages.ContainsKey(placement);
	}

	public static bool ShowMessage(string placement)
	{
		Message m;
		if (!messages.TryGetValue(placement, out m)) return false;
		messages.Remove(placement);
		Record("message shown " + placement);
		Host.Later(() =>
		{
			if (m.rewards != null) YerdyCallbacks.HandleRewards?.Invoke(m.rewards);
			if (m.inAppPurchase != null) YerdyCallbacks.HandleInAppPurchase?.Invoke(m.inAppPurchase);
			if (m.itemPurchase != null) YerdyCallbacks.HandleItemPurchase?.Invoke(m.itemPurchase);
			YerdyCallbacks.DidDismissMessage?.Invoke(placement);
		});
		return true;
	}

	public static void LogAdRequest(string adNetworkName)
	{
		Record("ad request " + adNetworkName);
	}

	public static void LogAdFill(string adNetworkName)
	{
		Record("ad fill " + adNetworkName);
	}

	public static void LogFeatureUse(string feature)
	{
		Record("feature " + feature);
	}

	public static void PurchasedItem(string itemName, string currency, int amount, bool onSale)
	{
		Record("item " + itemName + " for " + amount + " " + currency + (onSale ? " (sale)" : ""));
	}

	public static void PurchasedInApp(YerdyPurchase purchase, Dictionary<string, int> currencies)
	{
		List<string> got = new List<string>();
		if (currencies != null) foreach (KeyValuePair<string, int> c in currencies) got.Add(c.Value + " " + c.Key);
		Record("in-app " + purchase.store + " " + purchase.productId + " " + purchase.price + (purchase.sandbox ? " (sandbox)" : "") + " gives " + string.Join(", ", got.ToArray()));
	}

	public static void EarnedCurrency(string currency, int amount)
	{
		Record("earned " + amount + " " + currency);
	}
}

// Yerdy reconnects when the app comes back to the foreground.
class YerdySession : MonoBehaviour
{
	void OnApplicationPause(bool paused)
	{
		if (!paused) Yerdy.Connect();
	}
}
