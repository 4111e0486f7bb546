/*
 * Wraps the SponsorPay plugin as a video handler for rewarded videos and interstitials. Awake sets
 * up a single persisting instance, starts the plugin with the Android keys and subscribes to its
 * callbacks. Those callbacks set the videoAvailable and nonRewardedAvailable flags that HasVideos
 * and HasNonRewardedVideos report. Showing clears the matching flag and schedules a fresh request
 * two seconds later. Rewarded results go out through the static videoCompleted delegate and
 * interstitial closes through FinishedNonRewardedVideo, while requests and fills are reported to
 * Yerdy at most once per session each.
 */
using UnityEngine;
using SponsorPay;

public class FyberHandler : AbstractVideoHandler {
    /// <summary>
    /// Placement names under which requests and fills are reported to Yerdy.
    /// </summary>
    const string NAME_IN_YERDY = "FyberVideo";
    const string NAME_IN_YERDY_NON_REWARDED = "FyberVideoInterstitial";

    public delegate void FyberCompletedDelegate(int awarded);

	/// <summary>
	/// Receives 1 or 0 from OnMBEResultReceived. It is invoked without a null check, so a
	/// subscriber must be attached before a rewarded video completes.
	/// </summary>
	public static FyberCompletedDelegate videoCompleted = null;

    private static FyberHandler sharedInstance;

	public static FyberHandler GetInstance
    {
        get { return sharedInstance; }
    }
	
	public override bool SupportedOnCurrentPlatform {
		get { return true; }
	}
	
	/// <summary>
	/// Reads only the Android app id and security token, whatever the platform, and both must be
	/// non-empty.
	/// </summary>
	public override bool ApiKeysConfigured {
		get { return (!string.IsNullOrEmpty(ApiKeys.Instance.SPONSORPAY_APP_ID_ANDROID) && !string.IsNullOrEmpty(ApiKeys.Instance.SPONSORPAY_SECURITY_TOKEN_ANDROID)); }
	}

    private string appId = string.Empty;
    private string securityToken = string.Empty;

    private SponsorPayPlugin sponsorPayPlugin;

    /// <summary>
    /// These four flags are static, so each report goes out at most once per app session even if
    /// the handler is recreated. A fill is reported only after its request has been.
    /// </summary>
    static bool loggedRequest;
    static bool loggedFill;
    static bool loggedNonRewardedRequest;
    static bool loggedNonRewardedFill;
    bool videoAvailable;
    bool nonRewardedAvailable;

	void Awake()
	{
        Debug.Log("FyberHandler.Awake()");

        sponsorPayPlugin = SponsorPayPluginMonoBehaviour.PluginInstance;

		// The plugin is fetched before this duplicate check, and a duplicate destroys its whole
		// GameObject, including any other components on it.
		if (sharedInstance != null)
        {
			Destroy(this.gameObject);
            return;
        }

		DontDestroyOnLoad(this.gameObject);
		sharedInstance = this;

        // Without usable keys the plugin is neither started nor subscribed, so no callbacks arrive
        // and both availability flags stay false.
        if (!this.CanBeUsed)
        {
            Debug.LogWarning("BrinerexAds - Not configured/supported... disabling.");
            return;
        }

        // Connect with SponsorPay
        appId = ApiKeys.Instance.SPONSORPAY_APP_ID_ANDROID;
        securityToken = ApiKeys.Instance.SPONSORPAY_SECURITY_TOKEN_ANDROID;
        Debug.LogWarning("BrinerexAds - using appId: " + appId);
        Debug.LogWarning("BrinerexAds - using securityToken: ***");
        sponsorPayPlugin.Start(appId, null, securityToken);
        sponsorPayPlugin.EnableLogging(true);

        // Register to listen to the SponsorPayManager's MBE callbacks:
        sponsorPayPlugin.OnNativeExceptionReceived += this.OnNativeExceptionReceivedFromSDK;
        sponsorPayPlugin.OnBrandEngageRequestResponseReceived += this.OnSPBrandEngageResponseReceived;
        sponsorPayPlugin.OnBrandEngageRequestErrorReceived += this.OnSPBrandEngageErrorReceived;
        sponsorPayPlugin.OnBrandEngageResultReceived += this.OnMBEResultReceived;

        // Register to listen to the SponsorPayManager's Interstitial callbacks:
        sponsorPayPlugin.OnInterstitialRequestResponseReceived += this.OnSPInterstitialResponseReceived;
        sponsorPayPlugin.OnInterstitialRequestErrorReceived += this.OnSPInterstitialErrorReceived;
        sponsorPayPlugin.OnInterstitialStatusCloseReceived += this.OnSPInterstitialClosed;
        sponsorPayPlugin.OnInterstitialStatusErrorReceived += this.OnSPInterstitialClosedError;
	}

	private void Start() 
	{
		Debug.Log("[FyberHandler] - Start()");
		
		if (!this.CanBeUsed)
		{
			return;
		}
	}

    public void OnNativeExceptionReceivedFromSDK(string message)
    {
        Debug.LogError("[FyberHandler] -  OnNativeExceptionReceivedFromSDK: " + message);
    }

    /// <summary>
    /// Each response overwrites videoAvailable, so a no-offers reply clears a flag set by an
    /// earlier one.
    /// </summary>
    public void OnSPBrandEngageResponseReceived(bool offersAvailable)
    {
        Debug.Log("[FyberHandler] -  OnSPBrandEngageResponseReceived, offersAvailable: " + offersAvailable);

        if (offersAvailable)
        {
            this.LogVideoFill();
            this.videoAvailable = true;
        }
        else
        {
            this.videoAvailable = false;
        }
    }

    public void OnSPBrandEngageErrorReceived(string message)
    {
        Debug.LogError("[FyberHandler] -  OnSPBrandEngageErrorReceived: " + message);
    }

    public void OnMBEResultReceived(string message)
    {
        Debug.Log("[FyberHandler] -  OnMBEResultReceived: " + message);

        // Only the CLOSE_FINISHED result counts as earned and passes 1; every other result passes
        // 0.
        if (message == "CLOSE_FINISHED")
        {
            Debug.Log("[FyberHandler] -  report video completed and reward earned");
            FyberHandler.videoCompleted(1);
        }
        else
        {
            Debug.Log("[FyberHandler] -  report video completed and reward not earned");
            FyberHandler.videoCompleted(0);
        }
    }

    public void OnSPInterstitialResponseReceived(bool adsAvailable)
    {
        Debug.Log("[FyberHandler] -  OnSPInterstitialResponseReceived, adsAvailable: " + adsAvailable);

        if (adsAvailable)
        {
            this.nonRewardedAvailable = true;
            this.LogNonRewardedFill();
        }
        else
        {
            this.nonRewardedAvailable = false;
        }
    }

    public void OnSPInterstitialErrorReceived(string error)
    {
        Debug.LogError("[FyberHandler] -  OnSPInterstitialErrorReceived: " + error);
    }

    /// <summary>
    /// A normal close and a close error both end the interstitial through FinishedNonRewardedVideo,
    /// which raises NonRewardedVideoFinishedPlaying.
    /// </summary>
    public void OnSPInterstitialClosed(string closeReason)
    {
        Debug.Log("[FyberHandler] -  OnSPInterstitialClosed: " + closeReason);

        FinishedNonRewardedVideo();
    }

    public void OnSPInterstitialClosedError(string errorMessage)
    {
        Debug.LogError("[FyberHandler] -  OnSPInterstitialClosedError: " + errorMessage);

        FinishedNonRewardedVideo();
    }

    public override void RequestVideo()
    {
        Debug.Log ("[FyberHandler] - RequestVideo...");

        LogVideoRequest();
        sponsorPayPlugin.RequestBrandEngageOffers(null, true);
    }

    public override void RequestNonRewardedVideo()
    {
        Debug.Log("[FyberHandler] - RequestNonRewardedVideo...");

        LogNonRewardedRequest();
        sponsorPayPlugin.RequestInterstitialAds();
    }
    
    public override bool HasVideos()
    {
        return this.videoAvailable;
    }
    
    /// <summary>
    /// The flag is cleared when the show starts, so HasVideos reports false until the next response
    /// arrives.
    /// </summary>
    public override void ShowVideo()
    {
        if (this.videoAvailable)
        {
            Debug.Log("[FyberHandler] - ShowVideo...");
            sponsorPayPlugin.StartBrandEngage();
            this.videoAvailable = false;
        }
        else
        {
            Debug.LogError("[FyberHandler] -  can't show video, none available");
        }

        // A new request is scheduled two seconds later even when nothing was shown. Cancelling
        // first means calls at 0 s and 1 s produce a single request at 3 s.
        this.CancelInvoke("DelayNextVideoRequest");
        this.Invoke("DelayNextVideoRequest", 2f);
    }

    public override bool SupportsNonRewardedVideos()
    {
        return true;
    }
    
    public override bool HasNonRewardedVideos()
    {
        return this.nonRewardedAvailable;
    }
    
    public override void ShowNonRewardedVideo()
    {
        if (this.nonRewardedAvailable)
        {
            Debug.Log("[FyberHandler] -  ShowNonRewardedVideo...");
            sponsorPayPlugin.ShowInterstitialAd();
            this.nonRewardedAvailable = false;
        }
        else
        {
            Debug.LogError("[FyberHandler] -  Can't show nonrewarded, non available...");
        }

        this.CancelInvoke("DelayNextInterstitialRequest");
        this.Invoke("DelayNextInterstitialRequest", 2f);
    }
	
    private void DelayNextVideoRequest()
    {
        this.RequestVideo();
    }

    private void DelayNextInterstitialRequest()
    {
        this.RequestNonRewardedVideo();
    }

    /// <summary>
    /// Offline it returns without setting the flag, so the first request made while online is the
    /// one reported.
    /// </summary>
    private void LogVideoRequest() {
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			return;
		}
		if (!loggedRequest) {
			loggedRequest = true;
			Yerdy.LogAdRequest(NAME_IN_YERDY);
		}
	}
	
	private void LogVideoFill() {
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			return;
		}
		// Requires loggedRequest, so a fill arriving before any request was reported is skipped.
		// After one report, the flag blocks the rest.
		if (!loggedFill && loggedRequest) {
			loggedFill = true;
			Yerdy.LogAdFill(NAME_IN_YERDY);
		}
	}
	
	private void LogNonRewardedRequest() {
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			return;
		}
		if (!loggedNonRewardedRequest) {
			loggedNonRewardedRequest = true;
			Yerdy.LogAdRequest(NAME_IN_YERDY_NON_REWARDED);
		}
	}
	
	private void LogNonRewardedFill() {
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			return;
		}
		// The same rule applies to interstitials: the fill is reported once, and only after the
		// interstitial request was reported.
		if (!loggedNonRewardedFill && loggedNonRewardedRequest) {
			loggedNonRewardedFill = true;
			Yerdy.LogAdFill(NAME_IN_YERDY_NON_REWARDED);
		}
	}
}
