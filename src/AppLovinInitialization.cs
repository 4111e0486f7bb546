using UnityEngine;

public static class AppLovinInitialization {
	private static bool initialized = false;
	/// <summary>
	/// The flag makes setup run once per process, even when more than one handler calls this.
	/// </summary>
	public static void EnsureInitialized() {
		if (!initialized) {
			AppLovin.SetSdkKey(ApiKeys.APPLOVIN_SDK_KEY);
			AppLovin.InitializeSdk ();
			// AppLovin events are routed by GameObject name, so an object named BrinerexAdsManager
			// has to exist to receive them.
			AppLovin.SetUnityAdListener("BrinerexAdsManager");
			initialized = true;
		}
	}
}
