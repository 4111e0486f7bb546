using System;
using System.Globalization;
using UnityEngine;

public static class UtilScript
{
	public static void Log(string message)
	{
		if (GameConstants.VERBOSE_DEBUGGING) Debug.Log(message);
	}

	public static void LogError(string message)
	{
		Debug.LogError(message);
	}

	/// <summary>
	/// Longs are kept as text, since the prefs hold no long; 0 when absent.
	/// </summary>
	public static long GetLongPref(string key)
	{
		long value;
		return long.TryParse(KeychainPrefs.GetString(key), out value) ? value : 0;
	}

	public static void SaveLongPref(string key, long value)
	{
		KeychainPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));
		KeychainPrefs.Save();
	}

	/// <summary>
	/// A low-end device, told by a small screen (longer side under 800 pixels).
	/// </summary>
	public static bool isShittyDevice()
	{
		return Mathf.Max(Screen.width, Screen.height) < 800;
	}

	public static void SetLayerRecursively(GameObject go, int layer)
	{
		go.layer = layer;
		foreach (Transform child in go.transform) {
			SetLayerRecursively(child.gameObject, layer);
		}
	}

	/// <summary>
	/// Thousands separated by commas: 1234567 gives "1,234,567".
	/// </summary>
	public static string FormatNumber(long number)
	{
		return number.ToString("N0", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Facebook birthdays come as "MM/dd/yyyy" or "yyyy"; "MM/dd" (no year) or anything else gives null.
	/// </summary>
	public static DateTime? ParseFBDate(string date)
	{
		DateTime parsed;
		if (DateTime.TryParseExact(date, new string[] { "MM/dd/yyyy", "yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed)) {
			return parsed;
		}
		return null;
	}
}
