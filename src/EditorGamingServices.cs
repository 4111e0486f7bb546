/*
 * Stands in for a platform gaming service inside the editor. Authentication only sets a local
 * flag. Leaderboards open an OK dialog instead of a real board. Score reports are logged only when
 * debug is set.
 */
using UnityEngine;

public class EditorGamingServices : GamingServicesProvider
{
    public bool debug = false;
    /// <summary>
    /// Starts false and only becomes true through Authenticate; nothing here resets it.
    /// </summary>
    private bool authenticated = false;

    public override bool IsAuthenticated
    {
        get
        {
            return this.authenticated;
        }
    }

    public override void Authenticate()
    {
        authenticated = true;

        if (debug)
        {
            Debug.Log("Authenticed!");
        }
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
        Dialog.Instance.ShowOk("Leaderboard", "If this was running on the device, you would see leaderboards right now!", "OK", () =>
        {
            // nothing
        }, true);
    }

    public override void ReportLeaderboardScore(int score)
    {
        if (debug)
        {
            Debug.Log("Reporting score: " + score);
        }
    }
}
