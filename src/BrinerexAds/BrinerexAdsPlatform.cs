namespace BrinerexAds
{
	/// <summary>
	/// The platform the ad layer serves, set by BrinerexAdLib.SetPlatform.
	/// </summary>
	public static class BrinerexAdsPlatform
	{
		public static Platform currentPlatform = Platform.GOOGLE;
	}
}
