/*
 * Static tuning values, each a CloudSetting or CloudList built from a default, the section
 * "GameParameters" and its own key; other classes cast them to int or float, or compare them with
 * the Bool constants. Two helpers derive flags: one reads the SessionM switch straight from
 * FetchSettings, the other inverts earnCoinsButton.
 */
using System.Collections.Generic;

/// <summary>
/// Tuning values with their defaults; each follows its "GameParameters" entry in the settings.
/// </summary>
public static class GameParameters
{
	/// <summary>
	/// Values of the on/off settings (held as int, so callers can both cast them and compare).
	/// </summary>
	public static class Bool
	{
		public const int False = 0;
		public const int True = 1;
	}

	/// <summary>
	/// GameDropItem.DropWithScript casts this to float as a hopping coin's horizontal speed, so at
	/// the default 10 a coin moves 10 units per second along x.
	/// </summary>
	public static CloudSetting<float> truckSpeed = new CloudSetting<float>(10f, "GameParameters", "truckSpeed");
	public static CloudSetting<int> truckHitPoints = new CloudSetting<int>(100, "GameParameters", "truckHitPoints");
	public static CloudSetting<int> coinsPerRuby = new CloudSetting<int>(100, "GameParameters", "coinsPerRuby");
	public static CloudSetting<int> egyptPrice = new CloudSetting<int>(50, "GameParameters", "egyptPrice");
	public static CloudSetting<int> coinStartValue = new CloudSetting<int>(0, "GameParameters", "coinStartValue");
	public static CloudSetting<int> videoCoinMultiplier = new CloudSetting<int>(2, "GameParameters", "videoCoinMultiplier");
	public static CloudSetting<int> videoCoinMultiplierMinutes = new CloudSetting<int>(10, "GameParameters", "videoCoinMultiplierMinutes");
	public static CloudSetting<int> gemsForConnect = new CloudSetting<int>(5, "GameParameters", "gemsForConnect");
	public static CloudSetting<int> gemsForConnectEnabled = new CloudSetting<int>(Bool.True, "GameParameters", "gemsForConnectEnabled");
	public static CloudSetting<int> hideAllFB = new CloudSetting<int>(Bool.False, "GameParameters", "hideAllFB");
	/// <summary>
	/// When on, IAPPanel.Show returns before opening the panel.
	/// </summary>
	public static CloudSetting<int> offersOverrideIAP = new CloudSetting<int>(Bool.False, "GameParameters", "offersOverrideIAP");
	/// <summary>
	/// When this is on, IAPPanel turns its double-coins button into a tap button; ShowEarnCoins
	/// reads the same value the other way.
	/// </summary>
	public static CloudSetting<int> earnCoinsButton = new CloudSetting<int>(Bool.False, "GameParameters", "earnCoinsButton");
	public static CloudSetting<int> showNoAdsLabel = new CloudSetting<int>(Bool.True, "GameParameters", "showNoAdsLabel");
	public static CloudSetting<int> showInGameVideoButton = new CloudSetting<int>(Bool.True, "GameParameters", "showInGameVideoButton");
	public static CloudSetting<string> bearInfoURL = new CloudSetting<string>("http://games.example/bears/", "GameParameters", "bearInfoURL");
	public static CloudSetting<string> bearImgURLBase = new CloudSetting<string>("http://games.example/bears/", "GameParameters", "bearImgURLBase");
	public static CloudList<string> offerWallOrder = new CloudList<string>(new List<string>(), "GameParameters", "offerWallOrder");

	public static bool SessionMEnabled()
	{
		// Unlike the fields above, this calls GetSetting on every call, with true in the place
		// where the fields put their defaults.
		return FetchSettings.GetInstance.GetSetting<bool>(true, "SessionM", "enabled");
	}

	/// <summary>
	/// The earn-coins item is listed when the double-coins button is not already the earn-coins button.
	/// </summary>
	public static bool ShowEarnCoins()
	{
		// Compared with 0, so any other stored value, such as 1, keeps the earn-coins product out
		// of IAPPanel.GetIAPProducts.
		return earnCoinsButton == Bool.False;
	}
}
