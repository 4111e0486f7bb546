using BrinerexAds;

public static class BrinerexAdLib
{
	/// <summary>
	/// Sets the platform the ad layer serves and starts loading the first interstitial.
	/// </summary>
	public static void SetPlatform(Platform platform)
	{
		BrinerexAdsPlatform.currentPlatform = platform;
		BrinerexInterstitialManager.RequestInterstital();
	}
}
