// Stand-in for the Java classes that MultiWallAndroid reaches through AndroidJavaObject (full names equal the
// Java names): Unity's player activity, the currency plugin (offerwall balance, 0 unless a test sets
// CurrencyManager.balance) and the multi-offerwall plugin (shown walls are recorded).
using System.Collections.Generic;
using UnityEngine;

namespace com.unity3d.player
{
	public class UnityPlayer
	{
		public static UnityPlayer currentActivity = new UnityPlayer();
	}
}

namespace com.brinerex.currency
{
	public class CurrencyManager
	{
		// Test hook: currency earned on the offerwalls and not yet consumed.
		public static float balance;

		readonly string callbackObject, callbackMethod;

		public CurrencyManager(object activity, string callbackObject, string callbackMethod,
			bool sponsorPay, bool tapjoy, bool aarki, bool flurry, string sponsorPaySecret, string flurryKey,
			string aarkiAppId, string aarkiSecret, string tapjoyAppId, string tapjoySecret,
			int flurryFreeReward, int flurryPaidReward, string currencyName)
		{
			this.callbackObject = callbackObject;
			this.callbackMethod = callbackMethod;
		}

		// The balance callback comes through UnitySendMessage when there is currency to consume.
		public void startCheckingForBalanceUpdate()
		{
			Host.Later(() => { if (balance > 0) Host.Send(callbackObject, callbackMethod, ""); });
		}

		public float requestCurrentBalance()
		{
			return balance;
		}

		public bool consumeCurrency(float amount)
		{
			if (amount < 0 || amount > balance) return false;
			balance -= amount;
			return true;
		}
	}
}

namespace com.brinerex.unityplugin.multiwall
{
	public class WallManager
	{
		public static readonly List<string> shown = new List<string>();

		public WallManager(string order, string udid, object activity, string flurryFreeReward, string flurryPaidReward,
			string currencyName, string flurryKey, string aarkiAppId, string tapjoyAppId)
		{
			shown.Add(order);
			Debug.Log("WallManager: showing offerwalls " + order);
		}
	}
}
