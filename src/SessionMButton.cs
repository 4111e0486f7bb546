/*
 * Drives a UI button that is shown only while the handler reports the service active and the
 * button visible. It badges the button with the unclaimed achievement count, pulses it when an
 * achievement arrives and opens the portal on click.
 */
using UnityEngine;

public class SessionMButton : MonoBehaviour {
	public UISprite badgeSprite;
	public UILabel label;
	bool doRefreshThisFrame = false;

	void Awake () {
		// On this platform the button is hidden for good and never subscribes to handler events.
		if (GameConstants.app_platform == "Amazon") {
			gameObject.SetActive (false);
			return;
		}
		// Subscriptions last until OnDestroy, so a button deactivated by Refresh can still be
		// reactivated by a later AvailabilityChanged.
		SessionMHandler.AvailabilityChanged += Refresh;
		SessionMHandler.AchievementEarned += AchievementEarned;
		Refresh();
	}

	void OnEnable () {
		// Refresh is deferred to the next LateUpdate rather than run here.
		doRefreshThisFrame = true;
	}

	void OnDestroy () {
		SessionMHandler.AvailabilityChanged -= Refresh;
		SessionMHandler.AchievementEarned -= AchievementEarned;
	}

	void LateUpdate () {
		if (doRefreshThisFrame) {
			Refresh();
			doRefreshThisFrame = false;
		}
	}
	
	void UpdateLabel () {
		int numUnclaimed = SessionMHandler.Instance.GetUnclaimedAchievementCount();
		if (numUnclaimed > 0) {
			label.enabled = true;
			badgeSprite.enabled = true;
			label.text = numUnclaimed + "";
		} else {
			label.enabled = false;
			badgeSprite.enabled = false;
		}
	}

	void Refresh () {
		bool shouldBeActive = (SessionMHandler.Instance != null && SessionMHandler.SessionMActive && SessionMHandler.SessionMButtonVisible);
		if (!shouldBeActive && gameObject.active) {
			// deactivate
			NGUITools.SetActive(gameObject, false);
		} else if (shouldBeActive && !gameObject.active) {
			// activate
			NGUITools.SetActive(gameObject, true);
			UpdateLabel();
		} else {
			UpdateLabel();
		}
	}

	void AchievementEarned () {
		UpdateLabel();
		// Pulses between normal and 1.5x scale, 0.2 s per leg, with iterationsOfLoop set to 4.
		TweenScale tween = TweenScale.Begin(gameObject, 0.2f, Vector3.one * 1.5f);
		tween.from = Vector3.one;
		tween.style = UITweener.Style.PingPong;
		tween.iterationsOfLoop = 4;
		tween.Reset();
	}

	void OnClick() {
		Debug.Log ("SessionMButton.OnClick");
		Debug.Log ("SessionMButton.OnClick - user is opted in, business as usual");
		if (SessionMHandler.Instance != null && SessionMHandler.SessionMActive) {
			// Releases sound, unused assets and managed garbage before the portal is presented.
			SoundManager.instance.ExplicitUnload();
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			SessionMHandler.Instance.ShowPortal();

		}

	}
	
}
