using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Remote settings: fetches the JSON at settingsURL (an http URL through WWW, else a file under the
/// program's folder) and raises SettingsChangedEvent. Absent values give the caller's default.
/// </summary>
public class FetchSettings : Singleton<FetchSettings>
{
	public string settingsURL = "Resources/settings.json";

	private static Action settingsChanged;
	private JObject settings;

	/// <summary>
	/// A handler added after the settings arrived hears them at once.
	/// </summary>
	public static event Action SettingsChangedEvent {
		add {
			settingsChanged += value;
			if (GetInstance != null && GetInstance.settings != null) value();
		}
		remove { settingsChanged -= value; }
	}

	void Awake()
	{
		if (SingletonFailure()) return;
		DontDestroyOnLoad(gameObject);
	}

	IEnumerator Start()
	{
		if (GetInstance != this) yield break;
		string json;
		if (settingsURL.StartsWith("http")) {
			WWW www = new WWW(settingsURL);
			yield return www;
			if (!string.IsNullOrEmpty(www.error)) {
				Debug.Log("FetchSettings - fetch failed: " + www.error);
				yield break;
			}
			json = www.text;
		} else {
			string path = Path.Combine(AppContext.BaseDirectory, settingsURL);
			if (!File.Exists(path)) {
				Debug.Log("FetchSettings - no settings at " + path);
				yield break;
			}
			json = File.ReadAllText(path);
		}
		settings = JObject.Parse(json);
		Debug.Log("FetchSettings - settings loaded");
		if (settingsChanged != null) settingsChanged();
	}

	private JToken Find(string[] path)
	{
		JToken token = settings;
		foreach (string key in path) {
			if (!(token is JObject)) return null;
			token = token[key];
		}
		return token;
	}

	public T GetSetting<T>(T defaultValue, params string[] path)
	{
		JToken token = Find(path);
		return token == null ? defaultValue : token.ToObject<T>();
	}

	public List<T> GetListSetting<T>(List<T> defaultValue, params string[] path)
	{
		JToken token = Find(path);
		return token is JArray ? token.ToObject<List<T>>() : defaultValue;
	}

	public Dictionary<string, T> GetDictionarySetting<T>(Dictionary<string, T> defaultValue, params string[] path)
	{
		JToken token = Find(path);
		return token is JObject ? token.ToObject<Dictionary<string, T>>() : defaultValue;
	}
}
