// Stand-in for the Tapjoy plugin (TapjoyPlugin, TapjoyViewType): the offerwall opens and closes; the point
// balance is 0 unless a test sets tapPoints; spending takes from it.
using System;
using UnityEngine;

public enum TapjoyViewType
{
	OffersView
}

public class TapjoyPlugin : MonoBehaviour
{
	public static Action connectCallSucceeded;
	public static Action connectCallFailed;
	public static Action showOffersFailed;
	public static Action<int> getTapPointsSucceeded;
	public static Action getTapPointsFailed;
	public static Action<int> spendTapPointsSucceeded;
	public static Action spendTapPointsFailed;
	public static Action<int> tapPointsEarned;
	public static Action<TapjoyViewType> viewClosed;

	static TapjoyPlugin()
	{
		Host.Relaunched += () =>
		{
			connectCallSucceeded = connectCallFailed = showOffersFailed = getTapPointsFailed = spendTapPointsFailed = null;
			getTapPointsSucceeded = spendTapPointsSucceeded = tapPointsEarned = null;
			viewClosed = null;
		};
	}

	// Test hook: points earned on the offerwall.
	public static int tapPoints;

	/// <summary>
	/// Connection succeeds here whatever the app id and secret key, even offline, whereas Tapjoy's
	/// real connect call reaches its servers and can fail.
	/// </summary>
	public static void RequestTapjoyConnect(string appId, string secretKey)
	{
		Host.Later(() => connectCallSucceeded?.Invoke());
	}

	public static void ShowOffers()
	{
		Debug.Log("Tapjoy: offerwall shown");
		Host.Later(() => viewClosed?.Invoke(TapjoyViewType.OffersView));
	}

	public static void GetTapPoints()
	{
		Host.Later(() => getTapPointsSucceeded?.Invoke(tapPoints));
	}

	public static void SpendTapPoints(int amount)
	{
		Host.Later(() =>
		{
			if (amount < 0 || amount > tapPoints)
			{
				spendTapPointsFailed?.Invoke();
				return;
			}
			tapPoints -= amount;
			spendTapPointsSucceeded?.Invoke(tapPoints);
		});
	}

	public static void ActionComplete(string actionId)
	{
		Debug.Log("Tapjoy: action complete " + actionId);
	}
}
