// Stand-in for Unity's engine: Time, Input, Application, Screen, Debug, SystemInfo and Social.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static float scaledTime, unscaledTime, delta;
		internal static int frames;
		public static float timeScale = 1f;
		public static float time { get { return scaledTime; } }
		public static float deltaTime { get { return delta; } }
		/// <summary>
		/// Here fixedDeltaTime is read-only and scales with timeScale. In Unity it is a settable
		/// fixed interval that timeScale does not change.
		/// </summary>
		public static float fixedDeltaTime { get { return Host.Step * timeScale; } }
		/// <summary>
		/// This counts frames times the host step, not the wall clock that Unity reads.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static int frameCount { get { return frames; } }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
		JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10
	}

	// Keys are pressed by the driver (Host.Key); there is no pointer or axis device.
	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		internal static string dataDir = Path.Combine(AppContext.BaseDirectory, "persistent");
		/// <summary>
		/// The platform is always Android here, whatever the process runs on, unlike Unity, which
		/// reports the actual platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static NetworkReachability internetReachability { get; internal set; }
		public static string persistentDataPath { get { Directory.CreateDirectory(dataDir); return dataDir; } }
		static Application() { internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }

		public static void LoadLevel(string name) { Runtime.LoadLevel(name); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Runtime.LoadAdditive(name); }
		/// <summary>
		/// In this stub OpenURL only writes a log line and opens nothing.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		public static void Quit()
		{
			if (Host.QuitRequested) return;
			Host.QuitRequested = true;
			Runtime.Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Write("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Write("Exception: " + exception); }
		static void Write(string line)
		{
			Host.Logs.Add(line);
			Console.WriteLine(line);
		}
	}

	namespace SocialPlatforms
	{
		public interface ILocalUser
		{
			bool authenticated { get; }
			void Authenticate(Action<bool> callback);
		}
	}

	// The local platform's player: sign-in succeeds a frame later; reported scores are kept per board.
	public static class Social
	{
		class LocalUser : SocialPlatforms.ILocalUser
		{
			public bool authenticated { get; set; }
			public void Authenticate(Action<bool> callback) { Host.Later(() => { authenticated = true; if (callback != null) callback(true); }); }
		}
		static LocalUser user = new LocalUser();
		internal static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		public static SocialPlatforms.ILocalUser localUser { get { return user; } }
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Host.Later(() =>
			{
				bool ok = user.authenticated;
				if (ok) { long old; scores[board] = scores.TryGetValue(board, out old) ? Math.Max(old, score) : score; }
				if (callback != null) callback(ok);
			});
		}
		public static void ShowLeaderboardUI()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, long> kv in scores) lines.Add(kv.Key + ": " + kv.Value);
			Debug.Log("Social.ShowLeaderboardUI " + string.Join(", ", lines));
		}
		internal static void Reset() { user = new LocalUser(); scores.Clear(); }
	}
}
