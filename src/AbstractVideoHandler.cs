using System;
using UnityEngine;

/// <summary>
/// Base class for one video network. The manager tests CanBeUsed before asking about availability
/// or showing a video.
/// </summary>
public abstract class AbstractVideoHandler : MonoBehaviour {


	public abstract bool SupportedOnCurrentPlatform { get; }

	/**
	 * Whether the sdk has been configured with api keys.
	 */
	public abstract bool ApiKeysConfigured { get; }
    /// <summary>
    /// Requires both platform support and configured keys.
    /// </summary>
    public bool CanBeUsed { get { return (SupportedOnCurrentPlatform && ApiKeysConfigured); } }

	/**
	 * Tell the sdk to start preparing a video, so that it can be presented quickly when required.
	 */
	public abstract void RequestVideo();
	
	/**
	 * Whether the sdk has a video available for instant presentation.
	 */
	public abstract bool HasVideos();
	
	/**
	 * Request that the sdk present a currently prepared video.
	 */
	public abstract void ShowVideo();

	/**
	 * Some video sdks have support for nonrewarded video ads, mostly because admob and unity mediate them.
	 */
	public virtual bool SupportsNonRewardedVideos() {
		return false;
	}

	/**
	 * Some video sdks have support for nonrewarded video ads, mostly because admob and unity mediate them.
	 */
	public virtual bool HasNonRewardedVideos() {
		return false;
	}

	/**
	 * Request that the sdk present a currently prepared video.
	 */
	public virtual void ShowNonRewardedVideo() {
	}

	/**
	 * Tell the sdk to start preparing a videoInterstitial, so that it can be presented quickly when required.
	 */
	public virtual void RequestNonRewardedVideo() {
	}

	/**
	 * Notifies of non-rewarded video finish playing.
	 */
	public Action NonRewardedVideoFinishedPlaying;

	/// <summary>
	/// Subclasses call this when a non-rewarded video closes. It does nothing when there are no
	/// subscribers.
	/// </summary>
	protected void FinishedNonRewardedVideo() {
		if (NonRewardedVideoFinishedPlaying != null) {
			NonRewardedVideoFinishedPlaying();
		}
	}
	
	protected AbstractVideoHandler() {
	}

	string lastAvailabilityMessageLogged;

	float timestampOfLastAvailabilityMessage;

	/// <summary>
	/// Drops a message identical to the last one if it comes within 1 second. Every call resets the
	/// timer, so a message repeated every half second is logged once, until a 1 second gap or a
	/// different message.
	/// </summary>
	protected void LogAvailability(string message) {
		if (message != lastAvailabilityMessageLogged || Mathf.Abs(timestampOfLastAvailabilityMessage - Time.realtimeSinceStartup) >= 1f) {
			lastAvailabilityMessageLogged = message;
			timestampOfLastAvailabilityMessage = Time.realtimeSinceStartup;
			Debug.Log(message);
		} else {
			// Refreshing the timestamp here is what keeps a steady stream of repeats silent.
			timestampOfLastAvailabilityMessage = Time.realtimeSinceStartup;
		}
	}

}
