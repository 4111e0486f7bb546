/*
 * Persistent singleton that turns Tapjoy points into in-game coins. After a successful connect it
 * queries the point balance, spends the whole balance in one request and credits that many coins
 * when the spend succeeds. currentSpendAmount marks a spend in flight, so further balance results
 * are ignored until it resolves. Audio is muted while the offers view is open and restored when a
 * view closes; closing the offers view also checks the balance again.
 */
using UnityEngine;

[RequireComponent(typeof(TapjoyPlugin))]
public class TapjoyIOSHandler : MonoBehaviour
{
	#region singleton bullshit
	private static TapjoyIOSHandler s_Instance = null;
	public static TapjoyIOSHandler instance
	{
		get { return s_Instance; }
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
	}
	#endregion

	//if these change in the future, think about moving them out of here
	private const string IOS_APP_ID = "YOUR_TAPJOY_APP_ID";
	private const string IOS_APP_SECRET = "YOUR_TAPJOY_APP_SECRET";
		
	/// <summary>
	/// Points requested by the pending spend; 0 when none is pending.
	/// </summary>
	int currentSpendAmount = 0;	
	bool bannerVisibleLastOpen = false;

	/// <summary>
	/// Listener volume saved by ShowOffers; null once it has been restored.
	/// </summary>
	System.Nullable<float> volumeOnEnter;

	void Start ()
	{
		TapjoyPlugin.connectCallSucceeded += tapjoyConnectSuccess;
		TapjoyPlugin.connectCallFailed += tapjoyConnectFail;
		TapjoyPlugin.getTapPointsSucceeded += tapPointsLoaded;
		TapjoyPlugin.getTapPointsFailed += tapPointsLoadedError;
		TapjoyPlugin.spendTapPointsSucceeded += tapPointsSpent;
		TapjoyPlugin.spendTapPointsFailed += tapPointsSpendError;
		TapjoyPlugin.showOffersFailed += showOffersFailed;
		TapjoyPlugin.viewClosed += viewClosed;
	}
	
	#region tapjoy interface
	
	public void ShowOffers()
	{
		volumeOnEnter = AudioListener.volume;
		AudioListener.volume = 0;
		TapjoyPlugin.ShowOffers();
	}
	
	public void RefreshCrackBucks()
	{
		Debug.Log("[Tapjoy] Checking for tap points");
		TapjoyPlugin.GetTapPoints();
	}
	
	public void ReenableOffersPopupAndBanner()
	{
		//don't need to do anything
	}
	#endregion
	
	#region tapjoy event handling
	
	private void tapjoyConnectSuccess()
	{
		Debug.Log("[Tapjoy] Connect Success");
		// Invoke finds the method by name, so renaming RefreshCrackBucks breaks this delayed call.
		Invoke("RefreshCrackBucks", 0.5f); //Call with a pause after we connect successfully
	}

	private void tapjoyConnectFail()
	{
		Debug.Log("[Tapjoy] Connect Failed");
	}
	
	private void tapPointsLoaded(int tapPoints)
	{
		Debug.Log("[Tapjoy] Tap points loaded: " + tapPoints);
		//Only handle callback if we haven't sent out a tapPointsSpent call yet and are trying to spend points...
		if(tapPoints > 0 && currentSpendAmount <= 0)
		{
			currentSpendAmount = tapPoints;
			TapjoyPlugin.SpendTapPoints(currentSpendAmount);
		}
	}
	
    private void tapPointsLoadedError()
	{
		Debug.Log("[Tapjoy] Tap points loaded ERROR! ");
	}

	private void tapPointsSpent(int remainingPoints)
	{		
		// Credits the amount that was requested, not remainingPoints.
		InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Coins, currentSpendAmount, InventoryManager.TransactionType.Earned);
		currentSpendAmount = 0;	
	}
	
	private void tapPointsSpendError()
	{
		Debug.Log("[Tapjoy] tapPointsSpendError! ");
		// Clearing the amount lets the next balance result retry the spend.
		currentSpendAmount = 0;
	}
	
	private void showOffersFailed()
	{
		Debug.Log("[Tapjoy] Tapjoy show offers failed! ");
		ReenableOffersPopupAndBanner();
	}
	
	private void viewClosed(TapjoyViewType viewType)
	{
		Debug.Log("[Tapjoy] viewClosed! ");
		if(viewType == TapjoyViewType.OffersView)
		{
			ReenableOffersPopupAndBanner();
			// After the offers view closes, points earned there are fetched unless a spend is
			// still pending.
			if(currentSpendAmount == 0)
			{
				RefreshCrackBucks();
			}
		}

		// Volume is restored on closing any view type.
		if (volumeOnEnter.HasValue) {
			AudioListener.volume = volumeOnEnter.Value;
			volumeOnEnter = null;
		}
	}
	
	#endregion
}
