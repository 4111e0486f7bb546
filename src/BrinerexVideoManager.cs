/*
 * Chooses an ad provider for rewarded and non-rewarded videos, preloads them, and forwards
 * completion events to static callbacks. Start registers the handler and its events, then requests
 * videos a frame later. Availability and show calls walk GetVideoOrder and use the first usable
 * handler with a prepared video. Rewards flow from FyberHandler.videoCompleted to videoCompleted,
 * and interstitial finishes flow to videoInterstitialFinished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BrinerexAds;
using System;


public class BrinerexVideoManager : MonoBehaviour {
	/// <summary>
	/// The int comes straight from the handler: 1 when the video finished with a reward, 0
	/// otherwise.
	/// </summary>
	public delegate void VideoCompletedDelegate(int awarded);

	/// <summary>
	/// PlayerPrefs key under which ShowVideoInternal stores the name of the provider whose video
	/// was last shown.
	/// </summary>
	private const string LastNetworkPrefsKey = "BrinerexVideoManager.LastNetwork";

	public enum VideoProvider { ADCOLONY, APPLOVIN, VUNGLE, CHARTBOOST, FYBER }

	public static BrinerexVideoManager instance;

	FyberHandler fyberHandler;

	static Action nn;

	public static VideoCompletedDelegate videoCompleted;
	/// <summary>
	/// Starts as an empty delegate so the forwarding lambda in Start can invoke it without a null
	/// check; listeners add themselves with +=.
	/// </summary>
	public static Action videoInterstitialFinished = ()=>{};
	
	/// <summary>
	/// nameToHandler is keyed by the names GetVideoOrder returns and drives all availability and
	/// show decisions. typeToHandler serves only the per-provider calls, and Start registers the
	/// Fyber handler there only under ADCOLONY.
	/// </summary>
	Dictionary<string, AbstractVideoHandler> nameToHandler = new Dictionary<string, AbstractVideoHandler>();
	Dictionary<VideoProvider, AbstractVideoHandler> typeToHandler = new  Dictionary<VideoProvider, AbstractVideoHandler>();

	/// <summary>
	/// A second manager destroys its whole GameObject and stops, so instance keeps pointing at the
	/// first one, which survives scene loads.
	/// </summary>
	void Awake() 
	{
		if(instance != null)
		{
			Destroy(gameObject);
			return;
		}
		
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	IEnumerator Start() 
	{ 
		// Reuses a FyberHandler already on this GameObject or adds one. The handler's Awake runs
		// during AddComponent, so its plugin setup is done before the subscriptions below.
		fyberHandler = gameObject.GetComponent<FyberHandler>();
		if(fyberHandler == null)
		{
			fyberHandler = gameObject.AddComponent<FyberHandler>();
		}
		FyberHandler.videoCompleted += VideoCompleted;
		
		nameToHandler.Add("Fyber", fyberHandler);
		typeToHandler.Add(VideoProvider.ADCOLONY, fyberHandler);

		foreach(AbstractVideoHandler avh in new[] { fyberHandler }) {
			avh.NonRewardedVideoFinishedPlaying += delegate() {
				videoInterstitialFinished();
			};
		}

		// The first preload waits one frame, after the registries above are filled.
		yield return null;
		RequestVideo();
	}
	
	public bool IsVideoAvailable() {
		return IsVideoAvailableInternal(true);
	}
	
	public bool IsVideoInterstitialAvailable() {
		return IsVideoAvailableInternal(false);
	}

	/// <summary>
	/// Start must have filled nameToHandler, since every name from GetVideoOrder is looked up with
	/// the indexer, which throws on a missing key. Offline, or with the VideoSettings enabled flag
	/// false, it returns false without asking any handler.
	/// </summary>
	bool IsVideoAvailableInternal(bool rewarded) {
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			return false;
		}
		if (FetchSettings.GetInstance.GetSetting<bool>(true, "VideoSettings", "enabled")) {
			List<string> order = GetVideoOrder();
			foreach (string providerName in order) {
				AbstractVideoHandler handler = nameToHandler[providerName];

				if (handler.CanBeUsed) {
					if (rewarded && handler.HasVideos()) {
						return true;
					}
					if (!rewarded && handler.SupportsNonRewardedVideos() && handler.HasNonRewardedVideos()) {
						return true;
					}
				}
			}
		}
		return false;
    }
	
	public bool ShowVideo() {
		return ShowVideoInternal(true);
	}
	
	
	public bool ShowInterstitialVideo() {
		return ShowVideoInternal(false);
	}

	/// <summary>
	/// Returns true as soon as a show is requested from the first usable provider with a prepared
	/// video. Completion is reported later through the callbacks, not through this result.
	/// </summary>
	bool ShowVideoInternal(bool rewarded) {
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			return false;
		}

		List<string> order = GetVideoOrder();
		Func<AbstractVideoHandler, string> status = vh => {
			if (!vh.SupportedOnCurrentPlatform) {
				return "*Platform Not Supported*";
			}
			if (!vh.ApiKeysConfigured) {
				return "*No API keys*";
			}
			if (!rewarded && !vh.SupportsNonRewardedVideos()) {
				return "*Non-rewarded video not supported*";
			}
			return rewarded ? vh.HasVideos().ToString() : vh.HasNonRewardedVideos().ToString();
		};

		Debug.Log ("BrinerexVideoManager - video order: " + string.Join(", ", order.ToArray()));

		foreach (string providerName in order) {
			if (!nameToHandler[providerName].CanBeUsed) continue;
			if (!rewarded && !nameToHandler[providerName].SupportsNonRewardedVideos()) continue;

			if (rewarded && nameToHandler[providerName].HasVideos() 
			    || !rewarded && nameToHandler[providerName].HasNonRewardedVideos()) {
				Debug.Log("BrinerexVideoManager - ShowVideoInterna - showing video by provider " + providerName);
				if (rewarded) {
					nameToHandler[providerName].ShowVideo();
				}
				else {
					nameToHandler[providerName].ShowNonRewardedVideo();
				}
				PlayerPrefs.SetString(LastNetworkPrefsKey, providerName);
				return true;
			}
			
			Debug.Log("BrinerexVideoManager - ShowVideoInterna - provider " + providerName + " has no videos");
		}
		return false;
	}
	
	[Obsolete("No need for this anymore, now that video interstitials are supported!!")]
	public void ShowVideoFrom(VideoProvider provider) {		
		typeToHandler[provider].ShowVideo();
	}

	public bool IsVideoAvailableFrom(VideoProvider provider) {
		AbstractVideoHandler handler;
		return typeToHandler.TryGetValue(provider, out handler) && handler.HasVideos();
	}
	
	/// <summary>
	/// Preloads whatever is missing. A rewarded request needs API keys and no prepared video, while
	/// a non-rewarded request is checked only against support and an existing interstitial, not the
	/// keys.
	/// </summary>
	public void RequestVideo() {
		foreach(AbstractVideoHandler avh in new[] { fyberHandler }) {
			if (avh.ApiKeysConfigured && !avh.HasVideos()) {
				avh.RequestVideo();
			}
			if (avh.SupportsNonRewardedVideos() && !avh.HasNonRewardedVideos()) {
				avh.RequestNonRewardedVideo();
			}
		}
	}
	
	public void RequestVideoOnly() {
		foreach(AbstractVideoHandler avh in new[] { fyberHandler }) {
			if (avh.ApiKeysConfigured && !avh.HasVideos()) {
				avh.RequestVideo();
			}
			else if (avh.ApiKeysConfigured == false) {
				Debug.Log(((MonoBehaviour)avh).name + ": api keys not configured");
			}
			else if (avh.HasVideos()) {
				Debug.Log(((MonoBehaviour)avh).name + ": already has rewarded video");
			}
		}
	}

	public void RequestNonRewardedOnly() {
		foreach(AbstractVideoHandler avh in new[] { fyberHandler }) {
			if (avh.SupportsNonRewardedVideos() && !avh.HasNonRewardedVideos()) {
				avh.RequestNonRewardedVideo();
			}
			else if (avh.SupportsNonRewardedVideos() == false) {
				Debug.Log(((MonoBehaviour)avh).name + ": doesn't support non rewarded videos");
			}
			else if (avh.HasNonRewardedVideos()) {
				Debug.Log(((MonoBehaviour)avh).name + ": already has non rewarded video");
			}
		}
	}

	#pragma warning disable

	[Obsolete("No need for this anymore, now that video interstitials are supported!!")]
	public void RequestVideoFrom(VideoProvider provider) {
        if (provider == VideoProvider.FYBER)
        {
            fyberHandler.RequestVideo();
        }
	}
	#pragma warning restore

	public void CheckForRewards() {
	}
	
	private List<string> GetVideoOrder() {
		List<string> videoOrder = new List<string>() ;
		videoOrder.Add("Fyber");
		return videoOrder;
	}
		
	void VideoCompleted(int awarded) {
		videoCompleted(awarded);
	}
}
