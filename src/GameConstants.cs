/*
 * Holds fixed values shared across the game: store platform names, starting amounts, debug and
 * store flags, and social and analytics keys. FLURRY_KEY picks an analytics key by comparing
 * GamePlatform.app_platform against the three platform constants.
 */
using UnityEngine;

///<summary>
/// stores game constants.
///</summary>

public static class GameConstants {

	//Platforms
	public const string PLATFORM_IOS = "iOS";
	public const string PLATFORM_GOOGLE = "Google";
	public const string PLATFORM_AMAZON = "Amazon";
	
	//bucket folder for assetbundles
	public const string bucketFolder = "GrumpyBears";

	// Bundle version
	public const string versionNumber = "1.1";

	public const int START_COINS_AMOUNT = 0;

	public const int START_TNT_AMOUNT = 100;
	
	public const bool GOOGLE_STORE_IS_SANDBOXED = false;
	
	/// <summary>
	/// Unlike the consts above, this is a static field, so it can be switched at runtime.
	/// </summary>
	public static bool VERBOSE_DEBUGGING = true;
	
	//Google public key -- used to verify signature
	public static string googlePublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

	//Twitter Keys
	public static string TWITTER_KEY = "YOUR_TWITTER_CONSUMER_KEY";
	public static string TWITTER_SECRET = "YOUR_TWITTER_CONSUMER_SECRET";

	//Facebook keys
	public static string EVER_FB_CONNECT_PARAM = "EverFbConnected";
	public static string FB_KEY = "YOUR_FACEBOOK_APP_ID";
	public static string FB_SECRET = "YOUR_FACEBOOK_APP_SECRET";
	public static string GRUMPYBEARS_URL = "https://www.facebook.com/example-game-page";
	public static string GRUMPYBEARS_FB_URL = "https://www.facebook.com/example-game-page";
	public static string GRUMPYBEARS_FB_ICON_URL = "http://images.example/images/play/facebook-icon-streaker-main.jpg?v=1";

	//Flurry Key
	public static string app_platform {
		get { return GamePlatform.app_platform; }
	}
	public static string FLURRY_KEY()
	{
		// Comparison is exact and case-sensitive, so a platform string of "ios" matches none of
		// the branches.
		if(app_platform == PLATFORM_IOS)
		{
			return "YOUR_FLURRY_IOS_KEY";
		}
		else if(app_platform == PLATFORM_GOOGLE)
		{
			return "YOUR_FLURRY_GOOGLE_KEY";
		}
		else if(app_platform == PLATFORM_AMAZON)
		{
			return "YOUR_FLURRY_AMAZON_KEY";
		}
		// Reached for any unmatched platform, including null; callers receive null and must handle
		// it.
		Debug.LogError("WARNING!!! NO FLURRY KEY SPECIFIED!");
		return null;
	}
}
