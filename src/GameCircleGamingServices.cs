/*
 * Connects to GameCircle through event callbacks. Authenticate starts initialization, and the
 * ready and not-ready events set the serviceReady flag that IsAuthenticated reports. A not-ready
 * error other than CANNOT_BIND schedules another attempt five seconds later, while CANNOT_BIND
 * turns leaderboards off for good. Showing leaderboards needs readiness; otherwise a dialog offers
 * to log in again.
 */
using UnityEngine;
using System.Collections;

public class GameCircleGamingServices : GamingServicesProvider {
	private const string LeaderboardID = "com_brinerex_explosions_score";
	private const int CONNECT_ATTEMPTS = 5;
	
	public override bool IsAuthenticated {
		get { return serviceReady; }
	}
	
	private int connectAttempt;
	private bool serviceReady;
	private bool disabledBecauseDeviceNotSupported;
	
	public override void Authenticate()
	{
		// connectAttempt counts from zero and only returns once it is above five, so up to six
		// init calls are made in total.
		if(connectAttempt > CONNECT_ATTEMPTS) {
			return;
		}
		
		connectAttempt++;
		
		Debug.Log("GameCircle - init");
		GameCircle.init(false, true, false, false);
	}
	
	void OnEnable () {
		// Handlers are attached on enable and removed on disable, so ready or not-ready events
		// raised while disabled are missed.
		GameCircleManager.serviceReadyEvent += serviceReadyEvent;
		GameCircleManager.serviceNotReadyEvent += serviceNotReadyEvent;
	}
	
	void OnDisable () {
		GameCircleManager.serviceReadyEvent -= serviceReadyEvent;
		GameCircleManager.serviceNotReadyEvent -= serviceNotReadyEvent;
	}
	
	private void serviceReadyEvent () {
		Debug.Log("GameCircle - serviceReadyEvent");
		serviceReady = true;
	}
	
	
	private void serviceNotReadyEvent (string error) {
		Debug.Log("GameCircle - serviceNotReadyEvent (" + error + ")");
		serviceReady = false;
		
		if (error == "CANNOT_BIND") {
			disabledBecauseDeviceNotSupported = true;
		} else {
			StartCoroutine(RetryAuthentication());
		}
	}
	
	private System.Collections.IEnumerator RetryAuthentication() {
		yield return new WaitForSeconds(5.0f);
		
		// The retry is skipped if a ready event arrived during the wait.
		if(!serviceReady){
			Debug.Log("Retrying authentication with Amazon GameCircle...");
			Authenticate();
		}
	}
	
	public override bool CanShowLeaderboards {
		get {
			return !disabledBecauseDeviceNotSupported;
		}
	}
	
	public override void ShowLeaderboards()
	{
		if(!serviceReady) {
			Dialog.Instance.ShowYesNo("Not connected","Not logged into GameCircle. Please try again once connected", "Login", "Cancel",
				Authenticate, () => { /* do nothing */ }, false );
		}
		else {
			ShowLeaderboardsOverlay();
		}
	}
	
	private void ShowLeaderboardsOverlay()
	{
		GameCircle.showLeaderboardsOverlay();
	}
	
	public override void ReportLeaderboardScore(int score)
	{
		GameCircle.submitScore(LeaderboardID, score);
	}
}
