using System.Collections.Generic;
using Prime31;
using UnityEngine;

/// <summary>
/// Posts the best score to Facebook on connecting, once for each new best.
/// </summary>
public class FBScoreManager : MonoBehaviour {
	const string POSTED_KEY = "FBPostedScore";

	public void ConnectedToFacebook() {
		int best = GameController.instance.scoreBestEver;
		if (best <= KeychainPrefs.GetInt(POSTED_KEY, 0)) return;
		Dictionary<string, string> args = new Dictionary<string, string>();
		args.Add("score", best.ToString());
		FacebookAndroid.graphRequest("me/scores", "POST", args);
		KeychainPrefs.SetInt(POSTED_KEY, best);
	}
}
