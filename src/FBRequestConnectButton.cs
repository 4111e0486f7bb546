using UnityEngine;

/// <summary>
/// The button that asks friends for rubies: it reads CONNECT until Facebook is connected.
/// </summary>
public class FBRequestConnectButton : MonoBehaviour {
	public static FBRequestConnectButton instance;
	public UILabel label;

	void Awake() {
		instance = this;
	}

	void Update() {
		Refresh();
	}

	public void Refresh() {
		if (label != null && SocialManager.instance != null) {
			label.text = SocialManager.instance.IsConnectedToFB() ? "ASK FRIENDS" : "CONNECT";
		}
	}
}
