/*
 * Wraps Flurry analytics on Android and keeps session statistics for it. One persistent instance
 * starts the Flurry session once. On each app pause it adds elapsed play time to the keychain
 * total, reports the session's games and currency, ends every timed event still open, and ends the
 * Flurry session; on resume it restarts the play timer and zeroes the counters. Static logEvent
 * overloads build parameter dictionaries for FlurryHelper, and the ToRange helpers turn counts
 * into bucket labels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class StatsTracking : MonoBehaviour
{
	
	// used to sum actual session time
	private bool playing;
	/// <summary>
	/// Time.time at the last StartPlaySession; play time is accumulated only while playing is true.
	/// </summary>
	private float sessionStart;
	
	/// <summary>
	/// Per-session counters incremented by other code, reported by RecordSessionStats on pause and
	/// reset to 0 on resume.
	/// </summary>
	public static  int sessionCount = 0;
	public static int coinCount = 0;
	
	public static float totalSessionTime = 0;
	
	public static DateTime firstTurnRegistered;
	
	private static List<object> androidEventBatch;
	
	/// <summary>
	/// Names of timed events begun through startTimedEvent and not yet ended; a pause ends them all
	/// and clears the list.
	/// </summary>
	private List<string> runningEvents = new List<string>();
	
	/// <summary>
	/// Ascending thresholds for ToRange and ToNumericRangeBottom; each label runs from one
	/// threshold (inclusive) to the next (exclusive).
	/// </summary>
	public static double[] ratioBuckets = {0.05, 0.1, 0.2, 0.3, 0.4, 0.5, 0.6, 0.7, 0.8, 0.9, 1, 1.1, 1.2, 1.3, 1.4, 1.5, 1.6, 1.7, 1.8, 1.9, 2};
	public static int[] coinLevelBuckets = {50, 100, 150, 200, 250, 500, 1000, 1500, 2000, 2500, 3000, 4000, 5000, 7500, 10000};
	public static int[] playTimeMinuteBuckets = {0, 1, 2, 3, 4, 6, 8, 10, 15, 20, 25, 30, 40, 50, 60, 90, 120, 180, 240, 300, 360, 480, 600, 1000, 1500, 2000, 3000, 5000};
	public static int[] gamesPlayedBuckets = {0, 1, 2, 3, 4, 5, 6, 11, 16, 21, 31, 50, 100, 150, 200, 300, 400, 500, 600, 700};
	public static int[] metersPlayedBuckets = {1000, 2500, 5000, 10000, 20000, 30000, 40000, 50000, 75000, 100000, 150000, 200000, 400000, 600000, 800000, 1000000, 1500000, 2000000, 5000000, 10000000};
	public static int[] totalCoinsBuckets = {15, 30, 45, 60, 75, 90, 105, 120, 135, 150, 165, 180, 195, 210, 225, 240};
	public static int[] matchesBucket = {1, 2, 3, 4, 5, 6, 11, 21, 31, 41, 51, 101, 501};
	public static int[] splitTimesBucket = {0, 1, 3, 4, 5, 10, 15, 20, 25, 30};
	public static int[] completeTimesBucket = {0, 11, 21, 31, 61, 121, 181, 241, 361, 721, 1081, 1441, 2881, 4321, 5761, 7201, 8641, 10081, 20161};

	
	/// <summary>
	/// Static, so the Flurry session starts only once per process.
	/// </summary>
	private static bool startedFlurry = false;
	
	private static StatsTracking myInstance;
	public static StatsTracking GetInstance
	{
		get { return myInstance; }
	}
	
	/// <summary>
	/// Keeps one instance that survives scene loads; any copy destroys itself.
	/// </summary>
	void Awake()
	{
		if (null != myInstance)
		{
			Destroy(gameObject);
			return;
		}
		
		myInstance = this;
		
		DontDestroyOnLoad(gameObject);
	}
	
	// Use this for initialization
	void Start () 
	{
		myInstance = this;
		initSession();
	}
	
	void OnApplicationPause(bool isPaused)
	{
		if(isPaused)
		{
			if(playing){
				// Elapsed time is saved now, and StartPlaySession resets sessionStart on resume,
				// so time before the pause is counted only once.
				float secondsPassed = Time.time - sessionStart;
				float sessionSecondsPrevious = KeychainPrefs.GetFloat("totalSessionTime", 0);
				
				KeychainPrefs.SetFloat("totalSessionTime", sessionSecondsPrevious+secondsPassed);
			}
			
			RecordSessionStats();
			
			// endTimedEventConcurrent leaves the list untouched, because removing from
			// runningEvents inside this foreach would throw; the list is cleared afterwards.
			foreach(string eventName in runningEvents)
			{
				endTimedEventConcurrent(eventName);
			}
			
			runningEvents.Clear();
			
			CommitLogTransaction();
			
			FlurryAndroid.onEndSession();
		}else{
			if(playing){
				StartPlaySession();
			}
			sessionCount = 0;
			coinCount = 0;
		}
	}
	
	public void StartPlaySession()
	{
		sessionStart = Time.time;
		playing = true;
	}
	
	/// <summary>
	/// Adds the time since the last StartPlaySession to the stored total, stops the timer and
	/// buckets the total in whole minutes: a 125-second total gives 2 minutes, labelled "2-3".
	/// </summary>
	public string GetMinutesBucketAndStopPlaying()
	{
		float secondsPassed = Time.time - sessionStart;
		float sessionSecondsPrevious = KeychainPrefs.GetFloat("totalSessionTime", 0);
		float totalSecondsPlayed = sessionSecondsPrevious + secondsPassed;
		
		KeychainPrefs.SetFloat("totalSessionTime", totalSecondsPlayed);
		
		playing = false;
		
		return ToRange((int)(totalSecondsPlayed/60), playTimeMinuteBuckets);
	}
	
	public void RecordSessionStats()
	{
		logEvent("Session Ended", new string[]{"Games Played", "Currency Generated"}, new string[]{ToRange(sessionCount, gamesPlayedBuckets), ToRange(coinCount, totalCoinsBuckets)});
		CommitLogTransaction();
	}
	
	public void initSession()
	{
		if (startedFlurry == false)
		{
			FlurryAndroid.onStartSession(GameConstants.FLURRY_KEY(), true, false);
			
			
			startedFlurry = true;
			androidEventBatch = new List<object>();
		}
	}
	
	public static void logEvent( string eventName )
	{
		FlurryHelper.logEvent(eventName);
	}
	
	public static void logEvent( string eventName, Dictionary<string, string> parameters )
	{
		FlurryHelper.logEvent(eventName, parameters);
	}
	
	public static void CommitLogTransaction()
	{		
	}
	
	/// <summary>
	/// A null parameterName logs the event with an empty parameter set.
	/// </summary>
	public static void logEvent( string eventName, string parameterName, string parameterValue )
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		if(parameterName != null)
			parameters.Add(parameterName, parameterValue);
		
		logEvent(eventName, parameters);
	}
	
	/// <summary>
	/// Pairs names and values by index, so parameterValues must be at least as long as
	/// parameterNames; a repeated name throws from Dictionary.Add.
	/// </summary>
	public static void logEvent( string eventName, string[] parameterNames, string[] parameterValues )
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		
		if(parameterNames != null)
		{
			int i = 0;
			foreach(string param in parameterNames)
			{
				parameters.Add (param, parameterValues[i++]);
			}
		}
		
		logEvent(eventName, parameters);
	}
	
	/// <summary>
	/// Requires myInstance, which Awake sets. The name is tracked so that a pause can end the
	/// event.
	/// </summary>
	public static void startTimedEvent( string eventName)
	{
		UnityEngine.Debug.Log("startTimedEvent(" + eventName + ")");
		
		myInstance.runningEvents.Add(eventName);
		
		FlurryHelper.startTimedEvent(eventName);
	}
	
	public static void endTimedEvent( string eventName)
	{
		UnityEngine.Debug.Log("endTimedEvent(" + eventName + ")");
		
		// List.Remove drops only the first matching entry, so an event started twice stays listed
		// once.
		myInstance.runningEvents.Remove(eventName);
		
		FlurryAndroid.endTimedEvent(eventName);
	}
	
	public static void endTimedEventConcurrent( string eventName)
	{
		FlurryAndroid.endTimedEvent(eventName);
	}
	
	/// <summary>
	/// Finds the first threshold above value and labels the span below it: with gamesPlayedBuckets,
	/// 7 gives "6-11". A value below the first threshold gives "0-" plus that threshold, a value at
	/// or above the last gives "&gt;" plus the last, and an empty array gives an empty string.
	/// </summary>
	public static string ToRange(int value, int[] rangeDelimits)
	{
		for(int j = 0; j < rangeDelimits.Length; j++)
		{
			if(value < rangeDelimits[j] && j == 0)
			{
				return ("0-" + rangeDelimits[j]);
			}
			
			if(j == rangeDelimits.Length - 1 && value >= rangeDelimits[j])
				return (">" + rangeDelimits[rangeDelimits.Length -1] );
			
			if(value < rangeDelimits[j])
			{
				return rangeDelimits[j-1] + "-" + rangeDelimits[j];
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Same search as ToRange, but returns the lower bound. With gamesPlayedBuckets, 7 gives 6;
	/// below the first threshold gives 0, and at or above the last gives the last.
	/// </summary>
	public static int ToNumericRangeBottom(int value, int[] rangeDelimits)
	{
		for(int j = 0; j < rangeDelimits.Length; j++)
		{
			if(value < rangeDelimits[j] && j == 0)
			{
				return 0;
			}
			
			if(j == rangeDelimits.Length - 1 && value >= rangeDelimits[j])
				return rangeDelimits[rangeDelimits.Length -1] ;
			
			if(value < rangeDelimits[j])
			{
				return rangeDelimits[j-1];
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Double version of ToRange. Labels use the current culture's number format: 0.25 with
	/// ratioBuckets gives "0.2-0.3" where the decimal separator is a point.
	/// </summary>
	public static string ToRange(double value, double[] rangeDelimits)
	{
		for(int j = 0; j < rangeDelimits.Length; j++)
		{
			if(value < rangeDelimits[j] && j == 0)
			{
				return ("0-" + rangeDelimits[j]);
			}
			
			if(j == rangeDelimits.Length - 1 && value >= rangeDelimits[j])
				return (">" + rangeDelimits[rangeDelimits.Length -1] );
			
			if(value < rangeDelimits[j])
			{
				return rangeDelimits[j-1] + "-" + rangeDelimits[j];
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Joins with commas and no spaces: {1, 2, 3} gives "1,2,3".
	/// </summary>
	public static string IntArrayToString(int[] ints)
	{
		string[] strings = new string[ints.Length];
		
		for(int i = 0; i < ints.Length; i++)
		{
			strings[i] = ints[i].ToString();
		}
		
		return string.Join(",", strings);
	}
}
