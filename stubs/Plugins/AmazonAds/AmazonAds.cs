// Stand-in for the Amazon A9 mobile ads plugin (AmazonAds, AmazonAdListener): after init, a blank interstitial
// loads on request, and a show plays it and dismisses it.
using System;
using UnityEngine;

public static class AmazonAdListener
{
	public static Action<string> InterstitialAdLoaded;
	public static Action<string> InterstitialFailedToLoadAd;
	public static Action<string> InterstitialAdDismissed;
}

public static class AmazonAds
{
	static string appKey;
	static bool loaded;

	public static void init(string appKey, bool enableTargeting, bool enableLogging, bool enableTesting)
	{
		AmazonAds.appKey = appKey;
	}

	public static void loadInterstitialAd(int timeoutMillis)
	{
		Host.Later(() =>
		{
			if (appKey == null)
			{
				AmazonAdListener.InterstitialFailedToLoadAd?.Invoke("Not initialized");
				return;
			}
			loaded = true;
			AmazonAdListener.InterstitialAdLoaded?.Invoke("blank interstitial");
		});
	}

	public static void showInterstitialAd()
	{
		if (!loaded)
		{
			Debug.Log("AmazonAds: no interstitial loaded");
			return;
		}
		loaded = false;
		Host.Later(() => AmazonAdListener.InterstitialAdDismissed?.Invoke("blank interstitial"));
	}
}
