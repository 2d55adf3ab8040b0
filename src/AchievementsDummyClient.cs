/*
 * Achievement client that only writes each report's ID and percentage to the Unity console;
 * Rescape just logs.
 */
using UnityEngine;

public class AchievementsDummyClient : AchievementsFactory
{

    public void Report(RalroRo.Achievement achievement, float percentage)
    {
        Debug.Log("Dummy - Achievement report: " + achievement.ID + " Percentage: " + percentage);
    }

    public void Rescape()
    {
        Debug.Log("Dummy - Rescape");
    }

    public void GenerateFilesGUI()
    {

    }
}
