/*
 * Shows at most one interstitial per run inside a coroutine and exposes its progress. Running
 * stays true until the loop ends, and LastResult then reads Success if an interstitial was shown,
 * or Failed otherwise. Callers start it with Run and poll Running until it clears.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/**
 * Right now this is not a provider but just a helper class that contains order logic...
 */
public class GameOverAdRunner : MonoBehaviour
{
	private bool	running;
	private AdStatus	lastResult;
	
	public bool Running {
		get {
			return running;
		}
	}
	
	public bool Finished {
		get {
			return !running;
		}
	}
	
	public AdStatus LastResult {
		get {
			return lastResult;
		}
	}
	
	private void Start()
	{
		FetchSettings.SettingsChangedEvent -= UpdateOrder;
		FetchSettings.SettingsChangedEvent += UpdateOrder;
		UpdateOrder();
		
		DontDestroyOnLoad(this);
	}
	
	private void OnDestroy()
	{
		FetchSettings.SettingsChangedEvent -= UpdateOrder;
	}
	
	private void UpdateOrder()
	{
		FetchSettings fetch = FetchSettings.GetInstance;
		List<string> order = fetch.GetListSetting<string>(new List<string>(), "GameOverAdOrder");
	}
	
	public void Run()
	{
		Debug.Log("GameOverAdRunner.start runloop coroutine");
		// Stopping by name before starting ensures only one RunLoop is active, because
		// StopCoroutine with a string stops coroutines started by that string.
		StopCoroutine("RunLoop");
		StartCoroutine("RunLoop");
	}
	
	public void Run(List<string> order)
	{
		StopCoroutine("RunLoop");
		StartCoroutine("RunLoop");
	}
	
	private IEnumerator RunLoop()
	{
		lastResult = AdStatus.Running;
		running = true;
		
		Debug.Log("GameOverAdRunner.RunLoop - interstitial ready? " + BrinerexInterstitialManager.HasInterstitial());
		if (BrinerexInterstitialManager.HasInterstitial()) {
			BrinerexInterstitialManager.ShowInterstitial();
			lastResult = AdStatus.Success;
			// Running stays true for half a second after the ad is shown, so pollers wait that
			// long.
			yield return new WaitForSeconds(0.5f);
		}
		else {
			Debug.Log("GameOverAdRunner.RunLoop - mopub and applovin interstitial not ready :(");
		}
		
		// Any path that did not set Success reports Failed.
		if (lastResult == AdStatus.Running) lastResult = AdStatus.Failed;
		running = false;
	}
}
