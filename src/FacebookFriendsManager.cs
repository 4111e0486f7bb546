/*
 * Requests the friend list through the Facebook graph. On success it replaces the stored list with
 * one id-and-name entry per friend.
 */
using System.Collections.Generic;
using Prime31;
using UnityEngine;

/// <summary>
/// Keeps the player's Facebook friends (id and name), read from the graph.
/// </summary>
public class FacebookFriendsManager : MonoBehaviour {
	public List<SocialManager.FriendDetails> friends = new List<SocialManager.FriendDetails>();

	public void UpdateFriends() {
		Facebook.instance.graphRequest("me/friends", OnFriends);
	}

	void OnFriends(string error, object result) {
		// An error, or a result that parses to no root, leaves the old list untouched.
		Dictionary<string, object> root = error == null ? SocialManager.instance.ParseOutRoot(result) : null;
		if (root == null) return;
		friends.Clear();
		foreach (object entry in (List<object>)root["data"]) {
			Dictionary<string, object> friend = entry as Dictionary<string, object>;
			// Entries that are not dictionaries are skipped.
			if (friend == null) continue;
			SocialManager.FriendDetails details = new SocialManager.FriendDetails();
			// Concatenating with string.Empty turns any value, number or string, into text, and
			// turns null into an empty string.
			details.uid = friend["id"] + string.Empty;
			details.friendName = friend["name"] + string.Empty;
			friends.Add(details);
		}
		UtilScript.Log("Facebook friends: " + friends.Count);
	}
}
