/*
 * Holds ad network ids and secrets for each platform as mutable string fields on one shared
 * instance. It also picks the banner id that fits a screen size.
 */
using UnityEngine;

/// <summary>
/// Ad network keys. Placeholders, as in GameConstants.
/// </summary>
public class ApiKeys
{
	/// <summary>
	/// Built once when the class loads. The fields are public and writable, so a change made
	/// through Instance is seen by every reader.
	/// </summary>
	public static readonly ApiKeys Instance = new ApiKeys();

	public string TAPJOY_APP_ID_IOS = "YOUR_TAPJOY_IOS_APP_ID";
	public string TAPJOY_SECRET_IOS = "YOUR_TAPJOY_IOS_SECRET";
	public string TAPJOY_APP_ID_ANDROID = "YOUR_TAPJOY_ANDROID_APP_ID";
	public string TAPJOY_SECRET_ANDROID = "YOUR_TAPJOY_ANDROID_SECRET";

	public string SPONSORPAY_APP_ID_IOS = "YOUR_SPONSORPAY_IOS_APP_ID";
	public string SPONSORPAY_SECURITY_TOKEN_IOS = "YOUR_SPONSORPAY_IOS_SECURITY_TOKEN";
	public string SPONSORPAY_APP_ID_ANDROID = "YOUR_SPONSORPAY_ANDROID_APP_ID";
	public string SPONSORPAY_SECURITY_TOKEN_ANDROID = "YOUR_SPONSORPAY_ANDROID_SECURITY_TOKEN";

	public string MOPUB_INTERSTITIAL_ID = "YOUR_MOPUB_INTERSTITIAL_ID";
	public string MOPUB_BANNER_ID_PHONE = "YOUR_MOPUB_PHONE_BANNER_ID";
	public string MOPUB_BANNER_ID_TABLET = "YOUR_MOPUB_TABLET_BANNER_ID";
	public string MOPUB_LEADERBOARD_ID = "YOUR_MOPUB_LEADERBOARD_ID";

	/// <summary>
	/// Tablets (shorter side of 1200 pixels or more) get the tablet banner unit.
	/// </summary>
	public string MOPUB_BANNER_ID(Resolution resolution)
	{
		// The shorter side decides, so orientation does not matter. For example, 1920x1200 gives
		// the tablet id and 1136x640 gives the phone id.
		return Mathf.Min(resolution.width, resolution.height) >= 1200 ? MOPUB_BANNER_ID_TABLET : MOPUB_BANNER_ID_PHONE;
	}
}
