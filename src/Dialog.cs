using System;
using UnityEngine;

// The game's generic message dialog: a title, a body and up to two buttons (ok/yes and no), each with a child UILabel.
public class Dialog : MenuModalDialog {
	public static Dialog Instance;

	public UILabel titleLabel, bodyLabel;
	public GameObject okButton, noButton;	// their UIButtonMessages call OkClicked and NoClicked

	[HideInInspector]
	public bool canDismiss = true;
	Action onOk, onNo;

	protected override void Awake() {
		if (GetType() == typeof(Dialog)) {
			Instance = this;
		}
		base.Awake();
	}

	public void ShowOk(string title, string body, string ok, Action okAction = null, bool pause = true) {
		Open(title, body, ok, null, okAction, null, pause);
	}

	public void ShowYesNo(string title, string body, string yes, string no, Action yesAction, Action noAction = null, bool pause = true) {
		Open(title, body, yes, no, yesAction, noAction, pause);
	}

	public void ShowNoButtons(string title, string body, bool pause = true) {
		Open(title, body, null, null, null, null, pause);
	}

	void Open(string title, string body, string ok, string no, Action okAction, Action noAction, bool pause) {
		if (IsShowing()) {
			Dismiss();
		}
		onOk = okAction;
		onNo = noAction;
		canDismiss = true;
		Show(pause);
		SetLabel(titleLabel, title);
		SetLabel(bodyLabel, body);
		SetButton(okButton, ok);
		SetButton(noButton, no);
	}

	// Switched on with its text: a dialog may hide all its children (GamePadHelp does in Awake).
	static void SetLabel(UILabel label, string text) {
		if (label != null) {
			NGUITools.SetActive(label.gameObject, true);
			label.text = text;
		}
	}

	static void SetButton(GameObject button, string text) {
		if (button == null) {
			return;
		}
		NGUITools.SetActive(button, text != null);
		UILabel[] labels = button.GetComponentsInChildren<UILabel>(true);
		if (text != null && labels.Length > 0) {
			SetLabel(labels[0], text);
		}
	}

	public void SetSelected(GameObject go) {
		UICamera.selectedObject = go;
	}

	public void OkClicked() {
		Close(onOk);
	}

	public void NoClicked() {
		Close(onNo);
	}

	// Dismissed first, so a callback may show this dialog again.
	void Close(Action callback) {
		if (canDismiss) {
			Dismiss();
		}
		if (callback != null) {
			callback();
		}
	}
}
