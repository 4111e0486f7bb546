/*
 * Options dialog that shows a Facebook logout button only while connected and, on logout, waits
 * for the disconnect before clearing gift requests.
 */
using UnityEngine;
using System.Collections;

public class OptionsPanel : Dialog {
	public GameObject fbLogoutButton;
	
	public void Show () {
		ShowOk("Options", string.Empty, "Close", null, false);
		
		if(!SocialManager.instance.IsConnectedToFB()){
			NGUITools.SetActive(fbLogoutButton, false);
		} else NGUITools.SetActive(fbLogoutButton, true);
		
		Yerdy.LogFeatureUse("options");
	}
	
	public void CloseOnBack () {
		OkClicked();
	}
	
	public void Logout () {
		UtilScript.Log("FBGiftingPanel.Logout()");
		Dialog.Instance.ShowNoButtons("Logging out", "Logging out...", true);
		SocialManager.instance.DoFacebookLogout( () => {} );
		StartCoroutine(OnLogout());
	}
	
	IEnumerator OnLogout () {
		UtilScript.Log("FBGiftingPanel.OnLogout()");
		int rounds = 0;
		// Polls every 10 frames for at most 20 rounds, about 200 frames, then goes on with the
		// cleanup whether or not the disconnect finished.
		while (SocialManager.instance.IsConnectedToFB() && rounds < 20) {
			int frames = 0;
			while (frames < 10) {
				yield return new WaitForEndOfFrame();
				frames++;
			}
			rounds++;
		}
		UtilScript.Log("FBGiftingPanel.OnLogout() - clear requests");
		FBGiftingManager.instance.ClearRequests();
		NGUITools.SetActive(fbLogoutButton, false);
		Dialog.Instance.Dismiss();

		// The connect button may not exist, hence the null check.
		if (FBRequestConnectButton.instance != null) {
			FBRequestConnectButton.instance.Refresh();
		}		
	}
}
