/*
 * Persistent singleton that wraps the SessionM SDK. It receives the SDK's callbacks, tracks
 * whether a session has started and whether the user is eligible, and broadcasts changes through
 * the static AvailabilityChanged and AchievementEarned actions. SDK calls made through MaybeDo are
 * sent only when the cloud setting enables the service and Start has fetched the SDK instance.
 * Eligibility is cached in KeychainPrefs so the button can still show offline. Pausing and
 * restoring Time.timeScale around non-banner activities is split between ShowPortal,
 * NotifyActivityPresented and NotifyActivityDismissed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using com.ea.mg.sessionm;

public class SessionMHandler : MonoBehaviour, ISessionMCallback {
	/// <summary>
	/// Stores 1 when the user is eligible and 0 when not; read by SessionMButtonVisible.
	/// </summary>
	const string SessionMEligibleKey = "SessionMEligibleKey";
	/// <summary>
	/// Prefix for the per-action counters kept by the batched LogAction overload.
	/// </summary>
	const string BatchedActionPrefsPrefix = "SessionMBatched.";

	const string VISIT = "visit";
	public const string MISSION_COMPLETE = "missionComplete";
	public const string KILL_COIN_GOBLIN = "killCoinGoblin";
	public const string CRATE_DESTROYED = "crateDestroyed";
	public const string LAUNCH_NUKE = "launchNuke";
	public const string USED_REPAIR = "usedRepair";
	public const string FINISHED_GAME = "finishedGame";
	public const string REACHED_DISTANCE_GOAL = "reachedDistanceGoal";

	public bool sessionMOpen = false;

	/// <summary>
	/// Starting with empty lambdas lets these be invoked with no subscribers without a null check.
	/// </summary>
	public static Action AvailabilityChanged = () => {};
	public static Action AchievementEarned = () => {};

	// a bunch of actions that we want to batch up to send
	// every once in a while, to reduce in-game network usage
	public static readonly BatchedAction ENEMY_DESTROY = new BatchedAction("enemyDestroy20", 20);

	#region singleton init bullshit
	static SessionMHandler sharedInstance = null;
	public static SessionMHandler Instance { get { return sharedInstance; } }

	static SessionM sharedSessionM = null;
	static bool SessionMStarted = false;

	/// <summary>
	/// Runs the action only when the service is enabled and the SDK instance exists; otherwise the
	/// call is dropped silently.
	/// </summary>
	public static void MaybeDo(Action<SessionM> action) {
		if (IsCloudEnabled() && sharedSessionM != null) {
			action(sharedSessionM);
		}
	}

	public static bool SessionMActive {
		get { return IsCloudEnabled() && IsSessionMStarted(); }
	}

	public static bool SessionMButtonVisible {
		get {
			if (!SessionMActive) return false;
			if (KeychainPrefs.GetInt(SessionMEligibleKey, 0) != 0) return true;
			return false;
		}
	}

	private static bool IsSessionMStarted() {
		if (sharedSessionM != null) {
			SessionState state = sharedSessionM.GetSessionState();
			UtilScript.Log("[SessionMHandler] session state = "+state);
			// Either flag is enough: SessionMStarted is set in Start when the portal is available,
			// or by a state callback.
			return SessionMStarted || state == SessionState.SessionStarted;
		} else {
			UtilScript.Log("[SessionMHandler] sharedSession is null, couldn't determine session state");
			return false;
		}
	}

	private static bool IsCloudEnabled() {
		if (FetchSettings.GetInstance == null) {
			Debug.LogWarning ("FetchSettings still null?!");
			return false;
		}
		return GameParameters.SessionMEnabled ();
	}

	private void Awake () {
		// Only the first instance survives scene loads; later copies destroy their own GameObject.
		if (sharedInstance != null) {
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		sharedInstance = this;
	}
	#endregion

	void Start () {
		sharedSessionM = SessionM.GetInstance();
		sharedSessionM.SetCallback(this);

		// Every settings change is rebroadcast as AvailabilityChanged so listeners recheck
		// availability after new settings arrive.
		FetchSettings.SettingsChangedEvent += ()=>AvailabilityChanged();

		if (sharedSessionM.IsActivityAvailable(ActivityType.Portal)) {
			Debug.Log ("[SessionM] portal is available, thus considering sessionM active");
			SessionMStarted = true;
			AvailabilityChanged();

			// An available portal also marks the user eligible, and that flag persists across
			// launches.
			KeychainPrefs.SetInt(SessionMEligibleKey, 1);
		} else {
			Debug.Log ("[SessionM] portal is NOT available, thus considering sessionM not active");
		}

		// only the banner handles opting out
		sharedSessionM.SetUserOptOutStatus(false);
	}

	public void OptIn () {
		Debug.Log ("[SessionM] user is opting in");
		sharedSessionM.SetUserOptOutStatus(false);
	}
	
	public void OptOut () {
		Debug.Log ("[SessionM] user is opting out");
		sharedSessionM.SetUserOptOutStatus(true);
	}

	void OnApplicationPause(bool paused) {
		// Each return from pause counts as a visit.
		if (!paused) LogAction(VISIT);
	}

	public void LogAction(string actionName) {
		MaybeDo( (sessionM) => { sessionM.LogAction( actionName ); } );
	}

	public void LogAction(BatchedAction action) {
		string storageKey = BatchedActionPrefsPrefix + action.Action;

		// With Interval 20 the stored count runs from 1 to 19, and the 20th call stores 0 and logs
		// the action once. The counter resets even when MaybeDo drops the log.
		int currentCount = KeychainPrefs.GetInt(storageKey) + 1;
		if (currentCount >= action.Interval) {
			KeychainPrefs.SetInt(storageKey, 0);
			MaybeDo( (sessionM) => { sessionM.LogAction(action.Action); } );

		} else {
			KeychainPrefs.SetInt(storageKey, currentCount);
		}
	}

	#region show activities
	public bool ShowBannerIfAvailable () {
		if (SessionMActive) {
			// the banner has its own opt out/opt in handling, so assume they are opted in and move on
			if (sharedSessionM.IsActivityPresented()) return false;

			sharedSessionM.PresentActivity(ActivityType.Banner);
			return true;
		} else {
			return false;
		}
	}

	public int GetUnclaimedAchievementCount () {
		int retVal = 0;
		// Stays 0 when MaybeDo skips the lambda.
		MaybeDo((sessionM) => {
			retVal = sessionM.GetUnclaimedAchievementCount();
		});
		return retVal;
	}

	/// <summary>
	/// Time scale saved before an activity paused the game; null when nothing is waiting to be
	/// restored.
	/// </summary>
	System.Nullable<float> prevTimeScale;

	public void ShowPortal() {
		MaybeDo( (sessionM) => {
			// When offline nothing happens: input stays unblocked and time keeps running.
			if(Application.internetReachability == NetworkReachability.NotReachable) {
				return;
			}
			if(Hud.instance != null) {
				Hud.instance.BlockInputOnSessionM(true);
			}
			sessionMOpen = true;
			sessionM.PresentActivity(ActivityType.Portal);
			// The value saved here also keeps NotifyActivityPresented from saving again.
			// NotifyActivityDismissed restores it and then clears it.
			prevTimeScale = Time.timeScale;
			GameController.PauseTimeScale();

			Yerdy.LogFeatureUse("sessionM");
		});
	}
	#endregion

	#region ISessionMCallback
	public void NotifySessionStateChanged (ISessionM sessionM, SessionState state) {
		Debug.Log ("[SessionM] NotifySessionStateChanged - "+state);
		// Any state other than SessionStarted clears the started flag, though the eligibility key
		// stays as it was.
		SessionMStarted = state == SessionState.SessionStarted;
		AvailabilityChanged();

		// cache that they are eligible for SessionM, even if they go offline (since we need to show the button
		// even in that case...)
		if (state == SessionState.SessionStarted) {
			KeychainPrefs.SetInt(SessionMEligibleKey, 1);
		}
		if (state == SessionState.SessionStarted) LogAction(VISIT);
	}
	
	public void NotifySessionError (ISessionM sessionM, int code, string description) {
	}

	public void NotifyActivityPresented (ISessionM sessionM, ActivityType type) {
		// Banners don't pause the game. Other activities pause it unless a time scale is already
		// saved.
		if (type != ActivityType.Banner && !prevTimeScale.HasValue) {
			prevTimeScale = Time.timeScale;
			Time.timeScale = 0;
		}
	}
	
	public void NotifyActivityDismissed (ISessionM sessionM, ActivityType type) {
		if(Hud.instance != null) {
			Hud.instance.BlockInputOnSessionM(false);
		}
		sessionMOpen = false;
		// Dismissing any activity unblocks input, but time is restored only if a value was saved.
		if (prevTimeScale.HasValue) {
			Time.timeScale = prevTimeScale.Value;
			prevTimeScale = null;
		}
	}
	
	public void NotifyActivityUnavailable (ISessionM sessionM, ActivityType type) {
	}
	public void NotifyActivityAvailable (ISessionM sessionM, ActivityType type) {
	}

	public void NotifyUserInfoChanged (ISessionM sessionM, IDictionary<string, object> info) {
		object eligible;
		// Only a bool stored under "eligible" updates the key; listeners are notified either way.
		if (info.TryGetValue("eligible", out eligible) && eligible is bool) {
			bool isEligible = (bool)eligible;
			KeychainPrefs.SetInt(SessionMEligibleKey, isEligible ? 1 : 0);
		}
		AvailabilityChanged();
	}

	public void NotifyUnclaimedAchievementDataUpdated (ISessionM sessionM, IAchievementData achievementData) {

		Debug.Log("AAAAAA SESSION M ACHIEVEMENT TRIGGER");
		// Achievements are ignored while the button can't be shown.
		if (!IsCloudEnabled() || !SessionMButtonVisible){
			return;
		}

		// Custom achievements are also reported to the mission manager before listeners are told.
		if ( achievementData != null && achievementData.IsCustom() && MissionManager.Singleton != null ) {
			MissionManager.Singleton.FinishedSessionM(achievementData);
		}
		AchievementEarned();
	}

	public void NotifyUserAction (ISessionM sessionM, UserAction userAction, IDictionary<string, object> data) {
	}

	public void NotifyUserInfoEligibility(ISessionM sessionM, bool isEligible) {
		Debug.Log ("SessionMHandler: SessionMHandler, toggling SessionMEligibleKey, isEligible = "+(isEligible ? 1 : 0));
		KeychainPrefs.SetInt(SessionMEligibleKey, isEligible ? 1 : 0);
		AvailabilityChanged();
	}
	#endregion

	/// <summary>
	/// Pairs the action name to log with how many calls make one logged event.
	/// </summary>
	public class BatchedAction {
		public string Action;
		public int Interval;
		public BatchedAction (string action, int interval) {
			Action = action; Interval = interval;
		}
	}
}
