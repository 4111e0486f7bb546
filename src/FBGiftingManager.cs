using System.Collections.Generic;
using Prime31;
using UnityEngine;

/// <summary>
/// Facebook ruby gifts: asks friends for rubies; credits the gifts (app requests) that arrive and
/// deletes those requests one graph call at a time.
/// </summary>
public class FBGiftingManager : MonoBehaviour {
	public static FBGiftingManager instance;
	List<string> toDelete = new List<string>();
	bool checking;

	void Awake() {
		instance = this;
	}

	public void RequestGemsFromFriends() {
		Dictionary<string, string> args = new Dictionary<string, string>();
		args.Add("message", "Send me some rubies!");
		args.Add("data", "gems");
		FacebookCombo.showDialog("apprequests", args);
	}

	public void RequestsSent(string url) {
		UtilScript.Log("FB requests sent: " + url);
		Dialog.Instance.ShowOk("Requests Sent", "Your request was sent to your friends", "OK", null);
	}

	public void CheckForRequests() {
		if (checking) return;
		checking = true;
		Facebook.instance.graphRequest("me/apprequests", OnRequests);
	}

	void OnRequests(string error, object result) {
		checking = false;
		Dictionary<string, object> root = error == null ? SocialManager.instance.ParseOutRoot(result) : null;
		if (root == null) return;
		int gifts = 0;
		foreach (object entry in (List<object>)root["data"]) {
			Dictionary<string, object> request = entry as Dictionary<string, object>;
			if (request == null || !request.ContainsKey("id")) continue;
			toDelete.Add(request["id"].ToString());
			gifts++;
		}
		if (gifts == 0) return;
		int rubies = gifts * FetchSettings.GetInstance.GetSetting<int>(1, new string[]{"socialDetails", "rubiesPerGift"});
		InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Bucks, rubies, InventoryManager.TransactionType.Earned);
		Dialog.Instance.ShowOk("Gifts Received", "Your friends sent you " + rubies + " rubies!", "OK", null);
		GraphApiCompleted();
	}

	/// <summary>
	/// Deletes the next credited request; runs again as each graph call comes back.
	/// </summary>
	public void GraphApiCompleted() {
		if (toDelete.Count == 0) return;
		string id = toDelete[0];
		toDelete.RemoveAt(0);
		SocialManager.instance.DeleteRequest(id);
	}

	public void ClearRequests() {
		toDelete.Clear();
		checking = false;
	}
}
