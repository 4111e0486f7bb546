/*
 * Wraps MoPub's Android ad calls in static methods that take ad ids from ApiKeys.Instance. The
 * static constructor subscribes to MoPub's events before the class is first used, and those
 * handlers share one loaded flag with ShowInterstitial. An interstitial must be requested and
 * loaded before ShowInterstitial shows it.
 */
using System;
using UnityEngine;

/// <summary>
/// Interstitials and banners over MoPub. HasInterstitial follows MoPub's load events; every
/// dismissal is passed to interstitialDismissed.
/// </summary>
public static class BrinerexInterstitialManager
{
	public static Action interstitialDismissed;

	private static bool interstitialLoaded;

	static BrinerexInterstitialManager()
	{
		MoPubAndroidManager.onInterstitialLoadedEvent += () => { interstitialLoaded = true; };
		// A failed load clears the flag, so ShowInterstitial returns false until a later load
		// succeeds.
		MoPubAndroidManager.onInterstitialFailedEvent += () => { interstitialLoaded = false; };
		MoPubAndroidManager.onInterstitialDismissedEvent += () => {
			if (interstitialDismissed != null) interstitialDismissed();
		};
	}

	public static void RequestInterstital()
	{
		Debug.Log("BrinerexInterstitialManager - requesting interstitial");
		MoPubAndroid.requestInterstitialAd(ApiKeys.Instance.MOPUB_INTERSTITIAL_ID);
	}

	public static bool HasInterstitial()
	{
		return interstitialLoaded;
	}

	/// <summary>
	/// False when none is loaded; a shown interstitial is used up.
	/// </summary>
	public static bool ShowInterstitial()
	{
		if (!interstitialLoaded) return false;
		// Cleared before showing, so a second call returns false instead of showing the same ad
		// again.
		interstitialLoaded = false;
		MoPubAndroid.showInterstitialAd(ApiKeys.Instance.MOPUB_INTERSTITIAL_ID);
		return true;
	}

	public static void CreateBanner(bool atTop)
	{
		// The banner id is chosen from the current screen resolution.
		MoPubAndroid.createBanner(ApiKeys.Instance.MOPUB_BANNER_ID(Screen.currentResolution), atTop ? MoPubAdPosition.TopCenter : MoPubAdPosition.BottomCenter);
	}

	public static void CreateLeaderboard(bool atTop)
	{
		MoPubAndroid.createBanner(ApiKeys.Instance.MOPUB_LEADERBOARD_ID, atTop ? MoPubAdPosition.TopCenter : MoPubAdPosition.BottomCenter);
	}

	public static void DestroyBanner()
	{
		MoPubAndroid.destroyBanner();
	}
}
