// Stand-in for the Flurry helper scripts (FlurryHelper, used by StatsTracking; FlurryDemo, used by the ads test screen):
// they pass events to FlurryAndroid.
using System.Collections.Generic;

public static class FlurryHelper
{
	public static void logEvent(string eventName)
	{
		FlurryAndroid.logEvent(eventName, null, false);
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		FlurryAndroid.logEvent(eventName, parameters, false);
	}

	public static void startTimedEvent(string eventName)
	{
		FlurryAndroid.logEvent(eventName, null, true);
	}
}

public class FlurryDemo
{
	public static readonly FlurryDemo instance = new FlurryDemo();

	public void logEvent(string eventName)
	{
		FlurryHelper.logEvent(eventName);
	}
}
