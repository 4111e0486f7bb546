/*
 * Connects to Tapjoy with the current platform's keys, then collects earned points by reading the
 * balance and spending all of it, passing the spent amount to BrinerexOfferwallManager. Checks
 * start after a successful connect, when points are earned, three seconds after a view closes, and
 * on resume from a pause over 20 seconds. checkingCurrency lets only one check run at a time, and
 * the callbacks fill the fields that the check coroutine polls each frame.
 */
using UnityEngine;
using System.Collections;

using BrinerexAds;


public class TapjoyOfferwallHandler : AbstractOfferwallHandler {
	
	private float? lastPause;
	
	bool checkingCurrency  = false;

	/// <summary>
	/// Filled by the Tapjoy callbacks and polled by GetAndSpendCurreny; null with no failure means
	/// the balance reply is still pending.
	/// </summary>
	private int? getTapPointsResult  = null;
	private bool getTapPointsDidFail = false;
	
	private bool spendTapPointsFinished = false;
	
	public override bool ApiKeysConfigured
	{
		get 
		{			
			if (BrinerexAdsPlatform.currentPlatform == Platform.IOS) 
			{
				return !string.IsNullOrEmpty(ApiKeys.Instance.TAPJOY_APP_ID_IOS) &&!string.IsNullOrEmpty(ApiKeys.Instance.TAPJOY_SECRET_IOS);
			} 
			else if (BrinerexAdsPlatform.currentPlatform == Platform.GOOGLE) 
			{
				return !string.IsNullOrEmpty(ApiKeys.Instance.TAPJOY_APP_ID_ANDROID) && !string.IsNullOrEmpty(ApiKeys.Instance.TAPJOY_SECRET_ANDROID);
			}
			return false;	
		}
	}

	void Start() 
	{
        if (!ApiKeysConfigured)
		{
            Debug.LogWarning("BrineRexAds - Ignoring tapjoy, keys not configured");
            return;
        }

		string appId = "";
		string sharedKey = "";
		if (BrinerexAdsPlatform.currentPlatform == Platform.IOS) 
		{
			appId = ApiKeys.Instance.TAPJOY_APP_ID_IOS;
			sharedKey = ApiKeys.Instance.TAPJOY_SECRET_IOS;
		} 
		else if (BrinerexAdsPlatform.currentPlatform == Platform.GOOGLE) 
		{
			appId = ApiKeys.Instance.TAPJOY_APP_ID_ANDROID;
			sharedKey = ApiKeys.Instance.TAPJOY_SECRET_ANDROID;
		} 
		else 
		{
			return;
		}
		
		TapjoyPlugin.connectCallSucceeded += connectCallSucceeded;
		TapjoyPlugin.connectCallFailed += connectCallFailed;
		TapjoyPlugin.showOffersFailed += showOffersFailed;
		TapjoyPlugin.getTapPointsSucceeded += getTapPointsSucceeded;
		TapjoyPlugin.getTapPointsFailed += getTapPointsFailed;		
		TapjoyPlugin.spendTapPointsSucceeded += spendTapPointsSucceeded;
		TapjoyPlugin.spendTapPointsFailed += spendTapPointsFailed;
		TapjoyPlugin.viewClosed += viewClosed;
		TapjoyPlugin.tapPointsEarned += tapPointsEarned;
		
		TapjoyPlugin.RequestTapjoyConnect(appId, sharedKey);
	}
	
	void OnApplicationPause(bool paused) {
		if (!ApiKeysConfigured) {
			return;
		}
		if (paused) {
			lastPause = Time.realtimeSinceStartup;
		}
		else {	
			if (lastPause.HasValue && Time.realtimeSinceStartup - lastPause.Value > 20f) {
				CheckForCurrency();
			}
		}
	}
	
	public override void ShowOffers()
	{
		TapjoyPlugin.ShowOffers();
	}
	
	public override void CheckForCurrency()
	{
		if(checkingCurrency == true){ //if we are already checking for currency, we need not to check again
			return;
		}
		checkingCurrency = true;
		StartCoroutine(GetAndSpendCurreny());
	}

	private IEnumerator GetAndSpendCurreny()
	{
		// Reset before asking so that a value left from the previous round cannot end the wait at
		// once.
		getTapPointsResult = null;
		getTapPointsDidFail = false;
		TapjoyPlugin.GetTapPoints();

		while(getTapPointsResult == null && ! getTapPointsDidFail) {
			yield return null;
		}

		// A zero balance ends the round without spending. Otherwise the whole balance is spent: 50
		// points leads to SpendTapPoints(50) and, on success, 50 reported to the manager.
		if(getTapPointsDidFail || getTapPointsResult == 0) {
			checkingCurrency = false;
			yield break;
		}
		
		spendTapPointsFinished = false;
		TapjoyPlugin.SpendTapPoints((int)getTapPointsResult);

		// checkingCurrency stays set until a spend callback arrives, so any CheckForCurrency calls
		// made meanwhile are dropped.
		while(! spendTapPointsFinished) {			
			yield return null;
		}
		checkingCurrency = false;
	}
	
	private void connectCallSucceeded() {
		Debug.Log("Tapjoy connect succeeded");
		CheckForCurrency();
	}
	
	private void connectCallFailed() 
	{
		Debug.Log("Tapjoy connect failed");
	}
	
	private void showOffersFailed() 
	{
		Debug.Log("Tapjoy - Show offers failed");
	}
	
	private void getTapPointsSucceeded(int amount) 
	{ 
		getTapPointsResult = amount;		
	}
	
	private void getTapPointsFailed() 
	{
		getTapPointsDidFail = true;
	}	
	
	private void spendTapPointsSucceeded(int remaining) 
	{		
		spendTapPointsFinished = true;
		// Reports the amount read before spending, not the remaining balance that the callback
		// passes.
		BrinerexOfferwallManager.instance.HandlerReceivedCurrency(this, getTapPointsResult.GetValueOrDefault());
	}
	
	private void spendTapPointsFailed() 
	{		
		spendTapPointsFinished = true;
	}	
	
	/// <summary>
	/// Checks now and again in three seconds. If the first check is still running by then, the
	/// guard drops the delayed call.
	/// </summary>
	private void tapPointsEarned(int amount)
	{
		StartCoroutine(DelayedCheckForCurrency());
		CheckForCurrency();
	}
	
	private void viewClosed(TapjoyViewType type) {		
		StartCoroutine(DelayedCheckForCurrency());
	}
	
	private IEnumerator DelayedCheckForCurrency() {
		float startTime = Time.realtimeSinceStartup;
		while(Mathf.Abs(Time.realtimeSinceStartup - startTime) < 3) {
			yield return null;
		}
		
		CheckForCurrency();
	}
}
