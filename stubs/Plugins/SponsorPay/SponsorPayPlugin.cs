// Stand-in for the SponsorPay (Fyber) plugin (SponsorPay.SponsorPayPlugin, SponsorPay.RequestError,
// SponsorPayPluginMonoBehaviour): the offerwall opens and closes, videos and interstitials load and play blank,
// and the delta of coins is 0 unless a test sets SponsorPayPlugin.deltaOfCoins.
using System;
using UnityEngine;

namespace SponsorPay
{
	public class RequestError
	{
		public string Message { get; private set; }

		public RequestError(string message)
		{
			Message = message;
		}
	}

	public class SponsorPayPlugin
	{
		// Test hook: coins earned on the offerwall since the last request.
		public static double deltaOfCoins;

		public event Action<string> OnNativeExceptionReceived;
		public event Action<string> OnOfferWallResultReceived;
		public event Action<double, string> OnDeltaOfCoinsReceived;
		public event Action<RequestError> OnDeltaOfCoinsRequestFailed;
		public event Action<bool> OnBrandEngageRequestResponseReceived;
		public event Action<string> OnBrandEngageRequestErrorReceived;
		public event Action<string> OnBrandEngageResultReceived;
		public event Action<bool> OnInterstitialRequestResponseReceived;
		public event Action<string> OnInterstitialRequestErrorReceived;
		public event Action<string> OnInterstitialStatusCloseReceived;
		public event Action<string> OnInterstitialStatusErrorReceived;

		string appId;
		bool logging;
		bool videoLoaded;
		bool interstitialLoaded;
		int transactions;

		/// <summary>
		/// Only the app id is kept, and later requests check that it is set. The user id and
		/// security token are ignored, whereas SponsorPay's SDK identifies the user by that id.
		/// </summary>
		public void Start(string appId, string userId, string securityToken)
		{
			this.appId = appId;
		}

		public void EnableLogging(bool shouldEnableLogging)
		{
			logging = shouldEnableLogging;
		}

		void Later(string what, Action raise)
		{
			if (logging) Debug.Log("SponsorPay: " + what);
			if (appId == null) Host.Later(() => OnNativeExceptionReceived?.Invoke("SDK not started: " + what));
			else Host.Later(raise);
		}

		public void LaunchOfferWall(string currencyName)
		{
			Later("offerwall", () => OnOfferWallResultReceived?.Invoke("CLOSE_FINISHED"));
		}

		public void RequestNewCoins()
		{
			Later("request coins", () =>
			{
				double delta = deltaOfCoins;
				deltaOfCoins = 0;
				transactions++;
				OnDeltaOfCoinsReceived?.Invoke(delta, "transaction." + transactions);
			});
		}

		public void RequestBrandEngageOffers(string currencyName, bool queryVCS)
		{
			Later("request video", () =>
			{
				videoLoaded = true;
				OnBrandEngageRequestResponseReceived?.Invoke(true);
			});
		}

		public void StartBrandEngage()
		{
			string result = videoLoaded ? "CLOSE_FINISHED" : "ERROR";
			videoLoaded = false;
			Later("play video", () => OnBrandEngageResultReceived?.Invoke(result));
		}

		public void RequestInterstitialAds()
		{
			Later("request interstitial", () =>
			{
				interstitialLoaded = true;
				OnInterstitialRequestResponseReceived?.Invoke(true);
			});
		}

		public void ShowInterstitialAd()
		{
			bool loaded = interstitialLoaded;
			interstitialLoaded = false;
			Later("show interstitial", () =>
			{
				if (loaded) OnInterstitialStatusCloseReceived?.Invoke("CLOSED");
				else OnInterstitialStatusErrorReceived?.Invoke("No interstitial loaded");
			});
		}
	}
}

public class SponsorPayPluginMonoBehaviour : MonoBehaviour
{
	static SponsorPay.SponsorPayPlugin plugin;

	static SponsorPayPluginMonoBehaviour()
	{
		Host.Relaunched += () => plugin = null;
	}

	public static SponsorPay.SponsorPayPlugin PluginInstance
	{
		get { return plugin ?? (plugin = new SponsorPay.SponsorPayPlugin()); }
	}
}
