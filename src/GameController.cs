/*
 * Keeps the run's score, distance and best score. It starts or resumes runs, and at death records
 * the best, reports stats and opens the game-over menu. justHadGameOver, set at death, makes
 * ContinuePressed reset stats and the truck. running keeps the play-session timer from starting
 * twice within one run.
 */
using UnityEngine;

public class GameController : MonoBehaviour {
	public static GameController instance;
	// The time scale of normal play; ResetTimeScale returns to it.
	public static float timeScale = 1f;
	const string BEST_SCORE_KEY = "bestScore";

	public Camera mainGameCamera;
	public UILabel scoreLabel;

	[HideInInspector]
	public int score, distance, scoreBestEver;
	[HideInInspector]
	public bool isGameOverState, justHadGameOver;
	bool running;

	void Awake() {
		instance = this;
		// The best score is read once here; after that PlayerDied keeps it up to date.
		scoreBestEver = KeychainPrefs.GetInt(BEST_SCORE_KEY, 0);
	}

	public static void PauseTimeScale() {
		// Zero freezes time-based motion until ResetTimeScale restores the stored scale.
		Time.timeScale = 0f;
	}

	public static void ResetTimeScale() {
		Time.timeScale = timeScale;
	}

	public void SetScore(int newScore) {
		score = newScore;
		if (scoreLabel != null) {
			scoreLabel.text = score.ToString();
		}
	}

	public void SetDistance(int newDistance) {
		// Sets distance alone and, unlike ScoreDistance, adds no points.
		distance = newDistance;
	}

	public void ScorePoints(int points) {
		SetScore(score + points);
	}

	// Every unit travelled also scores a point.
	public void ScoreDistance(int dist) {
		distance += dist;
		ScorePoints(dist);
	}

	public void ResetGameStats() {
		SetScore(0);
		distance = 0;
		RoundStatsTracker.instance.coinsEarned = 0;
	}

	// Starts a run, or resumes one (after a pause, or a saved run at launch). After a game over the run starts afresh.
	public void ContinuePressed() {
		// Runs only after a game over, so resuming from a pause keeps the score and the truck as
		// they were.
		if (justHadGameOver) {
			ResetGameStats();
			Truck.instance.Reset();
			MissionManager.Singleton.BroadcastMessage("OnGameStart", SendMessageOptions.DontRequireReceiver);
		}
		// running prevents a second play session from starting when resuming mid-run.
		if (!running && StatsTracking.GetInstance != null) {
			StatsTracking.GetInstance.StartPlaySession();
		}
		running = true;
		isGameOverState = false;
	}

	public void PlayerDied() {
		isGameOverState = true;
		justHadGameOver = true;
		running = false;
		// The best score is written only when beaten; a tie keeps the old record.
		if (score > scoreBestEver) {
			scoreBestEver = score;
			KeychainPrefs.SetInt(BEST_SCORE_KEY, score);
		}
		if (GamingServicesManager.instance != null) {
			GamingServicesManager.instance.ReportLeaderboardScore(score);
		}
		if (SessionMHandler.Instance != null) SessionMHandler.Instance.LogAction(SessionMHandler.FINISHED_GAME);
		LifetimeStatsTracker.instance.IncrementGamesPlayed();
		StatsTracking.sessionCount++;
		// Values are sent as bucket ranges, not raw numbers. With no StatsTracking instance, play
		// time is sent as "0".
		StatsTracking.logEvent("Game Over", new string[] {"Distance", "Coins", "Games Played", "Play Time"}, new string[] {
			StatsTracking.ToRange(distance, StatsTracking.metersPlayedBuckets),
			StatsTracking.ToRange(RoundStatsTracker.instance.coinsEarned, StatsTracking.coinLevelBuckets),
			StatsTracking.ToRange(LifetimeStatsTracker.instance.GetGamesPlayed(), StatsTracking.gamesPlayedBuckets),
			StatsTracking.GetInstance != null ? StatsTracking.GetInstance.GetMinutesBucketAndStopPlaying() : "0"});
		EnemyManager.instance.pauseBearSpawning = true;
		// Leaving batch mode writes any save put off during the run. The following Save then
		// writes the best score at once.
		KeychainPrefs.ExitBatchMode();
		KeychainPrefs.Save();
		Menu.instance.ShowPauseGameOver(true, score);
	}
}
