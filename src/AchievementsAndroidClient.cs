/*
 * Reports achievements to Unity's Social API for an authenticated local user, logging progress and
 * sending only completions, as 100 percent against the Google ID.
 */
using System;
using UnityEngine;
using RalroRo;

public class AchievementsAndroidClient : AchievementsFactory
{
    const bool LogEnabled = true;

    static void Log(string msg)
    {
        Debug.Log(msg);
    }

    public void Report(Achievement achievement, float percentage)
    {
        if ( Social.localUser.authenticated)
        {
            Log(achievement.ID + ": " + percentage);
            // Partial progress, such as 0.5, is only logged and never sent.
            if (percentage >= 1)
            {
                Log("Achievement earned. Starting report!");
                Social.ReportProgress(achievement.PlatformID.GoogleID, 100, (bool result) =>
                {
                    Log(result ? "Reported achievement" : "Failed to report achievement");
                });
            }
        }
    }
}
