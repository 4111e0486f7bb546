/*
 * Exposes AdColony's rewarded (V4VC) video zone through AbstractVideoHandler as one instance that
 * survives scene loads. Awake keeps the first instance, configures AdColony and subscribes to its
 * result and availability events. Start logs one Yerdy ad request when the network is reachable,
 * and a later availability event logs one fill. OnV4VCResult hands the reward, or 0, to the static
 * videoCompleted delegate.
 */
using UnityEngine;
public class AdColonyHandler : AbstractVideoHandler {

	public delegate void AdColonyCompletedDelegate(int awarded);
	public static AdColonyCompletedDelegate videoCompleted = null;

	private const string NAME_IN_YERDY = "AdColonyVideo";

	private static AdColonyHandler sharedInstance;
	public static AdColonyHandler GetInstance
	{
		get { return sharedInstance; }
	}

	/// <summary>
	/// Static, so request and fill are each logged at most once per run, whatever instances come
	/// and go.
	/// </summary>
	private static bool loggedRequest, loggedFill;

	void Awake()
	{
		Debug.Log ("AdColonyHandler.Awake()");
		// A later instance removes itself before configuring AdColony or subscribing, so each
		// event reaches one handler.
		if(sharedInstance != null)
		{
			GameObject.Destroy(this.gameObject);
			return;
		}
		
		//preserve our gameObject through scene loads
		DontDestroyOnLoad(this.gameObject);
		sharedInstance = this;

		Debug.Log ("AdColonyHandler.Awake - api key:" + ApiKeys.Instance.AD_COLONY_APP_ID + ", zone id: " + ApiKeys.Instance.AD_COLONY_ZONE_ID);
		// AC Init - be sure to pass in your very own app/zone ids that are valid for your app
		AdColony.Configure(BrinerexAds.BrinerexAdsPlatform.getAppVersion(), ApiKeys.Instance.AD_COLONY_APP_ID, new string[] { ApiKeys.Instance.AD_COLONY_ZONE_ID });
		AdColony.OnV4VCResult += OnV4VCResult;
		AdColony.OnAdAvailabilityChange += OnAdAvailabilityChange;
	}

	void Start() {
		if (!loggedRequest && Application.internetReachability != NetworkReachability.NotReachable) {
			Debug.Log ("AdColonyVideo - Send yerdy log ad request");
			Yerdy.LogAdRequest (NAME_IN_YERDY);
			loggedRequest = true;
		}
	}

	// not implemented
	public override void RequestVideo()
	{
	}

	public override bool HasVideos()
	{
		LogAvailability ("AdColonyHandler.hasVideos -> IsVideoAvailable = " + AdColony.IsVideoAvailable (ApiKeys.Instance.AD_COLONY_ZONE_ID) + ", IsV4VCAvailable = " + AdColony.IsV4VCAvailable (ApiKeys.Instance.AD_COLONY_ZONE_ID));
		return AdColony.IsVideoAvailable (ApiKeys.Instance.AD_COLONY_ZONE_ID) && AdColony.IsV4VCAvailable (ApiKeys.Instance.AD_COLONY_ZONE_ID);
	}
	
	public override void ShowVideo() 
	{
		AdColony.ShowV4VC(false);
	}
	
	void OnV4VCResult(bool success, string name, int amount)
	{
		Debug.Log("AdColonyHandler - OnV4VCResult, success: " + success + ", name: " + name + ", amount: " + amount);
		// A successful result with amount 3 passes 3; a failure, or an amount of 0 or less, passes
		// 0.
		if (success && amount > 0) {
			videoCompleted.Invoke(amount);
		} else {
			videoCompleted.Invoke(0);
		}
	}

	void OnAdAvailabilityChange (bool available, string zoneId) {
		// A fill counts only after Start has logged a request; the zone id is not compared.
		if (available && loggedRequest && !loggedFill) {
			Debug.Log ("Send yerdy log ad fill");
			Yerdy.LogAdFill (NAME_IN_YERDY);
			loggedFill = true;
		}
	}	
}
