using System;

/// <summary>
/// The starter bundle (coins, rubies and the Egypt world) is offered for 48 hours from the first launch, and no
/// longer once Egypt is owned. The start is kept in KeychainPrefs, so the clock runs between launches.
/// </summary>
public static class StarterBundleTimeTracker {
	const string START_KEY = "StarterBundleStart";
	const double OFFER_SECONDS = 48 * 3600;

	public static void Initialize() {
		if (!KeychainPrefs.HasKey(START_KEY)) {
			KeychainPrefs.SetString(START_KEY, DateTime.Now.Ticks.ToString());
			KeychainPrefs.Save();
		}
	}

	/// <summary>
	/// Seconds left, or null when the offer is over or was never started.
	/// </summary>
	public static float? GetTimeLeft() {
		if (!KeychainPrefs.HasKey(START_KEY) || KeychainPrefs.HasKey(WorldSelectPanel.EGYPT_BOUGHT_PARAM)) {
			return null;
		}
		double left = OFFER_SECONDS - (DateTime.Now - new DateTime(long.Parse(KeychainPrefs.GetString(START_KEY)))).TotalSeconds;
		return left > 0 ? (float?)left : null;
	}

	public static bool ShouldDisplay() {
		return GetTimeLeft() != null;
	}

	/// <summary>
	/// e.g. 97262 seconds gives "27:01:02".
	/// </summary>
	public static string TimeLeftString(float seconds) {
		TimeSpan t = TimeSpan.FromSeconds(seconds);
		return string.Format("{0:00}:{1:00}:{2:00}", (int)t.TotalHours, t.Minutes, t.Seconds);
	}
}
