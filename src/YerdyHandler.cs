using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Handles init, interactions with Yerdy SDK (Controller)
/// </summary>

public class YerdyHandler : MonoBehaviour {

	public const string BUCKS_NAME = "Rubies";
	public const string COINS_NAME = "Coins";

	const string PLACEMENT_LAUNCH = "launch";
	const string PLACEMENT_LAUNCH_SINGLE = "launch_single";
	const float PULL_MESSAGE_TIMEOUT = 5;
	const string RESTORE_SUCCEEDED = "FLIPRestoreSucceeded";

	bool blockPullMessages = false;

	#region Singleton
	
	private static YerdyHandler s_Instance = null;
	public static YerdyHandler Instance {
		get { return s_Instance; }
	}
	
	/// <summary>
	/// Keys must match the currency names passed to Yerdy.Init.
	/// </summary>
	public static Dictionary<string, uint> CurrencyDict (uint bucks, uint coins) {
		Dictionary<string, uint> d = new Dictionary<string, uint>();
		d.Add (BUCKS_NAME, bucks);
		d.Add (COINS_NAME, coins);
		return d;
	}

	private void Awake()
	{
		if(s_Instance != null)
		{
			Destroy(gameObject);
			return;
		}
		
		s_Instance = this;
		DontDestroyOnLoad(gameObject);

		SetupYerdy();
	}
	
	#endregion
	
	#region Setup
	
	void SetupYerdy () {
		SetupAndroid();
		Yerdy.SetLogLevel(Yerdy.LogLevel.DEBUG);
		// These currency names are the ones HandleRewards matches against.
		Yerdy.Init ("YOUR_YERDY_PUBLISHER_KEY", BUCKS_NAME, COINS_NAME, null, null, null, null);
		
		Yerdy.ShouldShowAnotherMessageAfterUserCancel = false;
		
		// Catch various callbacks related to Yerdy operations
		YerdyCallbacks.YerdyConnected += YerdyConnected;
		YerdyCallbacks.HandleInAppPurchase += HandleInAppPurchase;
		YerdyCallbacks.HandleItemPurchase += HandleItemPurchase;
		YerdyCallbacks.HandleRewards += HandleRewards;
	}

	void Start () {
	}
	
	void OnDestroy() {
		// Remove all of our event handlers
		YerdyCallbacks.YerdyConnected -= YerdyConnected;
		YerdyCallbacks.HandleInAppPurchase -= HandleInAppPurchase;
		YerdyCallbacks.HandleItemPurchase -= HandleItemPurchase;
		YerdyCallbacks.HandleRewards -= HandleRewards;
	}

	void SetupAndroid () {
		// The platform string must be exactly "Google" or "Amazon". Anything else logs an error
		// and uses NONE.
		if (GameConstants.app_platform == "Google") {
			Yerdy.SetAndroidPlatform( Yerdy.AndroidPlatform.GOOGLE );
			Yerdy.ConfigureGoogleLVL( GameConstants.googlePublicKey );
		} else if (GameConstants.app_platform == "Amazon") {
			Yerdy.SetAndroidPlatform( Yerdy.AndroidPlatform.AMAZON );
		} else {
			Debug.LogError ("GameConstants.app_platform configured incorrectly for Android build");
			Yerdy.SetAndroidPlatform( Yerdy.AndroidPlatform.NONE );
		}
	}
	
	#endregion

	#region Possible Actions

	#region Event Handlers
	
	/// <summary>
	/// Called when Yerdy has connected.
	/// </summary>
	private void YerdyConnected() {
		// Each connection allows one more pull message.
		blockPullMessages = false;
	}

	public bool ShouldRunPullMessaging () {
		return !blockPullMessages && PlacementToPresent() != null;
	}

	public IEnumerator RunPullMessaging () {
		float startTime = Time.realtimeSinceStartup;

		// Polls every frame for up to 5 s of real time, so a paused timeScale does not stall the
		// wait.
		while (Mathf.Abs(Time.realtimeSinceStartup - startTime) < PULL_MESSAGE_TIMEOUT) {
			if (PlacementToPresent() != null) break;
			yield return null;
		}


		string placement = PlacementToPresent();

		if (placement != null) {

			bool isShowing = false;
			// The dismiss handler is attached before ShowMessage so an immediate dismissal is not
			// missed. If ShowMessage returns false, the wait loop is skipped.
			System.Action<string> didDismiss = (p) => { isShowing = false; };
			YerdyCallbacks.DidDismissMessage += didDismiss;
			isShowing = Yerdy.ShowMessage(placement);
			while (isShowing) { yield return null; }
			YerdyCallbacks.DidDismissMessage -= didDismiss;
			// After one message, none run until the next YerdyConnected.
			blockPullMessages = true;
		}
	}

	string PlacementToPresent () {
		// launch_single takes priority over launch.
		if (Yerdy.IsMessageAvailable(PLACEMENT_LAUNCH_SINGLE)) return PLACEMENT_LAUNCH_SINGLE;
		if (Yerdy.IsMessageAvailable(PLACEMENT_LAUNCH)) return PLACEMENT_LAUNCH;
		return null;
	}

	private void HandleInAppPurchase(string productIdentifier)
	{
		/* NOTE:
		 * Once the purchase is complete, it will be uploaded to Yerdy
		 * automatically by the Yerdy SDK and sent to our servers. No additional
		 * calls are necessary for our transactions to be recorded. No need to check
		 * for success or failure. The Yerdy SDK will notify the client when the
		 * transaction completes.
		 */
		Singleton<LoadingScript>.GetInstance.continueLoading = true;
		IAPPanel.instance.ShowAndStartPurchase(productIdentifier, null);
	}
	
	private void HandleItemPurchase(string itemName)
	{
		/* NOTE:
		 * In-App currency/item awards are handled automatically by YerdySDK in
		 * this game (see HandleRewards below).  However, certain apps may be
		 * setup a bit differently that could require use of this event.
		 * For instance, you may need to handle things like UI updates or
		 * other display things post-purchase.
		 * NOTE that if your app uses the non-automatic In-App purchase mode,
		 * your game _must_ handle this event to properly reward items and
		 * currencies with Yerdy.
		 */
	}

	private void HandleRewards(Dictionary<string,int> rewards) {

		// Rubies and Coins match by name. Other names are parsed as ComsumableType, and
		// unrecognised names are ignored.
		foreach (KeyValuePair<string,int> pair in rewards) {
			string rewardName = pair.Key;
			int rewardAmount = pair.Value;

			if (rewardName == BUCKS_NAME) {
				InventoryManager.instance.AddItemCount(
					InventoryManager.ComsumableType.Bucks,
					rewardAmount,
					InventoryManager.TransactionType.Earned);
			} else if (rewardName == COINS_NAME) {
				InventoryManager.instance.AddItemCount(
					InventoryManager.ComsumableType.Coins,
					rewardAmount,
					InventoryManager.TransactionType.Earned);
			} else {
				InventoryManager.ComsumableType currencyType;
				if (EnumUtil.TryParse(rewardName, out currencyType)) {
					InventoryManager.instance.AddItemCount(
						currencyType, 
						rewardAmount, 
						InventoryManager.TransactionType.Earned);
				}
			}
		}
	}
	#endregion
	
	#endregion
}
