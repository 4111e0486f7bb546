/*
 * Starts the SponsorPay plugin with the keys for the current platform and polls it for newly
 * earned coins at startup, after the offer wall reports a result, and on resume from a long pause.
 * Only one request is in flight at a time: checkingForCurrency is set when a request goes out and
 * cleared by either the success or the failure callback.
 */
using UnityEngine;
using BrinerexAds;

/// <summary>
/// Offerwall handler backed by the SponsorPay plugin. It asks for the coin delta and passes it,
/// rounded, to BrinerexOfferwallManager.
/// </summary>
public class SponsorPayOfferwallHandler : AbstractOfferwallHandler {
	
	private SponsorPay.SponsorPayPlugin plugin;
	/// <summary>
	/// Real time at the last pause. It stays null until the app has paused once, so a resume
	/// without a recorded pause triggers no check.
	/// </summary>
	private float? lastPause;

	private bool checkingForCurrency;
	
	/// <summary>
	/// Only iOS and Google have keys, so any other platform counts as unconfigured and skips both
	/// Start and pause handling.
	/// </summary>
	public override bool ApiKeysConfigured {
		get {
			if (BrinerexAdsPlatform.currentPlatform == Platform.IOS) {
				return !string.IsNullOrEmpty(ApiKeys.Instance.SPONSORPAY_APP_ID_IOS) &&!string.IsNullOrEmpty(ApiKeys.Instance.SPONSORPAY_SECURITY_TOKEN_IOS);
			} else if (BrinerexAdsPlatform.currentPlatform == Platform.GOOGLE) {
				return !string.IsNullOrEmpty(ApiKeys.Instance.SPONSORPAY_APP_ID_ANDROID) && !string.IsNullOrEmpty(ApiKeys.Instance.SPONSORPAY_SECURITY_TOKEN_ANDROID);
			}
			return false;
		}
	}
	
	void Start() {
		plugin = SponsorPayPluginMonoBehaviour.PluginInstance;
		
        if (!ApiKeysConfigured) {
            Debug.LogWarning("BrinerexAds - keys not set for SponsorPay, ignoring...");
            return;
        }
		
		string appId = "";
		string securityToken = "";
		if (BrinerexAdsPlatform.currentPlatform == Platform.IOS) {
			appId = ApiKeys.Instance.SPONSORPAY_APP_ID_IOS;
			securityToken = ApiKeys.Instance.SPONSORPAY_SECURITY_TOKEN_IOS;
		} else if (BrinerexAdsPlatform.currentPlatform == Platform.GOOGLE) {
			appId = ApiKeys.Instance.SPONSORPAY_APP_ID_ANDROID;
			securityToken = ApiKeys.Instance.SPONSORPAY_SECURITY_TOKEN_ANDROID;
		} else {
			return;
		}
		
		// Callbacks are attached before the plugin starts, and the first coin check follows right
		// after the start.
		plugin.OnNativeExceptionReceived += OnNativeExceptionReceived;
		plugin.OnOfferWallResultReceived += OnOfferWallResultReceived;
		plugin.OnDeltaOfCoinsReceived += OnDeltaOfCoinsReceived;
		plugin.OnDeltaOfCoinsRequestFailed += OnDeltaOfCoinsRequestFailed;
		plugin.Start(appId, null, securityToken);
		CheckForCurrency();
	}
	
	void OnApplicationPause(bool paused) {
		if (!ApiKeysConfigured) {
			return;
		}
		if (paused) {
			lastPause = Time.realtimeSinceStartup;
		}
		else {	
			// The check runs only after a pause longer than 20 seconds: paused at 100 s and
			// resumed at 125 s checks, while resumed at 115 s does not.
			if (lastPause.HasValue && Time.realtimeSinceStartup - lastPause.Value > 20f) {
				CheckForCurrency();
			}
		}
	}
	
	public override void ShowOffers() {
		plugin.LaunchOfferWall(null);
	}
	
	public override void CheckForCurrency() {
		if(checkingForCurrency == true){ //if we are already checking for currency, we need not to check again
			return;
		}
		checkingForCurrency = true;
		plugin.RequestNewCoins();
	}
	
	private void OnNativeExceptionReceived(string msg) {
		Debug.Log("SponsorPay native exception: " + msg);
	}
	
	private void OnOfferWallResultReceived(string msg) {
		Debug.Log("SponsorPay offerwall result received: " + msg);
		CheckForCurrency();
	}
	
	private void OnDeltaOfCoinsReceived(double deltaOfCoins, string transactionId) {
		checkingForCurrency = false;
		// Mathf.RoundToInt rounds halves to even, so a delta of 2.5 gives 2 coins and 3.5 gives 4.
		int coins = Mathf.RoundToInt((float)deltaOfCoins);	

		BrinerexOfferwallManager.instance.HandlerReceivedCurrency(this, coins);
	}
	
	private void OnDeltaOfCoinsRequestFailed(SponsorPay.RequestError error) {
		checkingForCurrency = false;
		Debug.Log("SponsorPay delta of coins failed: " + error.Message);
	}
}
