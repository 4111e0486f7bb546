// Stand-in for the MoPub Android plugin (MoPubAndroid calls, MoPubAndroidManager events): a blank interstitial
// loads on request, and a show plays it and closes; a banner loads blank and stays until destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum MoPubAdPosition
{
	TopCenter,
	BottomCenter
}

public static class MoPubAndroidManager
{
	public static Action onInterstitialLoadedEvent;
	public static Action onInterstitialFailedEvent;
	public static Action onInterstitialShownEvent;
	public static Action onInterstitialClickedEvent;
	public static Action onInterstitialDismissedEvent;
	public static Action onAdLoadedEvent;
	public static Action onAdFailedEvent;
	public static Action onAdClickedEvent;
	public static Action onAdExpandedEvent;
	public static Action onAdCollapsedEvent;
}

public static class MoPubAndroid
{
	static readonly HashSet<string> loadedInterstitials = new HashSet<string>();
	public static string bannerAdUnitId;

	public static void requestInterstitialAd(string adUnitId)
	{
		Host.Later(() =>
		{
			loadedInterstitials.Add(adUnitId);
			MoPubAndroidManager.onInterstitialLoadedEvent?.Invoke();
		});
	}

	public static void showInterstitialAd(string adUnitId)
	{
		if (!loadedInterstitials.Remove(adUnitId))
		{
			Host.Later(() => MoPubAndroidManager.onInterstitialFailedEvent?.Invoke());
			return;
		}
		// Raises shown and then dismissed through back-to-back deferred calls with no user input,
		// unlike MoPub, whose interstitial stays up until the user closes it.
		Host.Later(() =>
		{
			MoPubAndroidManager.onInterstitialShownEvent?.Invoke();
			Host.Later(() => MoPubAndroidManager.onInterstitialDismissedEvent?.Invoke());
		});
	}

	public static void createBanner(string adUnitId, MoPubAdPosition position)
	{
		bannerAdUnitId = adUnitId;
		Debug.Log("MoPub: banner " + adUnitId + " at " + position);
		Host.Later(() => MoPubAndroidManager.onAdLoadedEvent?.Invoke());
	}

	public static void destroyBanner()
	{
		bannerAdUnitId = null;
	}
}
