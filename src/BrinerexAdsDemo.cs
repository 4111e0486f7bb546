/*
 * Draws an on-screen test panel with Unity's immediate-mode GUI for the video, interstitial,
 * banner and A9 ad calls. Start initialises Yerdy, A9 and the Brinerex platform, finds the scene's
 * BrinerexVideoManager and subscribes to video, interstitial, MoPub and A9 events. Those event
 * handlers only store text in fields; OnGUI redraws everything from those fields, so a result
 * appears on the next repaint. A dialog flag replaces the whole panel with a message box until its
 * Ok button clears it. Rows are placed by a running y offset, and the panel is wrapped in a scroll
 * view when the screen is shorter than ContentHeight.
 */
using UnityEngine;
using BrinerexAds;


public class BrinerexAdsDemo : MonoBehaviour {

	private static readonly float ScrollBarWidth = 20;
	// The height of the whole layout, down to the A9 result label.
	private static readonly float ContentHeight = 1660;
	private static readonly float HorizontalMargin = 15;
	/// <summary>
	/// Computed once, at type initialization, from the screen width at that moment; a 1080 px wide
	/// screen gives 0.95 × (1080 − 30 − 20) = 978.5, and the value is not recomputed after a
	/// rotation.
	/// </summary>
	private static readonly float GuiRectWidth = 0.95f * (Screen.width - 2 * HorizontalMargin - ScrollBarWidth);
	/// <summary>
	/// Not readonly: drawTestUI overwrites this and the next value and highPadding on iOS every
	/// frame, and since they are static the smaller values also hold for any later instance.
	/// </summary>
	private static float GuiLabelHeight = 35;
	private static float GuiTapTargetHeight = 50;
	private static readonly float GuiRectSmallPadding = 10;
	private static readonly float GuiRectBigPadding = 15;
	private static readonly float HorizontalPadding = 10;
	private static float highPadding = 20;

	/// <summary>
	/// Set from the screen height in Start and again in OnGUI on an orientation change; drawTestUI
	/// reads it both to open and to close the scroll view.
	/// </summary>
	private bool showScrollView = true;
	private Vector2 scrollPosition = Vector2.zero;

	private BrinerexVideoManager brinerexVideos = null;

	/// <summary>
	/// Status texts shown beside the availability buttons; they change only when a button is
	/// tapped, not on every repaint.
	/// </summary>
	private string videosAvailableStatus = "Haven't checked";
	private string acVideosAvailableStatus = "Haven't checked";
	private string alVideosAvailableStatus = "Haven't checked";
	private string vungleVideosAvailableStatus = "Haven't checked";
	private string cbVideosAvailableStatus = "Haven't checked";

	private int currencyBalance = 0;
	/// <summary>
	/// Orientation seen at the last OnGUI, compared each frame to detect a rotation.
	/// </summary>
	private ScreenOrientation currentOrientation;
	private string credentialsToken = string.Empty;


	/// <summary>
	/// Name of the last MoPub interstitial and banner event; while null, the labels show only their
	/// prefix, since string concatenation treats null as empty.
	/// </summary>
	private string mopubCallback = null;
	private string mopubBannerCallback = null;

	/// <summary>
	/// Dialog state shared by VideoCompleted, InterstitialDismissed, the Show MoPub Interstitial
	/// button and drawDialogMessage; hideDialogOk removes the Ok button, so the dialog stays until
	/// a callback changes it.
	/// </summary>
	private string dialogTitle = null;
	private string dialogMessage = null;
	private bool showDialog = false;
	private bool hideDialogOk = false;

	private bool overrideCredentials = false;

	/// <summary>
	/// Last A9 event text, set by the three A9 handlers and shown under the A9 buttons.
	/// </summary>
	private string a9message = "";

	// Use this for initialization
	void Start () 
	{
		Yerdy.SetLogLevel(Yerdy.LogLevel.DEBUG);
		Yerdy.Init("YOUR_YERDY_PUBLISHER_KEY", null, null, null, null, null, null);

		string appId = "YOUR_AMAZON_APP_KEY";
		
		bool adTargeting = true;
		bool debugEnableConsoleLog = true;
		bool testing = true;
		Debug.Log ("======= Initializing Amazon A9 ads");
		AmazonAds.init(appId, adTargeting, debugEnableConsoleLog, testing);

		string platform = "GOOGLE";
		Debug.Log ("-------------------- USING PLATFORM " + platform + " --------------------");
		
		BrinerexAdLib.SetPlatform(BrinerexAds.Platform.GOOGLE);

		BrinerexInterstitialManager.interstitialDismissed += InterstitialDismissed;
		
		// Only a BrinerexVideoManager already in the scene is found; if none exists,
		// brinerexVideos stays null and every video button throws.
		brinerexVideos = FindObjectOfType(typeof(BrinerexVideoManager)) as BrinerexVideoManager;
		// The handler is attached to a static event, so this succeeds even when no manager was
		// found.
		BrinerexVideoManager.videoCompleted += VideoCompleted;
		
		// A scroll view is used only on screens shorter than the content.
		showScrollView = Screen.height < ContentHeight;
		currentOrientation = Screen.orientation;

		// Each MoPub interstitial and banner handler below records its own name in one of two
		// fields for the labels and logs it.
		MoPubAndroidManager.onInterstitialLoadedEvent += onInterstitialLoaded;
		MoPubAndroidManager.onInterstitialFailedEvent += onInterstitialFailed;
		MoPubAndroidManager.onInterstitialShownEvent += onInterstitialShown;
		MoPubAndroidManager.onInterstitialClickedEvent += onInterstitialClicked;
		MoPubAndroidManager.onInterstitialDismissedEvent += onInterstitialDismissed;
		
		MoPubAndroidManager.onAdLoadedEvent += onAdLoadedEvent;
		MoPubAndroidManager.onAdFailedEvent += onAdFailedEvent;
		MoPubAndroidManager.onAdClickedEvent += onAdClickedEvent;
		MoPubAndroidManager.onAdExpandedEvent += onAdExpandedEvent;
		MoPubAndroidManager.onAdCollapsedEvent += onAdCollapsedEvent;

		// The A9 handlers prefix the message with the kind of event and store it in a9message.
		AmazonAdListener.InterstitialAdLoaded += A9InterstitialAdLoaded;
		AmazonAdListener.InterstitialFailedToLoadAd += A9FailedToLoadAd;
		AmazonAdListener.InterstitialAdDismissed += A9InterstitialAdDismissed;
	}

	public void onInterstitialLoaded()
	{
		mopubCallback = "onInterstitialLoaded";
		Debug.Log("onInterstitialLoaded: ");
	}

	public void onInterstitialFailed()
	{
		mopubCallback = "onInterstitialFailed";
		Debug.Log("onInterstitialFailed: ");
	}

	public void onInterstitialShown()
	{
		mopubCallback = "onInterstitialShown";
		Debug.Log("onInterstitialShown: ");
	}

	public void onInterstitialClicked()
	{
		mopubCallback = "onInterstitialClicked";
		Debug.Log("onInterstitialClicked: ");
	}

	public void onInterstitialDismissed()
	{
		mopubCallback = "onInterstitialDismissed";
		Debug.Log("onInterstitialDismissed: ");
	}
	
	public void onAdLoadedEvent()
	{
		mopubBannerCallback = "onAdLoadedEvent";
		Debug.Log("onAdLoadedEvent: ");
	}
	
	public void onAdFailedEvent()
	{
		mopubBannerCallback = "onAdFailedEvent";
		Debug.Log("onAdFailedEvent: ");
	}
	
	public void onAdClickedEvent()
	{
		mopubBannerCallback = "onAdClickedEvent";
		Debug.Log("onAdClickedEvent: ");
	}
	
	public void onAdExpandedEvent()
	{
		mopubBannerCallback = "onAdExpandedEvent";
		Debug.Log("onAdExpandedEvent: ");
	}
	
	public void onAdCollapsedEvent()
	{
		mopubBannerCallback = "onAdCollapsedEvent";
		Debug.Log("onAdCollapsedEvent: ");
	}

	void OnGUI () {
		// Screen.height changes with a rotation, so the scroll decision is redone once per
		// orientation change instead of every frame.
		if (currentOrientation != Screen.orientation) {
			currentOrientation = Screen.orientation;
			showScrollView = Screen.height < ContentHeight;
		}

		drawTestUI();
	}

	/// <summary>
	/// Each Check method asks the manager once, keeps a text form of the answer for its label and
	/// returns the answer.
	/// </summary>
	private bool CheckVideoAvailability() {
		bool videosAvail = brinerexVideos.IsVideoAvailable();
		videosAvailableStatus = videosAvail ? "Video Available" : "No Video";
		return videosAvail;
	}
	
	private bool CheckACVideoAvailability() {
		bool videosAvail = brinerexVideos.IsVideoAvailableFrom(BrinerexVideoManager.VideoProvider.ADCOLONY);
		acVideosAvailableStatus = videosAvail ? "Video Available" : "No Video";
		return videosAvail;
	}
	
	private bool CheckALVideoAvailability() {
		bool videosAvail = brinerexVideos.IsVideoAvailableFrom(BrinerexVideoManager.VideoProvider.APPLOVIN);
		alVideosAvailableStatus = videosAvail ? "Video Available" : "No Video";
		return videosAvail;
	}
	
	private bool CheckVungleVideoAvailability() {
		bool videosAvail = brinerexVideos.IsVideoAvailableFrom(BrinerexVideoManager.VideoProvider.VUNGLE);
		vungleVideosAvailableStatus = videosAvail ? "Video Available" : "No Video";
		return videosAvail;
	}
	
	private bool CheckCBVideoAvailability() {
		bool videosAvail = brinerexVideos.IsVideoAvailableFrom(BrinerexVideoManager.VideoProvider.CHARTBOOST);
		cbVideosAvailableStatus = videosAvail ? "Video Available" : "No Video";
		return videosAvail;
	}
	
	private void StartVideo() {
		brinerexVideos.RequestVideo();
	}

	/// <summary>
	/// Opens the dialog with its Ok button, so a reward of 5 reads "Video Completed, reward = 5"
	/// until Ok is tapped.
	/// </summary>
	private void VideoCompleted(int amount) {
		showDialog = true;
		hideDialogOk = false;
		dialogTitle = "Video Completed";
		dialogMessage = "Video Completed, reward = " + amount;
		Debug.Log("BrinerexAdsDemo: " + dialogMessage);
	}

	/// <summary>
	/// Clearing hideDialogOk here brings back the Ok button that the Show MoPub Interstitial button
	/// hid.
	/// </summary>
	private void InterstitialDismissed()
	{
		showDialog = true;
		hideDialogOk = false;
		dialogTitle = "Interstitial Dismissed";
		dialogMessage = "Interstitial Dismissed";
		Debug.Log("BrinerexAdsDemo: " + dialogMessage);
	}

	private void drawTestUI() {
		// While the dialog is up, no panel button is drawn, so none of them can be tapped.
		if (showDialog) {
			drawDialogMessage();
		}
		else {
			float x = HorizontalMargin;
			float y = 10;
	
			if (showScrollView) {
				Rect screenFrame = new Rect(0, 0, Screen.width, Screen.height);
				// The content width leaves room for the vertical scroll bar that is always shown;
				// the height must stay at or above the final y of the layout, or the lower
				// buttons can no longer be reached.
				Rect scrollFrame = new Rect(0, 0, (float)Screen.width - ScrollBarWidth, ContentHeight);
				// The returned position is stored back so the scroll offset persists from one
				// repaint to the next.
				scrollPosition = GUI.BeginScrollView (screenFrame, scrollPosition, scrollFrame, false, true);
			}
			
			float labelWidth = GuiRectWidth / 2f - HorizontalPadding;

			// Set on the shared GUI.skin styles, so every label and button drawn after this uses
			// size 20.
			GUI.skin.label.fontSize = 20;
			GUI.skin.button.fontSize = 20;
			// Every row uses a fixed 250 px control width and a 50 px gap to the second column; on
			// iOS these become 200 and 20.
			labelWidth = 250;
			
			int hSpaceAmt = 50;
			
			// iOS gets a denser layout: each button row step shrinks from 2 × 50 + 20 = 120 to 2 ×
			// 25 + 5 = 55.
			if (BrinerexAds.BrinerexAdsPlatform.currentPlatform == BrinerexAds.Platform.IOS) {
				labelWidth = 200;
				hSpaceAmt = 20;
				GuiTapTargetHeight = 25;
				GuiLabelHeight = 25;
				highPadding = 5;
			}
			
			//---------------------------
			// VideoServiceEnabled from cloud, for reference
			//---------------------------
			
			GUI.Label (new Rect (x, y + (GuiLabelHeight / 2f), labelWidth*2, GuiLabelHeight), "Video Cloud enabled? ");
			x += labelWidth + HorizontalPadding;
			
			// fetch it
			bool vidSvcEnabled = FetchSettings.GetInstance.GetSetting<bool>(true, new string[] {"VideoSettings", "enabled"});
			GUI.Label (new Rect (x, y + (GuiLabelHeight / 2f), labelWidth, GuiLabelHeight), "" + vidSvcEnabled);
			
			//---------------------------
			// RequestVideos
			//---------------------------	
			x = HorizontalMargin;
			// Each row moves y down by two tap heights plus highPadding, and its controls are
			// drawn at y + GuiLabelHeight / 2; starting from y = 10, the first button row is at
			// 130 and is drawn at 147.5.
			y += GuiTapTargetHeight + GuiTapTargetHeight + highPadding;
			if (GUI.Button (new Rect (x, y + (GuiLabelHeight / 2f), labelWidth, GuiTapTargetHeight), "Videos available?")) 
			{
				CheckVideoAvailability();
			}
			x += labelWidth + HorizontalPadding;
			GUI.Label (new Rect (x, y + (GuiLabelHeight / 2f), labelWidth, GuiLabelHeight), videosAvailableStatus);
			
			//---------------------------
			// RequestVideos from AC
			//---------------------------

			x = HorizontalMargin;
			y += GuiTapTargetHeight + GuiTapTargetHeight + highPadding;
			if (GUI.Button (new Rect (x, y + (GuiLabelHeight / 2f), labelWidth, GuiTapTargetHeight), "AdColony Vid avail?")) {
				FlurryDemo.instance.logEvent("AdColonyVideoRequest");
				CheckACVideoAvailability();
			}
			x += labelWidth + HorizontalPadding;
			GUI.Label (new Rect (x, y + (GuiLabelHeight / 2f), labelWidth, GuiLabelHeight), acVideosAvailableStatus);
			
			x = HorizontalMargin;
			y += GuiTapTargetHeight + GuiTapTargetHeight + highPadding;
			if (GUI.Button (new Rect (x, y + (GuiLabelHeight / 2f), labelWidth, GuiTapTargetHeight), "Req AppLoving Vid")) 
			{
				FlurryDemo.instance.logEvent("AppLovinVideoRequest");
				brinerexVideos.RequestVideoFrom(BrinerexVideoManager.VideoProvider.APPLOVIN);
			}
			// The second-column button sits at x + labelWidth + hSpaceAmt = 15 + 250 + 50 = 315;
			// after x moves by labelWidth + HorizontalPadding, the status label lands at 275 + 250
			// + 50 + 50 = 625.
			if (GUI.Button (new Rect (x + labelWidth + hSpaceAmt, y + (GuiLabelHeight / 2f), labelWidth, GuiTapTargetHeight), "AppLoving Vid avail?")) 
			{
				CheckALVideoAvailability();
			}
			x += labelWidth + HorizontalPadding;
			GUI.Label (new Rect (x + labelWidth + hSpaceAmt + 50, y + (GuiLabelHeight / 2f), labelWidth, GuiLabelHeight), alVideosAvailableStatus);
			
			x = HorizontalMargin;
			y += GuiTapTargetHeight + GuiTapTargetHeight + highPadding;
			if (GUI.Button (new Rect (x, y + (GuiLabelHeight / 2f), labelWidth, GuiTapTargetHeight), "Req VUNGLE Vid")) 
			{
				FlurryDemo.instance.logEvent("VungleVideoRequest");
				brinerexVideos.RequestVideoFrom(BrinerexVideoManager.VideoProvider.VUNGLE);
			}
			if (GUI.Button (new Rect (x + labelWidth + hSpaceAmt, y + (GuiLabelHeight / 2f), labelWidth, GuiTapTargetHeight), "VUNGLE Vid avail?")) 
			{
				CheckVungleVideoAvailability();
			}
			x += labelWidth + HorizontalPadding;
			GUI.Label (new Rect (x + labelWidth + hSpaceAmt + 50, y + (GuiLabelHeight / 2f), labelWidth, GuiLabelHeight), vungleVideosAvailableStatus);
			
			x = HorizontalMargin;
			y += GuiTapTargetHeight + GuiTapTargetHeight + highPadding;
			if (GUI.Button (new Rect (x, y + (GuiLabelHeight / 2f), labelWidth, GuiTapTargetHeight), "Req CB Vid")) 
			{
				FlurryDemo.instance.logEvent("ChartboostVideoRequest");
				brinerexVideos.RequestVideoFrom(BrinerexVideoManager.VideoProvider.CHARTBOOST);
			}
			if (GUI.Button (new Rect (x + labelWidth + hSpaceAmt, y + (GuiLabelHeight / 2f), labelWidth, GuiTapTargetHeight), "CB Vid avail?")) 
			{
				CheckCBVideoAvailability();
			}
			x +=labelWidth + HorizontalPadding;
			GUI.Label (new Rect (x + labelWidth + hSpaceAmt + 50, y + (GuiLabelHeight / 2f), labelWidth, GuiLabelHeight), cbVideosAvailableStatus);
			
			//---------------------------
			// ShowVideo
			//---------------------------
			// RequestVideo
			x = HorizontalMargin;
			// The full-width video buttons step by two tap heights without highPadding and are
			// drawn at y itself; off iOS they sit at 710, 810, 910, 1010 and 1110.
			y += GuiTapTargetHeight + GuiTapTargetHeight;
			if (GUI.Button (new Rect (x, y, GuiRectWidth, GuiTapTargetHeight), "Request Video")) 
			{
				StartVideo();
			}

			y += GuiTapTargetHeight + GuiTapTargetHeight;
			if (GUI.Button (new Rect (x, y, GuiRectWidth, GuiTapTargetHeight), "AdColony Video")) 
			{
				brinerexVideos.ShowVideoFrom(BrinerexVideoManager.VideoProvider.ADCOLONY);
			}

			y += GuiTapTargetHeight + GuiTapTargetHeight;
			if (GUI.Button (new Rect (x, y, GuiRectWidth, GuiTapTargetHeight), "AppLovin Video")) 
			{
				brinerexVideos.ShowVideoFrom(BrinerexVideoManager.VideoProvider.APPLOVIN);
			}
			
			y += GuiTapTargetHeight + GuiTapTargetHeight;
			if (GUI.Button (new Rect (x, y, GuiRectWidth, GuiTapTargetHeight), "Vungle Video")) 
			{
				brinerexVideos.ShowVideoFrom(BrinerexVideoManager.VideoProvider.VUNGLE);
			}
			
			y += GuiTapTargetHeight + GuiTapTargetHeight;
			if (GUI.Button (new Rect (x, y, GuiRectWidth, GuiTapTargetHeight), "CB Video")) 
			{
				brinerexVideos.ShowVideoFrom(BrinerexVideoManager.VideoProvider.CHARTBOOST);
			}
			
			//---------------------------
			// Interstitial Buttons
			//---------------------------
			x = HorizontalMargin;
			y += GuiTapTargetHeight + GuiTapTargetHeight;
			// The Show button is in the third column, at x + 2 × (labelWidth + hSpaceAmt) = 615
			// off iOS, which leaves the middle column empty.
			if(GUI.Button(new Rect(x, y, labelWidth, 60), "Request Mopub Interstitial")) 
			{
				BrinerexInterstitialManager.RequestInterstital();
			}
			if(GUI.Button(new Rect(x + labelWidth + hSpaceAmt + labelWidth + hSpaceAmt, y, labelWidth, 60), "Show MoPub Interstitial")) 
			{
				bool isSuccess = BrinerexInterstitialManager.ShowInterstitial();
				Debug.Log("BrinerexInterstitialManager.ShowInterstitial() returned " + isSuccess);
				// Only a successful show opens the dialog, without its Ok button, so it stays up
				// until the InterstitialDismissed event restores the button.
				if(isSuccess) 
				{
					showDialog = true;
					hideDialogOk = true;
					dialogTitle = "Showing Interstitial...";
					dialogMessage = "Waiting for interstitialDismissed() callback";
				}
			}
			// Callback labels sit one tap height below their buttons, drawn at 1260 + 17.5 off
			// iOS.
			y += GuiTapTargetHeight;
			GUI.Label(new Rect(x, y + (GuiLabelHeight / 2f), 800, 80), "    Mopub Inter callback: " + mopubCallback);

			//---------------------------
			// Banner Buttons
			// ---------------------------
			x = HorizontalMargin;
			y += GuiTapTargetHeight + GuiTapTargetHeight;
			if(GUI.Button(new Rect(x, y, labelWidth, 60), "Create Mopub Banner")) 
			{
				string mopubBannerId = ApiKeys.Instance.MOPUB_BANNER_ID(Screen.currentResolution);
				Debug.Log("Using mopub banner ad unit id: " + mopubBannerId);
				BrinerexInterstitialManager.CreateBanner(false);
			}
			if(GUI.Button(new Rect(x + labelWidth + hSpaceAmt, y, labelWidth, 60), "Create MoPub Leaderboard")) 
			{
				BrinerexInterstitialManager.CreateLeaderboard(false);
			}

			// Destroy takes the third column, at 615 off iOS, the same slot as the Show buttons
			// above and below.
			if(GUI.Button(new Rect(x + labelWidth + hSpaceAmt + labelWidth + hSpaceAmt, y, labelWidth, 60), "Destroy MoPub Banner")) 
			{
				BrinerexInterstitialManager.DestroyBanner();
			}

			y += GuiTapTargetHeight;
			GUI.Label(new Rect(x, y + (GuiLabelHeight / 2f), 800, 80), "    Mopub Banner Callback: " + mopubBannerCallback);

			// ---------------------------
			// Amazon A9 Buttons
			// ---------------------------
			y = drawAmazonA9Buttons (x, y, labelWidth, hSpaceAmt);

			// Uses the same flag that decided BeginScrollView above; nothing in this method
			// changes it, so Begin and End stay paired.
			if (showScrollView) {
				GUI.EndScrollView ();
			}
		}
	}
	
	/// <summary>
	/// Uses GUILayout, so the box, message and button stack from the top of the screen without
	/// explicit rectangles.
	/// </summary>
	private void drawDialogMessage() {
		GUILayout.Box(dialogTitle); // draw title
		GUILayout.Label(dialogMessage); // draw message
		if(hideDialogOk == false) {
			// Tapping Ok clears all dialog fields, so the panel is drawn again on the next
			// repaint.
			if(GUILayout.Button("\n\nOk\n\n")) {
				showDialog = false;
				hideDialogOk = false;
				dialogMessage = string.Empty;
				dialogTitle = string.Empty;
			}
		}
	}

	private void A9InterstitialAdLoaded(string message) 
	{
		this.a9message = "Interstitial Loaded: " + message;
		Debug.Log("------- A9InterstitialAdLoaded: " + message);
	}

	private void A9FailedToLoadAd(string message) 
	{
		this.a9message = "Interstitial Load Failed: " + message;
		Debug.Log("------- A9FailedToLoadAd: " + message);
	}

	private void A9InterstitialAdDismissed(string message) 
	{
		this.a9message = "Interstital dismissed: " + message;
		Debug.Log("------- A9InterstitialAdDismissed: " + message);
	}

	/// <summary>
	/// Ignores the incoming x and restarts at the left margin. Off iOS, y arrives as 1410, the row
	/// is at 1510 and the label at 1560, drawn from 1577.5 to 1657.5, just inside ContentHeight =
	/// 1660; rows added below need a larger ContentHeight.
	/// </summary>
	private float drawAmazonA9Buttons(float x, float y, float buttonWidth, float buttonSpacing)
	{
		x = HorizontalMargin;
		y += GuiTapTargetHeight + GuiTapTargetHeight;
		if(GUI.Button(new Rect(x, y, buttonWidth, 60), "Request A9 Interstitial")) 
		{
			Debug.Log("Request interstitial from Amazon A9: ");
			int interstitialTimeout = 10 * 1000;
			AmazonAds.loadInterstitialAd(interstitialTimeout);
		}
	
		if(GUI.Button(new Rect(x + buttonWidth + buttonSpacing + buttonWidth + buttonSpacing, y, buttonWidth, 60), "Show A9 Interstitial")) 
		{
			AmazonAds.showInterstitialAd();
		}

		y += GuiTapTargetHeight;
		GUI.Label(new Rect(x, y + (GuiLabelHeight / 2f), 800, 80), "    A9 result: " + this.a9message);

		return y;
	}
}
