using UnityEngine;

// Reports an error the game noticed: logged, and sent to analytics.
public class PushError {
	public static readonly PushError instance = new PushError();

	public void PushErrorMessage(string message, bool showPlayer) {
		Debug.LogError("PushError: " + message);
		StatsTracking.logEvent("Error", "message", message);
		if (showPlayer) {
			Dialog.Instance.ShowOk("Error", message, "OK");
		}
	}
}
