/*
 * No-op provider that is never authenticated and hides leaderboards, so the manager drops every
 * score.
 */
using UnityEngine;

public class GoogleGamingServices : GamingServicesProvider
{
	public override bool IsAuthenticated {
		get { return false; }
	}
	
	public override void Authenticate ()
	{
	}
	
	public override bool CanShowLeaderboards {
		get { return false; }
	}
	
	public override void ShowLeaderboards ()
	{
	}
	
	public override void ReportLeaderboardScore (int score)
	{
	}
}
