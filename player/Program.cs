// The start: plays the game's scenes on the engine stand-in and reads a player's commands from standard input.
using System;
using System.Globalization;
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
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null) Run(line.Trim());
		Application.Quit();
		return 0;
	}

	// One command of the start's language; quit quits the app as the player does.
	public static void Run(string line)
	{
		string[] w = line.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		switch (w[0])
		{
			case "quit": Application.Quit(); break;
			case "tap": if (!Host.Tap(Rest(line))) Console.WriteLine("no active object named " + Rest(line)); Host.RunFrames(2); break;
			case "send": Host.Send(w[1], w[2], w.Length > 3 ? w[3] : null); Host.RunFrames(2); break;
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
