/*
 * ScriptableObject singleton that lists the achievement definitions and counts progress toward
 * them. Consume adds a value to the shared count for a category and checks every listed
 * achievement with that category. It reports any achievement that has just completed through the
 * Android client, then repeats the same steps for the parent category.
 */
using System;
using System.Collections.Generic;
using RalroRo;
using RalroRo.Attributes;
using UnityEngine;

public class Achievements : ScriptableObject
{
    private static Achievements instance;

    public List<RalroRo.Achievement> AchievementList = new List<RalroRo.Achievement>();

    public static Achievements Instance
    {
        get
        {
            if (instance == null)
            {
                // Loaded or created on first access; Init only triggers this early.
                instance = ScriptableObjectHelper.CreateOrLoadInstance<Achievements>();
            }
            return instance;
        }
    }

    public static void Init()
    {
        instance = Instance;
    }

    private static readonly AchievementsFactory factory = new AchievementsAndroidClient();
    public static bool Contains(string ID)
    {
        return RalroRo.Achievement.CompletedAchievements.Contains(ID);
    }

    public static void Consume(ID4 from, int value = 1)
    {
        if (!RalroRo.Achievement.AchievementTypeCount.ContainsKey(from))
        {
            RalroRo.Achievement.AchievementTypeCount.Add(from, 0);
        }
        RalroRo.Achievement.AchievementTypeCount[from] += value;
        for (int i = 0, n = Instance.AchievementList.Count; i < n; i++)
        {
            // CheckCompletition returns true only on the call that first reaches Value, so each
            // achievement is reported once.
            if (Instance.AchievementList[i].ID4 == from && Instance.AchievementList[i].CheckCompletition())
            {
                factory.Report(Instance.AchievementList[i], Instance.AchievementList[i].Completition);
            }
        }
        if (from.hasSuper)
        {
            Achievements.Consume(from.super, value);
        }
    }
}
