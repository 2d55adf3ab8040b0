using System;
using UnityEngine;
using RalroRo.Extensions;

[Serializable]
public class MapRewardSetting
{
    public const int TotalRewardCount = 9;

    public MapRewardCondition Condition = new MapRewardCondition();
    public MapRewardModifier RewardModifier = new MapRewardModifier();
}

//has all the conditions for starttings
//enemy percentages, beaten the hired knight, collectibles and if there is some special
//Those were used for unlocking some new map's and its missions
//Since the social network profile playes gone and tournament play way sooner,
//all this logic is needed none
[Serializable]
public class MapRewardCondition
{
    public float EnemyPercentage;
    public bool BeatedFriendlyKnight;
    public bool Bugaboo;
    public bool Chest;
    public int MapSpecific;
    public int LivesLost;

    /// <summary>
    /// Each flag is required only when it is set. The enemy percentage reached and mapSpecific must
    /// be at least the configured values. LivesLost is not checked.
    /// </summary>
    public bool MeetCondition(float enemyPercentage, bool beatFriendly, bool bugaboo, bool chest, int mapSpecific)
    {
        return EnemyPercentage <= enemyPercentage &&
               (!BeatedFriendlyKnight || beatFriendly) &&
               (!Bugaboo || bugaboo) &&
               (!Chest || chest) &&
               !(MapSpecific > mapSpecific);

    }
}

//rewards appears at the right down corner when you end the map
//you get rewards:
//
//normally:Bonus from lantern, end with no lives, collected everything and not able to stop the final lantern, chest percentage are possible
//reward able : coins, gems, item
[Serializable]
[GenerateCloneMethod]
public class MapRewardModifier : IClone<MapRewardModifier>
{
    public int AdditionalCoins;
    public float AdditionalCoinPercentage;
    
    public int Item;
    public bool RandomItem;

    public int Tokens;

    public override string ToString()
    {
        return string.Format("{0}, {1}, {2}, {3}, {4}", AdditionalCoins, AdditionalCoinPercentage, Item, RandomItem, Tokens);
    }

    public MapRewardModifier Clone()
    {
        return Clone<MapRewardModifier>();
    }

    /// <summary>
    /// Copies every field into a new T. A subclass's own fields are not copied.
    /// </summary>
    public T Clone<T>() where T : MapRewardModifier, new()
    {
        var c = new T();
        c.AdditionalCoins = AdditionalCoins;
        c.AdditionalCoinPercentage = AdditionalCoinPercentage;
        c.Item = Item;
        c.RandomItem = RandomItem;
        c.Tokens = Tokens;
        return c;
    }
}
