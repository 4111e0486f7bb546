// Stand-in for Prime31's Flurry analytics plugin for Android (FlurryAndroid): sessions and events are recorded in `events`.
using System.Collections.Generic;
using UnityEngine;

public static class FlurryAndroid
{
	public static readonly List<string> events = new List<string>();

	public static void onStartSession(string apiKey, bool enableErrorReporting, bool logUseOfAdIds)
	{
		Record("session start");
	}

	public static void onEndSession()
	{
		Record("session end");
	}

	/// <summary>
	/// Events are only recorded in events and the console log; unlike Flurry, nothing is sent to
	/// its servers.
	/// </summary>
	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		string entry = (isTimed ? "timed event " : "event ") + eventName;
		if (parameters != null && parameters.Count > 0)
		{
			List<string> pairs = new List<string>();
			foreach (KeyValuePair<string, string> p in parameters) pairs.Add(p.Key + "=" + p.Value);
			entry += " {" + string.Join(", ", pairs.ToArray()) + "}";
		}
		Record(entry);
	}

	public static void endTimedEvent(string eventName)
	{
		Record("end timed event " + eventName);
	}

	static void Record(string entry)
	{
		events.Add(entry);
		Debug.Log("Flurry: " + entry);
	}
}
