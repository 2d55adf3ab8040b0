/*
 * Achievement client whose Report only logs the ID and percentage; its URL template takes an
 * object path segment and an access token.
 */
using UnityEngine;

public class AchievementsFacebookClient : AchievementsFactory
{
    static string AchivementsURL = "https://graph.facebook.com/v2.2/{0}/achievements?access_token={1}&format=json&method=get&pretty=1&suppress_http_code=1";
    public void Report(RalroRo.Achievement achievement, float percentage)
    {
        Debug.Log("Achievement post: " + achievement.ID + " Percentage: " + percentage);
    }
}
