using UnityEngine;

public class ApplovinVideoHandler : AbstractVideoHandler {

	public delegate void ApplovinCompletedDelegate(int awarded);
	public static ApplovinCompletedDelegate videoCompleted = null;

	private const string NAME_IN_YERDY = "AppLovinVideo";

	private static ApplovinVideoHandler sharedInstance;
	public static ApplovinVideoHandler GetInstance
	{
		get { return sharedInstance; }
	}

	private static bool loggedRequest, loggedFill;
	
	/// <summary>
	/// Tracks the state reported by AppLovin events; it is false until LOADEDREWARDED arrives and
	/// resets on failure or display.
	/// </summary>
	private bool videoAvail = false;

	void Awake()
	{
		Debug.Log ("ApplovinVideoHandler.Awake()");
		if(sharedInstance != null)
		{
			GameObject.Destroy(this.gameObject);
			return;
		}
		
		//preserve our gameObject through scene loads
		DontDestroyOnLoad(this.gameObject);
		sharedInstance = this;

		Debug.Log ("Initialize AppLovin for videos");
		// init applovin and pre-load interstital ad
		// applovin is used here without MoPub waterfall and only to show videos
		Debug.Log ("ApplovinVideoHandler.Awake() - pre-load video interstitial");
		AppLovinInitialization.EnsureInitialized();
		// The rewarded ad is preloaded at startup so it can be available before the first request.
		AppLovin.LoadRewardedInterstitial();
	}

	void Start() {
		if (!loggedRequest && Application.internetReachability != NetworkReachability.NotReachable) {
			Debug.Log ("AppLovinVideo - Send yerdy log ad request");
			Yerdy.LogAdRequest (NAME_IN_YERDY);
			loggedRequest = true;
		}
	}

	public override void RequestVideo()
	{
		Debug.Log ("AppLovingVideoHandler - load rewarded interstitial");
		AppLovin.LoadRewardedInterstitial();
	}

	public override bool HasVideos()
	{
		LogAvailability ("Applovin video available: " + this.videoAvail);
		return this.videoAvail;
	}
	
	public override void ShowVideo() 
	{
		AppLovin.ShowRewardedInterstitial();
	}

	/// <summary>
	/// Receives string events from AppLovin; the event names are compared exactly except for the
	/// reward-info event.
	/// </summary>
	private void onAppLovinEventReceived(string ev)
	{
		Debug.Log ("ApplovinVideoHandler - received applovin event: " + ev);
		if (ev.Equals("LOADEDREWARDED")) {
			Debug.Log ("ApplovinVideoHandler - applovin interstitial loaded");
			if (loggedRequest && !loggedFill) {
				Yerdy.LogAdFill (NAME_IN_YERDY);
				loggedFill = true;
			}
			videoAvail = true;
		} else if (ev.Equals("LOADFAILED")) {
			Debug.Log ("ApplovinVideoHandler - applovin interstitial load failed");
			videoAvail = false;
		} else if (ev.Equals("DISPLAYEDINTER")) {
			Debug.Log ("ApplovinVideoHandler - displayed applovin interstitial");
			videoAvail = false;
		} else if (ev.Equals("REWARDAPPROVED")) {
			Debug.Log ("ApplovinVideoHandler - reward check says reward approved");
			// we don't know how much the user was rewarded, so don't say anything
		} else if (ev.Contains("REWARDAPPROVEDINFO")) {
			char[] charSeparators = new char[] {'|'};
			string[] rewardInfoArray = ev.Split(charSeparators);
			double amount = double.Parse(rewardInfoArray[1], System.Globalization.CultureInfo.InvariantCulture);
			string currencyName = rewardInfoArray[2];
			// The cast truncates the amount, so 2.9 awards 2; a null videoCompleted throws.
			videoCompleted.Invoke((int)amount);
		} else if (ev.Equals("REWARDOVERQUOTA")) {
			Debug.Log ("ApplovinVideoHandler - reward check says user over daily quote");
			// we don't know how much the user was rewarded, so don't say anything
		} else if (ev.Equals("REWARDREJECTED")) {
			Debug.Log ("ApplovinVideoHandler - reward check rejected the reward");
			// we don't know how much the user was rewarded, so don't say anything
		}  else if (ev.Equals("REWARDTIMEOUT")) {
			Debug.Log ("ApplovinVideoHandler - reward check timed out");
			// we don't know how much the user was rewarded, so don't say anything
		}
	}

}
