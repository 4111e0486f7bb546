using System;
using System.Collections.Generic;
using UnityEngine;

/**
 * This is a wrapper around the multiwall stuff. This requires its own settings
 * some of which is out of previous settings set up per mtx in the base 
 * OfferwallProvider, this also shouldn't be callable/setupable on non Android
 * platforms.
 * 
 * This class strings together the specific providers and makes the calls based on
 * their settings.
 */
public class MultiWallAndroid : OfferwallProvider
{
	/// <summary>
	/// These names are given to CurrencyManager for its balance callback, so they must match this
	/// object's name and BalanceCallback.
	/// </summary>
	private const string GAMEOBJECT_NAME = "MultiWallAndroid";
	private const string GAMEOBJECT_METHOD = "BalanceCallback";
	
	private const string SPONSORPAY_SECRET = "YOUR_SPONSORPAY_SECRET";
	
	private const string AARKI_APP = "YOUR_AARKI_APP_ID";
	private const string AARKI_SECRET = "YOUR_AARKI_SECRET";
	
	private const string TAPJOY_APP = "YOUR_TAPJOY_APP_ID";
	private const string TAPJOY_SECRET = "YOUR_TAPJOY_SECRET";
	
	public static MultiWallAndroid instance;
	
	private AndroidJavaClass unityPlayerClass;
	private AndroidJavaObject currentActivity;
	
	private AndroidJavaObject currencyManager;
	
	// Starts false so we don't try to show anywhere else than android
	private bool initialized = false;
	
	private static readonly HashSet<string> ValidOfferwallNames = new HashSet<string> {
		"sponsorpay", "tapjoy", "aarki", "flurry"
	};
	
	private static readonly List<string> DefaultOrder = new List<string> {
		"flurry", "tapjoy", "sponsorpay", "aarki"
	};
	
	/// <summary>
	/// The argument is ignored. Only the Google app platform is supported.
	/// </summary>
	public override bool SupportsPlatform(RuntimePlatform platform)
	{
		if(GameConstants.app_platform == "Google") {
			return true;
		}
		
		return false;
	}
	
	void Awake()
	{
		instance = this;
	}
	
	void Start()
	{
		if (SupportsPlatform(Application.platform)) Initialize();
	}
	
	public override void Initialize()
	{
		// Without connectivity, initialized stays false and every later call returns early.
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			return;
		}
		
		
		unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
		
		FetchSettings fetch = FetchSettings.GetInstance;
		
		// Default Flurry rewards are 250 coins (free) and 500 (paid).
		int flurryFreeValue = fetch.GetSetting<int>(250, "AndroidAds", "FlurryOfferRewardFree");
		int flurryPaidValue = fetch.GetSetting<int>(500, "AndroidAds", "FlurryOfferRewardPaid");
		
		Debug.Log("MultiWallAndroid: Initialize CurrencyManager");
		// AndroidJavaObject matches the Java constructor by argument count, order and types, so
		// these arguments must keep their sequence.
		currencyManager = new AndroidJavaObject("com.brinerex.currency.CurrencyManager", currentActivity,
			
			GAMEOBJECT_NAME, GAMEOBJECT_METHOD,
			
			true, true, true, true, // Flags for enabling sponsorpay, tapjoy, aarki, flurry
			
			SPONSORPAY_SECRET, // Secret for using sponsorpay
			GameConstants.FLURRY_KEY(),			// Flurry API Key
			AARKI_APP, AARKI_SECRET,			// Aarki App ID and Secret
			TAPJOY_APP, TAPJOY_SECRET, 		// Tapjoy App ID and Secret
			
			flurryFreeValue,			// Free Flurry Offer Reward
			flurryPaidValue,			// Paid Flurry Offer Reward
			"Coins"   // Flurry Offer Reward Currency Name
		);

		// Set only after currencyManager exists, since the guarded methods call it.
		initialized = true;
		
		Debug.Log("MultiWallAndroid: Check for earned currency");
		// Check for completed currency
		CheckForNewCurrency();
	}
	
	public override bool HasOffers()
	{
		// Ignores initialization and connectivity; it only checks for at least one valid wall
		// name.
		return GetOrder().Count > 0;
	}
	
	public override void ShowOfferwall()
	{
		// If we are not intialized or are not connected, return
		if(Application.internetReachability == NetworkReachability.NotReachable ||
			!initialized) {
			return;
		}
		
		FetchSettings fetch = FetchSettings.GetInstance;
		
		// NOTE this is a sketchy way to do this..
		var joinedOrder = string.Join(",", GetOrder().ToArray());
		string udid = AndroidUtils.GetUDID();
		string flurryFree = fetch.GetSetting<int>(250, "AndroidAds", "FlurryOfferRewardFree").ToString();
		string flurryPaid = fetch.GetSetting<int>(500, "AndroidAds", "FlurryOfferRewardPaid").ToString();
		
		AndroidJavaObject wallManager = new AndroidJavaObject("com.brinerex.unityplugin.multiwall.WallManager",
			joinedOrder, udid, currentActivity, flurryFree, flurryPaid, "Coins", GameConstants.FLURRY_KEY(),
			AARKI_APP, TAPJOY_APP);
	}
	
	public override void CheckForNewCurrency()
	{
		
		// If we are not intialized or are not connected, return
		if(Application.internetReachability == NetworkReachability.NotReachable ||
			!initialized) {
			return;
		}
		
		Debug.Log("CHECKING FOR CURRENCY");
		currencyManager.Call("startCheckingForBalanceUpdate");
	}
	
	public void BalanceCallback()
	{
		// If we are not intialized or are not connected, return
		if(Application.internetReachability == NetworkReachability.NotReachable ||
			!initialized) {
			return;
		}
		
		Debug.Log("BALANCE CALLBACK");
		// The whole balance is consumed, and coins are added only if consumption succeeds.
		// RoundToInt turns 12.4 into 12.
		float balance = currencyManager.Call<float>("requestCurrentBalance");
		bool result = currencyManager.Call<bool>("consumeCurrency", balance);
		
		if(result) {
			int earnedCount = Mathf.RoundToInt(balance);
			InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Coins,
				earnedCount, InventoryManager.TransactionType.Earned);
			
			// Saves right away so the granted coins persist even during a batched save.
			KeychainPrefs.SaveEvenIfInBatch();
		}
		
		Debug.Log("BALANCE CALLBACK balance = " + balance + ",  result = " + result);
	}
	
	/// <summary>
	/// A null or empty remote order falls back to DefaultOrder, and unknown names are dropped.
	/// ["tapjoy","foo"] yields ["tapjoy"]. FindAll returns a new list, so DefaultOrder is never
	/// altered. If every remote name is invalid, the result is empty.
	/// </summary>
	private List<string> GetOrder()
	{
		List<string> order = GameParameters.offerWallOrder.Value;
		
		// Ensure the order is not null or empty
		if(order == null || order.Count <= 0) {
			order = DefaultOrder;
		}
		
		// Guard against emptiness
		if(order.Count == 0) {
			return order;
		}
		
		// Throw out wrong wall names
		return order.FindAll((string x) => {
			return ValidOfferwallNames.Contains(x);
		});
	}
}
