// ChaseScene's social and SessionM parts: the menu's Facebook and Twitter buttons and the SessionM button's badge.
using UnityEngine;

public static partial class Scenes
{
	static void SocialButtons(GameObject social, GameObject dialogs, GameObject menu)
	{
		social.GetComponent<SocialManager>().dialog = dialogs.transform.Find("Dialog").GetComponent<Dialog>();
		GameObject main = menu.transform.Find("MainMenu").gameObject;
		// The screen hangs under MainMenu and is handed to SocialManager as fbConnectScreen.
		GameObject screen = Kit.Obj(main, "FBConnectScreen");
		social.GetComponent<SocialManager>().fbConnectScreen = screen.AddComponent<FBConnectScreen>();
		// Sends RequestClicked to menu, while the Invite and Tweet buttons pass screen, whose
		// FBConnectScreen holds InviteClicked and TweetClicked.
		GameObject ask = Kit.Button(screen, "AskFriendsButton", menu, "RequestClicked");
		// FBRequestConnectButton rewrites this label every frame: CONNECT until Facebook is
		// connected.
		ask.AddComponent<FBRequestConnectButton>().label = Kit.Add<UILabel>(ask, "AskFriendsLabel");
		Kit.Button(screen, "InviteButton", screen, "InviteClicked", "Invite");
		Kit.Button(screen, "TweetButton", screen, "TweetClicked", "Tweet");
		GameObject sessionM = main.transform.Find("SessionMButton").gameObject;
		Kit.Add<UILabel>(sessionM, "SessionMLabel").text = "Rewards";
		// Fetched, not added: the SessionMButton must already be on this object, or the next line
		// throws.
		SessionMButton button = sessionM.GetComponent<SessionMButton>();
		button.badgeSprite = Kit.Add<UISprite>(sessionM, "SessionMBadge");
		button.label = Kit.Add<UILabel>(sessionM, "SessionMBadgeCount");
	}
}
