/*
 * Offers a rewarded video and an offerwall, showing each button only when its manager reports
 * content and a fallback label when neither does. Opening either one first checks connectivity,
 * then unloads sounds and unused assets. A finished video arrives through the static
 * videoCompleted event subscribed in Start. It then stores an expiry time for a coin multiplier
 * and activates every CoinMultiplier in the scene.
 */
using UnityEngine;
using System;

public class OfferwallDialog : MonoBehaviour {
	public GameObject videoButton;
	public GameObject offerButton;
	public UILabel videoLabel;
	public GameObject noOffersLabel;
	bool vidClicked = false;
	bool offerClicked = false;

	void Start () {
		BrinerexVideoManager.videoCompleted += GiveReward;
	}

	/// <summary>
	/// The casts to int drop any fractional part of the configured multiplier and minutes before
	/// they reach the label.
	/// </summary>
	public void Show () {
		NGUITools.SetActive(gameObject, true);
		bool available = false;

		// Set label here
		videoLabel.text = "VIDEO FOR " + (int)GameParameters.videoCoinMultiplier + "X COINS FOR " + (int)GameParameters.videoCoinMultiplierMinutes + " MINUTES!";

		// Set state of widgets now
		if (!BrinerexVideoManager.instance.IsVideoAvailable()) {
			Debug.Log ("OfferwallDialog - brinerex video manager says it has no videos...");
			NGUITools.SetActive(videoButton, false);
		} else {
			NGUITools.SetActive(videoButton, true);
			available = true;
		}

		if (!BrinerexOfferwallManager.instance.CanShowOffers()) {
			Debug.Log ("OfferwallDialog - brinerex offerwall manager says it can't show offers...");
			NGUITools.SetActive(offerButton, false);
		} else {
			NGUITools.SetActive(offerButton, true);
			available = true;
		}
		
		// The fallback label shows only when both checks failed.
		if(available){
			noOffersLabel.SetActive(false);
		}else{
			noOffersLabel.SetActive(true);
		}
	}

	/// <summary>
	/// Returns false after showing an OK dialog when there is no network, so callers stop before
	/// unloading anything.
	/// </summary>
	bool CheckInternet () {
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			Dialog.Instance.ShowOk("No Internet Connection", "Please connect to the internet and try again.", "OK", () => { }, true);
			return false;
		}
		return true;
	}
	
	void OfferClicked () {
		if (!CheckInternet()) {
			return;
		}

		SoundManager.instance.ExplicitUnload();
		Resources.UnloadUnusedAssets();
		GC.Collect();
		BrinerexOfferwallManager.instance.ShowOffers();
		offerClicked = true;
	}
	
	void VideoClicked () {
		if (!CheckInternet()) {
			return;
		}

		SoundManager.instance.ExplicitUnload();
		Resources.UnloadUnusedAssets();
		GC.Collect();
		BrinerexVideoManager.instance.ShowVideo();
		vidClicked = true;
	}

	void CloseClicked() {
		NGUITools.SetActive(gameObject, false);
		// New currency is polled after closing only on the Google platform.
		if(GameConstants.app_platform == "Google"){
			MultiWallAndroid.instance.CheckForNewCurrency();
		}
	}

	/// <summary>
	/// Expiry is local time now plus the configured minutes, saved as ticks. For example, at 10:00
	/// with 15 minutes it stores the ticks of 10:15.
	/// </summary>
	void GiveReward (int amount) {
		System.DateTime now = System.DateTime.Now;
		now = now.AddMinutes((int)GameParameters.videoCoinMultiplierMinutes);
		UtilScript.SaveLongPref("MultiExpires", now.Ticks);
		Debug.LogError ("[OfferwallDialog] Awarding " + (int)GameParameters.videoCoinMultiplier + "X coin multiplier, expires at " + now.ToShortTimeString());
		// Pressing OK closes both this dialog and the IAP panel.
		Dialog.Instance.ShowOk("Multiplier Activated", "Enjoy " + (int)GameParameters.videoCoinMultiplier + "X coins for next " + (int)GameParameters.videoCoinMultiplierMinutes + " minutes!", "OK", () => { 
			NGUITools.SetActive(gameObject, false);
			IAPPanel.instance.OnCloseClicked();
		}, true);

		// Activates every CoinMultiplier found in the scene, not just one.
		CoinMultiplier[] cm = (CoinMultiplier[])UnityEngine.Object.FindObjectsOfType(typeof(CoinMultiplier));
		foreach (CoinMultiplier c in cm) {
			c.Activate(false);
		}
	}
}
