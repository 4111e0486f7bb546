// Stand-in for Prime31's Amazon GameCircle plugin (GameCircle, GameCircleManager): a local player signs in (not offline);
// submitted scores are kept per leaderboard and the overlay logs them.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameCircleManager
{
	public static Action serviceReadyEvent;
	public static Action<string> serviceNotReadyEvent;
}

public static class GameCircle
{
	public static readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

	public static void init(bool supportsAchievements, bool supportsLeaderboards, bool supportsWhispersync, bool showPopups)
	{
		bool online = Application.internetReachability != NetworkReachability.NotReachable;
		Host.Later(() => { if (online) GameCircleManager.serviceReadyEvent?.Invoke(); else GameCircleManager.serviceNotReadyEvent?.Invoke("offline"); });
	}

	public static void submitScore(string leaderboardId, long score)
	{
		long best;
		if (!bestScores.TryGetValue(leaderboardId, out best) || score > best) bestScores[leaderboardId] = score;
		Debug.Log("GameCircle: score " + score + " submitted to " + leaderboardId);
	}

	public static void showLeaderboardsOverlay()
	{
		Debug.Log("GameCircle: leaderboards overlay shown");
		foreach (KeyValuePair<string, long> board in bestScores) Debug.Log("GameCircle leaderboard " + board.Key + ": local player " + board.Value);
	}
}
