/*
 * Picks one leaderboard provider in Awake based on the platform and forwards calls to it. It also
 * exposes itself through the static instance.
 */
using UnityEngine;

public class GamingServicesManager : MonoBehaviour
{
	public static GamingServicesManager instance;
	
	private GamingServicesProvider provider;
	
	[SerializeField] private GamingServicesProvider iosProvider;
	[SerializeField] private GamingServicesProvider editorProvider;
	[SerializeField] private GamingServicesProvider defaultProvider;
	[SerializeField] private GamingServicesProvider amazonProvider;
	[SerializeField] private GamingServicesProvider googleProvider;
	
	private void Awake()
	{
		instance = this;
		
		// Only the Amazon platform gets a separate provider; every other platform uses the Google
		// one.
		if(GameConstants.PLATFORM_AMAZON == GameConstants.app_platform) {
			provider = amazonProvider;
		}
		else {
			provider = googleProvider;
		}
	}
	
	public bool CanShowLeaderboards {
		get { return provider.CanShowLeaderboards; }
	}
	
	public void ShowLeaderboards()
	{
		if(provider.CanShowLeaderboards) {
			provider.ShowLeaderboards();
		}
	}
	
	public void ReportLeaderboardScore(int score)
	{
		// Scores reported before authentication are dropped, not queued.
		if(!provider.IsAuthenticated) {
			return;
		}
		
		provider.ReportLeaderboardScore(score);
	}
	
	private void Start()
	{
		// Start follows this object's Awake, so provider is already chosen here.
		provider.Authenticate();
	}
}
