/*
 * Connects the gaming-service interface to Unity's Social API for Game Center. Authentication
 * state is read live from Social.localUser rather than cached. ShowLeaderboards therefore decides
 * at call time between the leaderboard UI and a dialog offering to open the Game Center app.
 * Scores go to one fixed leaderboard ID.
 */
using UnityEngine;

public class GameCenterGamingServices : GamingServicesProvider
{
    const string LeaderboardID = "com.brinerex.Explosions.score";

    public override bool IsAuthenticated
    {
        get
        {
            return Social.localUser.authenticated;
        }
    }

    public override void Authenticate()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Debug.Log("Logged into GameCenter");
            }
            else
            {
                Debug.Log("Failed to log into GameCenter");
            }
        });
    }

    public override bool CanShowLeaderboards
    {
        get
        {
            return true;
        }
    }

    public override void ShowLeaderboards()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            Dialog.Instance.ShowYesNo("Login to GameCenter?", "Would you like to open the GameCenter app to login to GameCenter?", "Open", "Later", () => { Application.OpenURL("gamecenter://"); }, () => { }, true);
        }
    }

    public override void ReportLeaderboardScore(int score)
    {
        Debug.Log("Reporting score: " + score);
        // The callback only logs the outcome, so a failed report is neither retried nor passed
        // back to the caller.
        Social.ReportScore(score, LeaderboardID, (bool success) => { if (success) { Debug.Log("Successfully reported score: " + score); } else { Debug.Log("Failed to report score: " + score); } });
    }
}
