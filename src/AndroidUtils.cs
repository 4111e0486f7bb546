using System;
using UnityEngine;

public static class AndroidUtils
{
	private const string UDID_KEY = "AndroidUtils.UDID";

	/// <summary>
	/// An id made on first use and kept in the prefs, so it stays the same across launches.
	/// </summary>
	public static string GetUDID()
	{
		string udid = PlayerPrefs.GetString(UDID_KEY, "");
		if (udid.Length == 0) {
			udid = Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString(UDID_KEY, udid);
			PlayerPrefs.Save();
		}
		return udid;
	}
}
