using UnityEngine;

/// <summary>
/// The screen offering to connect to Facebook (SocialManager.fbConnectScreen); its buttons call
/// SocialManager: invite friends (after a login prompt) and tweet.
/// </summary>
public class FBConnectScreen : MonoBehaviour {
	public void InviteClicked() {
		SocialManager social = SocialManager.instance;
		if (social.IsConnectedToFB()) {
			social.DoFacebookInvite();
		} else {
			social.PromptFbConnect(social.DoFacebookInvite);
		}
	}

	public void TweetClicked() {
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			Dialog.Instance.ShowOk("Not Connected", "Can't connect, check your internet connectivity", "OK", null);
			return;
		}
		SocialManager.instance.DoTweet();
	}
}
