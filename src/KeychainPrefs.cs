/*
 * Every getter and setter passes straight to PlayerPrefs; only the write to disk is managed. Two
 * flags record whether saves are being put off and whether one is owed. GameController.PlayerDied
 * ends the batch.
 */
using UnityEngine;

/// <summary>
/// The game's secure prefs, kept through PlayerPrefs. In batch mode (during a run) Save is put off
/// until ExitBatchMode.
/// </summary>
public static class KeychainPrefs
{
	private static bool batchMode;
	private static bool savePending;

	public static int GetInt(string key, int defaultValue = 0) { return PlayerPrefs.GetInt(key, defaultValue); }
	public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
	public static float GetFloat(string key, float defaultValue = 0f) { return PlayerPrefs.GetFloat(key, defaultValue); }
	public static void SetFloat(string key, float value) { PlayerPrefs.SetFloat(key, value); }
	public static string GetString(string key, string defaultValue = "") { return PlayerPrefs.GetString(key, defaultValue); }
	public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
	public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
	public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }

	public static void Save()
	{
		if (batchMode) {
			// Records the skipped save so ExitBatchMode can write it. Many calls within a batch
			// still produce a single write.
			savePending = true;
			return;
		}
		PlayerPrefs.Save();
	}

	public static void SaveEvenIfInBatch()
	{
		// Clears the owed flag, because this write covers it, even in batch mode.
		savePending = false;
		PlayerPrefs.Save();
	}

	public static void EnterBatchMode()
	{
		batchMode = true;
	}

	public static void ExitBatchMode()
	{
		batchMode = false;
		// Writes only if a Save was put off; otherwise leaving batch mode touches nothing on disk.
		if (savePending) SaveEvenIfInBatch();
	}
}
