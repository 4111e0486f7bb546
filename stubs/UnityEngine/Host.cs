// Stand-in for Unity's engine: Host, the driver that plays the scripts in place of the Unity player (not a Unity API).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Host
	{
		public const float Step = 1f / 30f;
		internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
		internal static readonly List<Action> later = new List<Action>();
		static readonly List<Func<IEnumerable<string>>> reporters = new List<Func<IEnumerable<string>>>();

		public static bool QuitRequested;
		// Raised by Reset: the app starts again as a new process, so the native plugins' stand-ins drop their listeners.
		public static event Action Relaunched;
		public static readonly List<string> Logs = new List<string>();

		public static void Reset(string dataPath = null)
		{
			Runtime.Reset();
			Time.frames = 0;
			Time.scaledTime = Time.unscaledTime = Time.delta = 0f;
			Time.timeScale = 1f;
			Random.seed = 0;
			Input.held.Clear(); pendingKeys.Clear();
			later.Clear();
			Logs.Clear();
			QuitRequested = false;
			GUI.click = null;
			GUI.drawn.Clear(); GUI.lastDrawn.Clear();
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Application.dataDir = dataPath ?? Path.Combine(Path.GetTempPath(), "unity-standin-" + Guid.NewGuid().ToString("N"));
			PlayerPrefs.Unload();
			Resources.cache.Clear();
			Social.Reset();
			RenderSettings.fogColor = Color.gray;
			AudioListener.volume = 1f;
			Relaunched?.Invoke();
		}

		public static void RegisterScene(string name, Action build)
		{
			Runtime.scenes[name] = build;
		}
		public static void LoadScene(string name) { Application.LoadLevel(name); }

		public static void RegisterPrefab(string resourcePath, Func<GameObject> build)
		{
			Runtime.prefabFactories[resourcePath] = build;
			Runtime.prefabs.Remove(resourcePath);
		}

		public static void Frame() { Runtime.Frame(); }
		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Runtime.Frame(); }
		public static void RunSeconds(float s) { RunFrames(Mathf.CeilToInt(s / Step - 0.001f)); }
		public static void Later(Action a) { later.Add(a); }

		// NGUI's click: the active object of that name gets OnClick, unless its collider is switched off.
		public static bool Tap(string objectName)
		{
			GameObject go = GameObject.Find(objectName);
			if (go == null) return false;
			Collider c = go.GetComponent<Collider>();
			if (c != null && !c.enabled) return false;
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			return true;
		}

		public static void Send(string objectName, string method, string arg)
		{
			GameObject go = GameObject.Find(objectName);
			if (go == null) Debug.LogWarning("SendMessage: object " + objectName + " not found!");
			else go.SendMessage(method, arg);
		}

		public static void Key(KeyCode k) { pendingKeys.Add(k); }

		public static void PauseApp()
		{
			Runtime.Broadcast("OnApplicationPause", true);
			PlayerPrefs.Save();
		}
		public static void ResumeApp() { Runtime.Broadcast("OnApplicationPause", false); }

		public static void SetOnline(bool online)
		{
			Application.internetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
		}

		public static void ClickGui(string text) { GUI.click = text; }

		public static void AddScreenReporter(Func<IEnumerable<string>> reporter) { reporters.Add(reporter); }
		public static List<string> Show()
		{
			List<string> res = new List<string>();
			foreach (Func<IEnumerable<string>> r in reporters) res.AddRange(r());
			res.AddRange(GUI.lastDrawn);
			return res;
		}
	}
}
