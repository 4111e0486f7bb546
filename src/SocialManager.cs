/*
 * Connects the game to Facebook and Twitter through the Prime31 plugins and turns their callbacks
 * into game actions. A single instance subscribes to the plugins' static events in OnEnable. Each
 * share, gift or invite request first passes CheckInternetConnection. With a valid session it acts
 * at once; otherwise it stores a callback in onFbConnect and starts login through PromptFbConnect.
 * When the session opens, facebookLogin runs that callback, grants the one-time connect reward and
 * runs actionOnLogin; once the app access token arrives it loads friends and the user's profile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Prime31;

public class SocialManager : MonoBehaviour 
{
	public delegate void FbConnectSuccess();
	public delegate void FbLogoutSuccess();
	public delegate void TweetSuccess();
	/// <summary>
	/// Set by the first Awake; later copies destroy themselves, so other code reaches this
	/// component only through this field.
	/// </summary>
	public static SocialManager instance;

	/// <summary>
	/// Run by facebookLogin on every session-opened event. PromptFbConnect replaces it and nothing
	/// in this class clears it, so it fires again on later logins until it is replaced.
	/// </summary>
	public FbConnectSuccess onFbConnect;
	/// <summary>
	/// Set by DoFacebookLogin(action), possibly to null, and run by facebookLogin after the
	/// first-connect reward step.
	/// </summary>
	System.Action actionOnLogin = null;
	public FbLogoutSuccess onFbLogout;
	public TweetSuccess onTweet;

	[HideInInspector]
	public FBScoreManager scoreManager;

	public string myFbID;

	public string myFbName;

	public FBConnectScreen fbConnectScreen;

	public Dialog dialog;

	/// <summary>
	/// File name that DoUnlockShare appends to GameParameters.bearImgURLBase; it must be set before
	/// ShareUnlockBear is called.
	/// </summary>
	public string imgNameToShare = null;

	/// <summary>
	/// Captured by ShareWeaponLevelUp so DoLevelUpShare can read them later, even when it only runs
	/// as the login callback.
	/// </summary>
	public string weaponLevelUpShared = null;
	public int weaponLvl = 0;
	/// <summary>
	/// Score captured by ShareHighScore for DoHighScoreShare, which may run only after login
	/// completes.
	/// </summary>
	public int highScore = 0;
	private bool isEditorConnected = false;

	
	public FacebookFriendsManager friendsManager;
	
	/// <summary>
	/// Pairs a friend's uid with a display name; friendList stores these keyed by uid.
	/// </summary>
	public class FriendDetails
	{
		public string uid;
		public string friendName;
	}
	
	// Mapping your friend's uid's to their name
	private Dictionary<string, FriendDetails> friendList = new Dictionary<string, FriendDetails>();
	
	/// <summary>
	/// Keeps a single instance: a duplicate destroys its GameObject before it can add a second
	/// FBScoreManager or call FacebookCombo.init again.
	/// </summary>
	void Awake ()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}
		
		instance = this;
		
		scoreManager = gameObject.AddComponent<FBScoreManager>();
		
		FacebookCombo.init();
	}
	void Start () 
	{  	
	
		
	}
	
	/// <summary>
	/// Removes exactly the handlers that OnEnable adds. The plugin events are static, so without
	/// this a disabled or destroyed instance would still be called.
	/// </summary>
	void OnDisable(){
		TwitterManager.loginSucceededEvent-= twitterLogin;
		TwitterManager.loginFailedEvent -= twitterLoginFailed;
		TwitterManager.requestDidFinishEvent -=twitterPost;
		
		FacebookManager.preLoginSucceededEvent -= prelogin;
		FacebookManager.sessionOpenedEvent -= facebookLogin;
		FacebookManager.loginFailedEvent -= loginFailedEvent;
		FacebookManager.dialogCompletedWithUrlEvent -= facebookDialogCompleted;
		FacebookManager.dialogFailedEvent -= facebookDialogDidntComplete;
		FacebookManager.graphRequestCompletedEvent -= graphRequestCompletedEvent;
		FacebookManager.graphRequestFailedEvent -= graphRequestFailedEvent;
		FacebookManager.reauthorizationSucceededEvent -= reauthorizationSucceededEvent;
		FacebookManager.reauthorizationFailedEvent -= reauthorizationFailedEvent;
	}
	
	void OnEnable()
	{
		TwitterManager.loginSucceededEvent+= twitterLogin;
		TwitterManager.loginFailedEvent += twitterLoginFailed;
		TwitterManager.requestDidFinishEvent +=twitterPost;

		// listen to all the events so we can log to the console what happens
		FacebookManager.preLoginSucceededEvent += prelogin;
		FacebookManager.sessionOpenedEvent += facebookLogin;
		FacebookManager.loginFailedEvent += loginFailedEvent;
		FacebookManager.dialogCompletedWithUrlEvent += facebookDialogCompleted;
		FacebookManager.dialogFailedEvent += facebookDialogDidntComplete;
		FacebookManager.graphRequestCompletedEvent += graphRequestCompletedEvent;
		FacebookManager.graphRequestFailedEvent += graphRequestFailedEvent;
		FacebookManager.reauthorizationSucceededEvent += reauthorizationSucceededEvent;
		FacebookManager.reauthorizationFailedEvent += reauthorizationFailedEvent;
	}
	
	/// <summary>
	/// Amount read from GameParameters; used both for the grant in facebookLogin and for the prompt
	/// text in PromptFbConnect.
	/// </summary>
	public int GetFbReward(){
		return (int)GameParameters.gemsForConnect;
	}
	
	public bool FacebookRewardEnabled(){
		return (int)GameParameters.gemsForConnectEnabled == GameParameters.Bool.True;
	}
	
	/// <summary>
	/// True only when the keychain flag exists and is nonzero. facebookLogin sets it to 1 after the
	/// first connect, so the connect reward is granted once per stored keychain.
	/// </summary>
	public bool EverConnectedToFB(){
		return KeychainPrefs.HasKey(GameConstants.EVER_FB_CONNECT_PARAM) && KeychainPrefs.GetInt(GameConstants.EVER_FB_CONNECT_PARAM)!=0;
	}
	
	public bool IsConnectedToFB()
	{
		bool connected = FacebookCombo.isSessionValid();

		return connected;
	}
	
	void prelogin() {
		Debug.Log("SocialManager - Facebook prelogin succeeded, CheckForRequests");
	}
	
	/// <summary>
	/// Shared post-login path, reached from the session-opened event or directly from
	/// DoFacebookLogin when a session already exists. It runs onFbConnect, then the first-connect
	/// reward and flag, then actionOnLogin, then requests the app access token. Friends and profile
	/// load only inside the token callback, while scoreManager is told at once.
	/// </summary>
	void facebookLogin() {
		Debug.Log("SocialManager - Facebook login succeeded, CheckForRequests");

		if(onFbConnect != null)
			onFbConnect();
				
		// The flag is saved after the reward, so any later login skips both the stats event and
		// the grant.
		if(!EverConnectedToFB()){
			StatsTracking.logEvent("FB Connnected");
			StatsTracking.CommitLogTransaction();
			if(FacebookRewardEnabled()){
				UtilScript.Log("Fb connected, awarding: " + GetFbReward());
				InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Bucks, GetFbReward(), InventoryManager.TransactionType.Earned);
			}
			KeychainPrefs.SetInt(GameConstants.EVER_FB_CONNECT_PARAM, 1);
			KeychainPrefs.Save();
		}

		string accessToken = FacebookCombo.getAccessToken();

		if(actionOnLogin != null)
			actionOnLogin();

		HomeMadeEtcetera.hideActivityView();

		Facebook.instance.getAppAccessToken(GameConstants.FB_KEY,GameConstants.FB_SECRET, (rslt) => {
			Debug.LogError("Got app access token");
			LoadFriends();
			
			// Request graph data
			GetGraphData();
		});

		UtilScript.Log("Got token, wait to call graph");

		scoreManager.ConnectedToFacebook();
	}

	/// <summary>
	/// Requests the user's own profile ("me"), answered in fetchFbDataHandler, then checks pending
	/// app requests without waiting for that answer.
	/// </summary>
	void GetGraphData()
	{
		UtilScript.Log("Performing facebook graph request...");

		Facebook.instance.graphRequest("me",fetchFbDataHandler);

		UtilScript.Log("Checking for app request...");
		CheckForRequests();
	}
	
	/// <summary>
	/// Falls back to a FacebookFriendsManager on this GameObject when none was assigned in the
	/// inspector.
	/// </summary>
	void LoadFriends ()
	{
		if (friendsManager == null)
		{
				friendsManager = GetComponent<FacebookFriendsManager>();
		}
		
		friendsManager.UpdateFriends();
	}
	
	/// <summary>
	/// A uid that is not in friendList returns the fixed text "friend not found", never null.
	/// </summary>
	public string GetNameForId(string id)
	{
		if(friendList.ContainsKey(id))
			return friendList[id].friendName;
		else
			return "friend not found";
	}
	
	/// <summary>
	/// Returns the result as a dictionary only when it has a "data" key holding a
	/// List&lt;object&gt;. Any other shape is logged and yields null, so callers must check for
	/// null before reading root["data"].
	/// </summary>
	public Dictionary<string,object> ParseOutRoot(object result)
	{
		Dictionary<string,object> root = result as Dictionary<string, object>;
		if(root == null)
		{
			Debug.LogError("SocialManager.ProcessRequests Result is unexpected format: "+result);
			return null;
		}
		
		if (!root.ContainsKey("data") || !(root["data"] is List<object>))
		{
			Debug.LogError("SocialManager.ProcessRequests Result doesn't have expected data root ");
			return null;
		}
		
		return root;
	}
	/// <summary>
	/// Invokes whatever DoFacebookLogout stored, and does nothing when that was null.
	/// </summary>
	void loggedOutEvent()
	{
		if(onFbLogout != null)
			onFbLogout();
	}
	
	// Share script features
	public void ShareHighScore(int hscore)
	{
		// Check that we have a connection
		if(!CheckInternetConnection())
			return;
		
		// Stored before the session check because, without a session, DoHighScoreShare runs later
		// as the login callback and reads highScore then.
		highScore = hscore;
		if(!IsConnectedToFB())
		{
			UtilScript.Log("Facebook session not valid, prompt login with permissions");
			PromptFbConnect(DoHighScoreShare);
		} else
		{
			
			UtilScript.Log("Facebook session valid, doing post");
			DoHighScoreShare();
		}
	}
	
	/// <summary>
	/// Message, link and image each come from FetchSettings.GetSetting under a socialDetails key,
	/// with the literal passed alongside it.
	/// </summary>
	void DoHighScoreShare()
	{
		ShowFacebookPostDialog(FetchSettings.GetInstance.GetSetting<string>("I got a new high score of " + highScore + " in #GrumpyBears!", new string[]{"socialDetails","highScoreMsg"}),
							   FetchSettings.GetInstance.GetSetting<string>(GameConstants.GRUMPYBEARS_URL, new string[]{"socialDetails","fbURL"}),
							   FetchSettings.GetInstance.GetSetting<string>("http://games.example/bears/GrumpyBears_Icon.png", new string[]{"socialDetails","defaultBearImg"}));
	}
	
	public void ShareWeaponLevelUp(string weaponName, int lvl){
		// Check that we have a connection
		if(!CheckInternetConnection())
			return;
		
		// Saved before any login for the same reason as highScore: DoLevelUpShare may run only
		// from the login callback.
		weaponLevelUpShared = weaponName;
		weaponLvl = lvl;
		if(!IsConnectedToFB())
		{
			UtilScript.Log("Facebook session not valid, prompt login with permissions");
			PromptFbConnect(DoLevelUpShare);
		} else
		{
			
			UtilScript.Log("Facebook session valid, doing post");
			DoLevelUpShare();
		}
	}
	
	void DoLevelUpShare()
	{
		ShowFacebookPostDialog(FetchSettings.GetInstance.GetSetting<string>("I leveled up my " + weaponLevelUpShared + " to level " + weaponLvl + " in #GrumpyBears!", new string[]{"socialDetails","weaponLvlMsg"}),
							   FetchSettings.GetInstance.GetSetting<string>(GameConstants.GRUMPYBEARS_URL, new string[]{"socialDetails","fbURL"}),
							   FetchSettings.GetInstance.GetSetting<string>("http://games.example/bears/GrumpyBears_Icon.png", new string[]{"socialDetails","defaultBearImg"}));
	}
	
	public void ShareUnlockBear(){
		// Check that we have a connection
		if(!CheckInternetConnection())
			return;
		
		if(!IsConnectedToFB())
		{
			UtilScript.Log("Facebook session not valid, prompt login with permissions");
			// Passes itself as the callback, so after login it runs again, now finds a session,
			// and calls DoUnlockShare.
			PromptFbConnect(ShareUnlockBear);
		} else
		{
			
			UtilScript.Log("Facebook session valid, doing post");
			DoUnlockShare();
		}
	}
	
	void DoUnlockShare()
	{
		// The image URL is GameParameters.bearImgURLBase followed by imgNameToShare; a null name
		// adds nothing, which leaves only the base.
		ShowFacebookPostDialog(FetchSettings.GetInstance.GetSetting<string>("I unlocked a new bear in #GrumpyBears!", new string[]{"socialDetails","bearUnlockMsg"}),
							   FetchSettings.GetInstance.GetSetting<string>(GameConstants.GRUMPYBEARS_URL, new string[]{"socialDetails","fbURL"}),
							   (string)GameParameters.bearImgURLBase + imgNameToShare);
	}
	
	/// <summary>
	/// Posts the generic share message, logging in first when no session exists.
	/// </summary>
	public void DoFacebookLoginAndPost(bool postOnLogin = false)
	{
		// Check that we have a connection
		if(!CheckInternetConnection())
			return;
		
		if(!IsConnectedToFB())
		{
			UtilScript.Log("Facebook session not valid, prompt login with permissions");
			PromptFbConnect(DoGenericShare);
		} else
		{
			
			UtilScript.Log("Facebook session valid, doing post");
			DoGenericShare();
		}
	}
	
	void DoGenericShare()
	{
		ShowFacebookPostDialog(FetchSettings.GetInstance.GetSetting<string>("I'm lovin' GrumpyBears, you should check it out!", new string[]{"socialDetails","genericMsg"}),
							   FetchSettings.GetInstance.GetSetting<string>(GameConstants.GRUMPYBEARS_URL, new string[]{"socialDetails","fbURL"}),
							   FetchSettings.GetInstance.GetSetting<string>("http://games.example/bears/GrumpyBears_Icon.png", new string[]{"socialDetails","defaultBearImg"}));
	}
	
	public void RequestGemsFromFriends()
	{
		// Check that we have a connection
		if(!CheckInternetConnection())
			return;
		
		if(!IsConnectedToFB())
		{
			UtilScript.Log("Facebook session not valid, prompt login with permissions");
			// Like ShareUnlockBear, it retries itself after login and then hands off to
			// FBGiftingManager.
			PromptFbConnect(RequestGemsFromFriends);
		} else
		{
			FBGiftingManager.instance.RequestGemsFromFriends();
		}
	}
	
	/// <summary>
	/// Returns false and shows an OK dialog when no network is reachable. On success it also
	/// unloads sound and unused assets and forces a garbage collection before returning.
	/// PromptFbConnect followed by DoFacebookLogin therefore runs all of this twice.
	/// </summary>
	bool CheckInternetConnection()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			Dialog.Instance.ShowOk("Not Connected", "Can't connect, check your internet connectivity", "OK", null);
			return false;
		}
		else
		{
			SoundManager.instance.ExplicitUnload();
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			return true;
		}
	}
	
	/// <summary>
	/// Without a session it only dismisses the current Dialog. With a session it defers to
	/// FBGiftingManager.CheckForRequests; a missing singleton is logged rather than thrown.
	/// </summary>
	public void CheckForRequests()
	{
		if(!IsConnectedToFB())
		{
			if(Dialog.Instance != null) 
				Dialog.Instance.Dismiss();
			else 
				Debug.Log("AAAAAA DIALOG INSTANCE NULL");

			return;
		}
		if(FBGiftingManager.instance != null)
			FBGiftingManager.instance.CheckForRequests();
		else
			Debug.Log("AAAAAA FB GIFTING NULL");
	}
	
	/// <summary>
	/// Sends an HTTP DELETE on the request id as a graph path, with no parameters, through the
	/// Android plugin.
	/// </summary>
	public void DeleteRequest(string requestId)
	{
		Debug.Log("Attempting to delete request: "+requestId);
		Dictionary<string, string> args = new Dictionary<string, string>();
		
		FacebookAndroid.graphRequest(requestId, "DELETE", args);
	}
	
	/// <summary>
	/// Opens the plugin's "feed" dialog, leaving out any argument that is null rather than sending
	/// it empty. The outcome arrives through facebookDialogCompleted or
	/// facebookDialogDidntComplete.
	/// </summary>
	void ShowFacebookPostDialog(string msg, string url, string imgUrl)
	{
		Dictionary<string, string> qparams = new Dictionary<string, string>();
		
		if(msg != null)
			qparams.Add("description", msg);
		if(url != null)
			qparams.Add("link", url);
		if(imgUrl != null)
			qparams.Add("picture", imgUrl);
		
		FacebookAndroid.showDialog("feed", qparams);
	}
	
	/// <summary>
	/// Handles the "me" request from GetGraphData. The cast to IDictionary throws on a result of
	/// another type, while a null result returns early.
	/// </summary>
	void fetchFbDataHandler(string error, object result){
		UtilScript.Log("Facebook graph request came back:");
		if(error!=null){
			UtilScript.LogError(error);
		} else{
			ResultLogger.logObject(result);
			UtilScript.Log("Facebook result: " + result);
			
			System.Collections.IDictionary profile = (System.Collections.IDictionary) result;
			string gender = null;
			int? age = null;
			
			if(profile==null)
				return;
			
			if(profile.Contains("gender")){
				string newGend = (string)profile["gender"];
				
				if(newGend == "male")
					gender = "m";
				else if(newGend == "female")
					gender = "f";
			}
			
			if(profile.Contains("birthday")){
				string bday = (string)profile["birthday"];
				DateTime now = DateTime.Now;
				
				DateTime? parsedDate = UtilScript.ParseFBDate(bday);
				if(parsedDate != null){
					// Age is whole 365-day years, truncated: a birthday 10,000 days ago gives
					// 27.39, so 27. Values of 0 or less, or above 150, are set back to null.
					age = (int)((now - parsedDate.Value).TotalDays / 365);
					if(age.Value <= 0 || age.Value > 150){
						age = null;
					}
				}
			}
			
			// Appending string.Empty turns a null value into an empty string, so a null id reaches
			// the check below and triggers a logout instead of being stored as null.
			myFbID = profile["id"]+(string.Empty);
			myFbName = profile["name"]+(string.Empty);
			Debug.Log("MY FACEBOOK ID = "+myFbID + ", name = " + myFbName);
			if(string.IsNullOrEmpty(myFbID))
			{
				// Failed to get Fb id, log back out
				DoFacebookLogout();
				return;
			}
		}
	}
	
	/// <summary>
	/// A URL containing "request", in any letter case, goes to FBGiftingManager.RequestsSent; a
	/// null or other URL dismisses the current Dialog. The activity view is hidden in both cases.
	/// </summary>
	void facebookDialogCompleted(string url) {
		UtilScript.Log("SocialManager.facebokDialogCompleted: " + url);
		if(url != null && url.ToLower().Contains("request"))
			FBGiftingManager.instance.RequestsSent(url);
		else Dialog.Instance.Dismiss();
		
		HomeMadeEtcetera.hideActivityView();
	}
	
	/// <summary>
	/// Error path for the same dialogs: it clears the activity view and the dialog, then logs.
	/// </summary>
	void facebookDialogDidntComplete(P31Error error) {
		HomeMadeEtcetera.hideActivityView();
		Dialog.Instance.Dismiss();
		
		Debug.Log("SocialManager.facebookDialogDidntComplete: " + error.message);
	}
	
	void facebookDialogCompletedWithUrl(string url) {

		HomeMadeEtcetera.hideActivityView();
		UtilScript.Log("SocialManager.facebookDialogCompletedWithUrl: " + url);
	
	}
	
	void facebookDialogFailed(P31Error error) {
		HomeMadeEtcetera.hideActivityView();
		UtilScript.Log("SocialManager.facebookDialogFailed: " + error.message);
	
	}
	
	void fbPostCompletionHandler(string error, object result) {
		

		HomeMadeEtcetera.hideActivityView();

		if(error == null)
		{
			StatsTracking.logEvent("Shared Score", "Network", "Facebook");
			StatsTracking.CommitLogTransaction();
		}
	}
	
	/// <summary>
	/// Uses the inspector-assigned dialog field, not Dialog.Instance, so no message appears when
	/// that field is unassigned.
	/// </summary>
	void loginFailedEvent(P31Error error) {
		HomeMadeEtcetera.hideActivityView();
		Debug.Log("SocialManager - Facebook login failed: " + error.message);
		if(dialog != null)
			dialog.ShowOk("Unavailable", "Could not reach facebook at this time, please try again later", "Ok", null);
	}
	
	/// <summary>
	/// Tweet text: the configured message, a space, then the configured link.
	/// </summary>
	string GetPostMessage()
	{
		string msg = FetchSettings.GetInstance.GetSetting<string>("I'm lovin' GrumpyBears!", new string[]{"socialDetails","genericMsg"});
		
		string url = FetchSettings.GetInstance.GetSetting<string>(GameConstants.GRUMPYBEARS_URL, new string[]{"socialDetails","fbURL"});
		
		return msg + " " + url;
	}
	
	/// <summary>
	/// Requires an existing session; without one it logs an error and returns without prompting for
	/// login. It opens an "apprequests" dialog filtered to app_non_users.
	/// </summary>
	public void DoFacebookInvite()
	{
		if(!CheckInternetConnection())
			return;
		
		if(!IsConnectedToFB())
		{
			UtilScript.LogError("Trying to invite on FB without logging in!");
			return;
		}
		
		string msg = "Nobody likes Streakin' alone!  Join in the fun, download Streaker today!";
		string dialogType = "apprequests";
		Dictionary<string, string> invParams = new Dictionary<string, string>();
		invParams.Add("message", msg);
		invParams.Add("filters", "app_non_users");
		
		FacebookCombo.showDialog(dialogType, invParams);
	}
	
	public void DoFacebookLogin()
	{
		DoFacebookLogin(null);
	}
	
	/// <summary>
	/// Keeps action in actionOnLogin for facebookLogin. With a session already open it calls
	/// facebookLogin directly, so the reward check and the callbacks still run. Otherwise it asks
	/// for public_profile, email and user_friends read permissions. If the plugin throws, the error
	/// is logged and shown, and the session is logged out.
	/// </summary>
	public void DoFacebookLogin(System.Action action)
	{
		if(!CheckInternetConnection())
			return;

		Debug.Log("DoFacebookLogin");

		actionOnLogin = action;

		if(IsConnectedToFB())
		{
			// If we are already connected, we need to handle what to do...
			facebookLogin();
		}
		else
		{
			try
			{
				FacebookCombo.loginWithReadPermissions(new string[]{"public_profile","email","user_friends"});
			} catch (Exception e)
			{
				Debug.LogError(e.Message + " /Stack:" + e.StackTrace + "/Data:" + e.Data + "/Source:" + e.Source);
				Dialog.Instance.ShowOk("Error Occured", "An error occurred trying to connect to facebook, please try again later", "Ok", null, false);
				DoFacebookLogout();
			}
		}
	}
	
	/// <summary>
	/// Replaces onFbLogout with logoutDel, possibly null, and calls it right after the plugin
	/// logout instead of waiting for an event. When offline it returns without logging out.
	/// </summary>
	public void DoFacebookLogout(FbLogoutSuccess logoutDel = null)
	{
		if(!CheckInternetConnection())
			return;

		onFbLogout = logoutDel;

		// We are connected and have requested to log out
		UtilScript.Log("DoFacebookLogout");
		FacebookAndroid.logout();
		loggedOutEvent();
	}
	
	/// <summary>
	/// Stores del in onFbConnect first, so it runs on the next session open. Without a session, a
	/// first-ever connect with the reward enabled asks yes or no first; otherwise login starts at
	/// once. With a session it only says so, and del is not called here.
	/// </summary>
	public void PromptFbConnect(FbConnectSuccess del)
	{
		Debug.Log("Prompt facebook connect");
		if(!CheckInternetConnection())
			return;
		onFbConnect = del;
		HomeMadeEtcetera.hideActivityView();
		// Only need to prompt for login, if we are not connected
		if(!IsConnectedToFB())
		{
			// If this is our first time connecting, notify of gems
			if(FacebookRewardEnabled() && !EverConnectedToFB() ){
				Dialog.Instance.ShowYesNo("Facebook Connect?", "Connect to Facebook and receive " + SocialManager.instance.GetFbReward() + " rubies?", "Yes", "No", DoFacebookLogin, null);
			}else
				DoFacebookLogin();
		}else{
			Dialog.Instance.ShowOk("Already Connected", "Already connected to Facebook", "OK", null, false);
		}
	}
	
	/// <summary>
	/// Read from settings at socialDetails/twitterReward, with 250 passed alongside.
	/// </summary>
	public int GetTwitterReward(){
		return FetchSettings.GetInstance.GetSetting<int>(250, new string[]{"socialDetails","twitterReward"});
	}
	
	/// <summary>
	/// Stores del for twitterPost and frees memory the way CheckInternetConnection does, but skips
	/// its connectivity check. When logged in it posts GetPostMessage at once; otherwise it shows
	/// the login dialog, and twitterLogin posts after a successful login.
	/// </summary>
	public void DoTweet(TweetSuccess del = null)
	{
		onTweet = del;
		SoundManager.instance.ExplicitUnload();
		Resources.UnloadUnusedAssets();
		System.GC.Collect();

		if(TwitterAndroid.isLoggedIn())
		{
			UtilScript.Log("Show tweet composer to tweet score " + GameController.instance.score + ", formatted to: " + UtilScript.FormatNumber(GameController.instance.score));
			TwitterAndroid.postStatusUpdate(GetPostMessage());
		}
		else
		{
			UtilScript.Log("Show twitter OAuth");
			TwitterAndroid.showLoginDialog(false);
		}
	}
	
	void twitterLogin(string name = null)
	{
		UtilScript.Log("Successfully logged in to Twitter, report score " + GameController.instance.score + ", formatted to: " + UtilScript.FormatNumber(GameController.instance.score));
		TwitterAndroid.postStatusUpdate(GetPostMessage());
	}
	
	void twitterLoginFailed(string error)
	{
		if(dialog != null)
			dialog.ShowOk("Login Failed", "Twitter login failed", "Ok", null);
	}
	
	/// <summary>
	/// Runs on the plugin's request-finished event. It shows success when a dialog is assigned,
	/// logs the share, then calls onTweet if one is set.
	/// </summary>
	void twitterPost(object response=null)
	{
		if(dialog != null)
			dialog.ShowOk("Post Succeeded", "Twitter post succeeded!", "Ok", null);
		StatsTracking.logEvent("Shared Score", "Network", "Twitter");
		StatsTracking.CommitLogTransaction();
		if(onTweet != null)
			onTweet();
		else UtilScript.Log("Twitter post: call delegate null?!");
	}
	
	// This event is fired from iOS and Android when graph request is complete
    public void graphRequestCompletedEvent( object msg )
    {
        Debug.Log( "SocialManager.graphRequestCompletedEvent" );
        ResultLogger.logObject(msg);
		
		// Everytime a graph request comes back, check for pending requests
		FBGiftingManager.instance.GraphApiCompleted();
    }

    // This event is fired from iOS and Android when graph request fails
    public void graphRequestFailedEvent( P31Error msg )
    {
        Debug.Log( "SocialManager.graphRequestFailedEvent: " + msg.message );
		// Dismisses any open Dialog first so that the error message replaces it.
		Dialog.Instance.Dismiss();
		
		Dialog.Instance.ShowOk("An Error Occurred", "There was an error while trying to process a Facebook request", "Ok", null, false);
		
		// Everytime a graph request comes back, check for pending requests
		FBGiftingManager.instance.GraphApiCompleted();
    }
	
	// This event is fired from iOS and Android when rest request is complete
    public void restRequestCompletedEvent( object msg )
    {
        Debug.Log( "SocialManager.restRequestCompletedEvent: " );
        ResultLogger.logObject( msg );
    }


    // This event is fired from iOS and Android when rest request fails
    public void restRequestFailedEvent( string msg )
    {
        Debug.Log( "SocialManager.restRequestFailedEvent: " + msg );
    }

    // This event is fired from iOS and Android when the renew credentials request succeeds
    public void reauthorizationSucceededEvent()
    {
        Debug.Log( "SocialManager.reauthorizationSucceededEvent" );
    }


    // This event is fired from iOS and Android when the renew credentials request fails
    public void reauthorizationFailedEvent( P31Error msg )
    {
        Debug.Log( "SocialManager.reauthorizationFailedEvent: " + msg.message );
    }
}
