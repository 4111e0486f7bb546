// The start: plays the game's scenes on the engine stand-in and reads a player's commands from standard input.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string scene = "LoadScene", data = null;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--platform" && i + 1 < args.Length) GamePlatform.app_platform = args[++i];
			else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
			else scene = args[i];
		}
		Scenes.Start(scene, data);
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (!Run(line.Trim())) break;
		}
		return 0;
	}

	// One command of the start's language; false ends the session.
	public static bool Run(string line)
	{
		string[] w = line.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		switch (w[0])
		{
			case "quit": return false;
			case "tap": if (!Host.Tap(Rest(line))) Console.WriteLine("no active object named " + Rest(line)); Host.RunFrames(2); break;
			case "send": Send(w[1], w[2], w.Length > 3 ? w[3] : null); Host.RunFrames(2); break;
			case "key": Hold((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true), w.Length > 2 ? float.Parse(w[2], CultureInfo.InvariantCulture) : 0f); break;
			case "wait": Host.RunSeconds(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
			case "pause": Host.PauseApp(); Host.RunFrames(2); break;
			case "resume": Host.ResumeApp(); Host.RunFrames(2); break;
			case "offline": Host.SetOnline(false); break;
			case "online": Host.SetOnline(true); break;
			case "gui": Host.ClickGui(Rest(line)); Host.RunFrames(2); break;
			case "show": foreach (string s in Host.Show()) Console.WriteLine("| " + s); break;
			default: Console.WriteLine("unknown command: " + w[0]); break;
		}
		return true;
	}

	// A native plugin's UnitySendMessage passes text; a number or enum name goes to a method that takes one, as the game's callers pass it.
	static void Send(string name, string method, string arg)
	{
		GameObject go = GameObject.Find(name);
		if (go != null && arg != null)
			foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
				foreach (MethodInfo m in b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					Type t = m.Name == method && m.GetParameters().Length == 1 ? m.GetParameters()[0].ParameterType : null;
					if (t == typeof(string)) break;
					if (t == null) continue;
					try { go.SendMessage(method, t.IsEnum ? Enum.Parse(t, arg) : Convert.ChangeType(arg, t, CultureInfo.InvariantCulture)); return; }
					catch (Exception) { }	// not a value of that type: sent as text
				}
		Host.Send(name, method, arg);
	}

	// Holds the key for the next frame, or for that many seconds, then lets go.
	static void Hold(KeyCode k, float seconds)
	{
		for (float t = 0f; t < seconds; t += Host.Step) { Host.Key(k); Host.Frame(); }
		Host.Key(k);
		Host.RunFrames(2);
	}

	static string Rest(string line)
	{
		int i = line.IndexOf(' ');
		return i < 0 ? "" : line.Substring(i + 1).Trim();
	}
}
