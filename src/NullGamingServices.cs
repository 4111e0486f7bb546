/*
 * Provider with no service behind it: it reports unauthenticated, hides leaderboards and ignores
 * every call.
 */
using UnityEngine;

public class NullGamingServices : GamingServicesProvider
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
