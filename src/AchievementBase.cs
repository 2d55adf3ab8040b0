/*
 * Declares static per-category counts and completed IDs, which Achievement redeclares with
 * same-named statics.
 */
using System.Collections.Generic;

public class AchievementBase
{
    public static Dictionary<int, int> AchievementTypeCount
    {
        get; private set;
    }

    public static HashSet<string> CompletedAchievements
    {
        get; private set;
    }
}
