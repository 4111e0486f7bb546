/*
 * Abstract leaderboard service contract: authentication state, authenticating, and showing or
 * submitting scores.
 */
using UnityEngine;

public abstract class GamingServicesProvider : MonoBehaviour
{
	public abstract bool IsAuthenticated { get; }
	public abstract void Authenticate();
	
	public abstract bool CanShowLeaderboards { get; }
	public abstract void ShowLeaderboards();
	public abstract void ReportLeaderboardScore(int score);
}
