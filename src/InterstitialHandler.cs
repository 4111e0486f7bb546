/*
 * Decides whether an interstitial may be shown at game over and runs it through GameOverAdRunner.
 * ShouldShowAds combines remote settings with a saved launch count, the time since the last ad,
 * the no-ads purchase and network reachability. RunAds waits for the runner to finish and resets
 * the ad timer only on success. The launch count grows on each Awake and on each resume after more
 * than fifteen minutes in the background.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InterstitialHandler : MonoBehaviour {
	private const string LAUNCH_COUNT_KEY = "InterstitialHandler_LaunchCount";
	private const string SETTINGS_JSON_OBJ = "InterstitialSettings";
	private const string SETTINGS_ADS_ENABLED = "enabled";
	private const string SETTINGS_LAUNCHES_BEFORE_ADS = "launchesBeforeAds";
	private const string SETTINGS_TIME_BETWEEN_ADS = "timeBetweenAds";
	private static InterstitialHandler instance;

	public static InterstitialHandler Instance {
		get {
			return instance;
		}
	}
	
	[SerializeField] private GameOverAdRunner adRunner;
	
	private float lastAdShow;
	/// <summary>
	/// Null until the first pause, so a resume with no recorded pause never counts as a launch.
	/// </summary>
	private float? lastPause;
	
	void Awake() {
		if(GamePlatform.app_platform == "iOS") {
			BrinerexAdLib.SetPlatform(BrinerexAds.Platform.IOS);	
		}
		if(GamePlatform.app_platform == "Google") {
			BrinerexAdLib.SetPlatform(BrinerexAds.Platform.GOOGLE);	
		}
		if(GamePlatform.app_platform == "Amazon") {
			BrinerexAdLib.SetPlatform(BrinerexAds.Platform.AMAZON);	
		}

		instance = this;
		
		IncrementLaunchCount();
		// Treating startup as the last ad makes the first ad wait for timeBetweenAds, which is 120
		// seconds by default.
		lastAdShow = Time.realtimeSinceStartup;
		DontDestroyOnLoad(this);
	}
	
	void OnApplicationPause(bool paused) {
		if(paused) {
			lastPause = Time.realtimeSinceStartup;
		}
		else if(lastPause.HasValue && (Time.realtimeSinceStartup - lastPause.Value) > (60 * 15)) {
			// If app resumed after 15 minutes, then increment app launch count
			IncrementLaunchCount();
		}
	}
	
	void Start() {
		
		// This is an assignment, not +=, so it replaces any earlier dismissal handler.
		BrinerexInterstitialManager.interstitialDismissed = InterstitialDismissed;
	}
	
	private void InterstitialDismissed() {
		// The next interstitial is requested as soon as one closes, so one can be ready at the
		// next game over.
		BrinerexInterstitialManager.RequestInterstital();	
	}
	
	public bool ShouldShowAds() {
		FetchSettings settings = FetchSettings.GetInstance;
		
		bool enabled = settings.GetSetting<bool>(true, SETTINGS_JSON_OBJ, SETTINGS_ADS_ENABLED);
		// With the default of 2, the first launch has count 1 and shows no ads; the second launch
		// has count 2 and passes this check.
		int launchesBeforeAds = settings.GetSetting<int>(2, SETTINGS_JSON_OBJ, SETTINGS_LAUNCHES_BEFORE_ADS);
		float timeBetweenAds = settings.GetSetting<float>(120.0f, SETTINGS_JSON_OBJ, SETTINGS_TIME_BETWEEN_ADS);
		
		if(!enabled) {
			Debug.Log("Ads not enabled");
			return false;
		}
		
		int launchCount = GetLaunchCount();
		if(launchCount < launchesBeforeAds) {
			Debug.Log("Not enough launches before ads, had " + launchCount + ", need " + launchesBeforeAds);
			return false;
		}
		
		// For example, with the last ad at 100 s and the time now 180 s, the gap is 80, which is
		// under 120, so no ad is shown.
		if(Mathf.Abs(lastAdShow - Time.realtimeSinceStartup) < timeBetweenAds) {
			Debug.Log("Not enough time since last ad, need " + timeBetweenAds + " is " + Mathf.Abs(lastAdShow - Time.realtimeSinceStartup));
			return false;
		}
		
		if(InventoryManager.instance.IsNoAdsPurchased()) {
			Debug.Log("No ads is purchased");
			return false;
		}
		
		// Don't show ads if no internet is available
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			Debug.Log("No ads cause no internet");
			return false;
		}
		
		return true;
	}
	
	public IEnumerator RunAds() {
		Debug.Log("InterstitialHandler.RunAds()");
		adRunner.Run();
		
		// Checked once per frame until the runner's loop clears Running.
		while(adRunner.Running) {
			yield return null;
		}
		
		if(adRunner.LastResult == AdStatus.Success) {
			lastAdShow = Time.realtimeSinceStartup;
		}
	}
	
	private void IncrementLaunchCount() {
		int launchCount = KeychainPrefs.GetInt(LAUNCH_COUNT_KEY, 0);
		launchCount++;
		
		KeychainPrefs.SetInt(LAUNCH_COUNT_KEY, launchCount);
	}
	
	private int GetLaunchCount() {
		return KeychainPrefs.GetInt(LAUNCH_COUNT_KEY, 0);
	}
}
