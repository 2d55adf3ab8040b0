/*
 * Keeps one tile-map level's progress: which level it is, how many times objects were interacted
 * with (counted by name and by UUID), a set of ignored UUIDs, and a list of stats with one entry
 * per recorded play. Rewards are judged from those stats. Completed tests the whole list,
 * PreviouslyCompleted tests all but the last entry, and NewlyCompleted is the difference between
 * them. A new stat must therefore be added with AddStat before asking what was just earned. Reward
 * rules and modifiers come from the level's entry in Levels.Instance, found by Field and Level.
 */
using System;
using System.Collections.Generic;
using RalroRo.Extensions;
using RalroRo.Helpers;
using ProtoBuf;
using UnityEngine;

/// <summary>
/// Only the six ProtoMember fields are persisted; every computed property is excluded from JSON and
/// has no ProtoMember number, so it is rebuilt from the fields on read.
/// </summary>
[Serializable]
[ProtoContract]
[GenerateCloneMethod]
public class TileMapState : IClone<TileMapState>
{
  public TileMapState Clone()
  {
    return Clone<TileMapState>();
  }

  /// <summary>
  /// Field and Level are copied by value and the four collections go through the CloneSafe helpers.
  /// The generic form lets a subclass with a parameterless constructor get a clone of its own type.
  /// </summary>
  public T Clone<T>() where T : TileMapState, new()
  {
    var clone = new T();
    clone.Field = Field;
    clone.Level = Level;
    clone.InteractedObjectsName = DictionaryExtension.CloneSafe(InteractedObjectsName);
    clone.InteractedObjectsUUID = DictionaryExtension.CloneSafe(InteractedObjectsUUID);
    clone.IgnoredObjectsUUID = HashSetExtension.CloneSafe(IgnoredObjectsUUID);
    clone.PreviousStats = ListExtension.CloneSafe(PreviousStats);
    return clone;
  }

  [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
  public string LevelName
  {
    get
    {
      // Field 0 with Level 0 shows the tutorial label. The localization key is built from the
      // lowercased FieldTypes name. Field 0 shows Level as is, while other fields show Level + 1:
      // Field 0 Level 3 ends in " - 3", Field 1 Level 3 ends in " - 4".
      if (Field == 0 && Level == 0)
      {
        return LanguageManager.Get("tutorial_start_label");
      }
      if (Field == 0)
      {
        return LanguageManager.Get("field_" + ((FieldTypes)Field).ToString().ToLower() + "_name") + " - " + Level;
      }
      else
      {
        return LanguageManager.Get("field_" + ((FieldTypes)Field).ToString().ToLower() + "_name") + " - " + (Level + 1);
      }
    }
  }

  [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
  public bool IsCompleted
  {
    get { return PreviousStats.Count > 0; }
  }

  [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
  public int StatsCount
  {
    get { return PreviousStats.Count; }
  }

  [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
  public bool Available
  {
    get
    {
      // The first level of a field is open from the start; any later level opens once the level
      // before it has at least one recorded stat.
      if (Level == 0)
      {
        return true;
      }
      else
      {
        return PreviousLevel.IsCompleted;
      }
    }
  }

  [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
  public TileMapState PreviousLevel
  {
    get
    {
      // Level 0 resolves to level 0 itself. The lookup uses LevelSelector.FieldType rather than
      // this state's Field.
      if (Level == 0)
      {
        return TileMapStates.GetTileMapState(LevelSelector.FieldType, Level);
      }
      else
      {
        return TileMapStates.GetTileMapState(LevelSelector.FieldType, Level - 1);
      }
    }
  }

  [ProtoMember(1)]
  public int Field;

  [ProtoMember(2)]
  public int Level;

  /// <summary>
  /// Per-name interaction counts, raised by Interact and read back through
  /// InteractedObjectsNameCount.
  /// </summary>
  [ProtoMember(3)]
  public Dictionary<string, int> InteractedObjectsName = new Dictionary<string, int>();

  [ProtoMember(4)]
  public Dictionary<string, int> InteractedObjectsUUID = new Dictionary<string, int>();

  [ProtoMember(5)]
  public HashSet<string> IgnoredObjectsUUID = new HashSet<string>();

  /// <summary>
  /// Appended by AddStat, oldest first; the last entry is treated as the newest play by
  /// PreviouslyCompleted.
  /// </summary>
  [ProtoMember(6)]
  [JsonSerialize]
  public List<TileMapStat> PreviousStats = new List<TileMapStat>();

  [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
  public MapRewardSetting[] MapRewardSettings
  {
    get { return Levels.Instance.Sections[Field].Levels[Level].MapRewardSettings; }
  }

  public bool Completed(MapRewardSettingEnum reward)
  {
    // The count check comes first because ConditionMet reads a maximum over the list, which needs
    // at least one entry.
    return PreviousStats != null && PreviousStats.Count > 0 && ConditionMet(PreviousStats, reward);
  }

  public bool PreviouslyCompleted(MapRewardSettingEnum reward)
  {
    // Needs two entries so the list without its last stat is not empty. Example: stats [A, B]
    // where only B meets Star1 gives Completed true and PreviouslyCompleted false on [A], so
    // NewlyCompleted is true.
    return PreviousStats != null && PreviousStats.Count > 1 && ConditionMet(PreviousStats.WithoutLast(), reward);
  }

  public bool NewlyCompleted(MapRewardSettingEnum reward)
  {
    return Completed(reward) && !PreviouslyCompleted(reward);
  }

  public void AddStat(TileMapStat currentLevelStat)
  {
    PreviousStats.Add(currentLevelStat);
  }

  [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
  public int StarCount
  {
    // Counts how many of the three stars are met by the stats taken together, giving 0 to 3.
    get { return (Completed(MapRewardSettingEnum.Star1) ? 1 : 0) + (Completed(MapRewardSettingEnum.Star2) ? 1 : 0) + (Completed(MapRewardSettingEnum.Star3) ? 1 : 0); }
  }

  [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
  public int CollectibleCount
  {
    get { return (Completed(MapRewardSettingEnum.Collectible1) ? 1 : 0) + (Completed(MapRewardSettingEnum.Collectible2) ? 1 : 0) + (Completed(MapRewardSettingEnum.Collectible3) ? 1 : 0); }
  }

  [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
  public bool FriendlyKnightBeaten
  {
    get { return true; }
  }

  [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
  public float EnemiesKilled
  {
    // Reads the enemy percentage of the stat ranked highest by it, or 0 when there are no stats.
    get { return PreviousStats != null && PreviousStats.Count > 0 ? PreviousStats.Max(l => l.EnemyPercentages).EnemyPercentages : 0; }
  }

  [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
  public int TotalCollectedCoin
  {
    get { return PreviousStats.Sum(c => c.Coins); }
  }

  [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
  public int TotalDeaths
  {
    get { return PreviousStats.Sum(c => c.LifeLoss); }
  }

  [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
  public string TotalTime
  {
    // Sums the time spans between each stat's start and end ticks, then formats the total.
    get { return DateHelper.GetFormattedTime(PreviousStats.Sum(c => new DateTime(c.EndTime) - new DateTime(c.StartTime))); }
  }

  public void Save()
  {
    // Stores this instance in TileMapStates under its own Field and Level.
    TileMapStates.SetTileMapState((FieldTypes)Field, Level, this);
  }

  public static bool ConditionMet(List<TileMapStat> list, MapRewardCondition condition)
  {
    // Takes the highest enemy percentage across all stats and turns NaN into 0 before it is passed
    // on. Every other flag counts if any single play achieved it.
    var percentages = list.Max(l => l.EnemyPercentages).EnemyPercentages;
    if (float.IsNaN(percentages))
    {
      percentages = 0;
    }

    var friendlyBeaten = list.Any(l => l.FriendlyBeaten);
    var bugabooFound = list.Any(l => l.BugabooFound);
    var chestFound = list.Any(l => l.ChestFound);
    var collectibleOne = list.Any(l => l.MapSpecific[0]);
    var collectibleTwo = list.Any(l => l.MapSpecific[1]);
    var collectibleThree = list.Any(l => l.MapSpecific[2]);
    // Collectibles found in different plays add up: one play with slot 0 and another with slot 2
    // give 2.
    var collectibleStat = (collectibleOne ? 1 : 0) + (collectibleTwo ? 1 : 0) + (collectibleThree ? 1 : 0);
    return condition.MeetCondition(percentages, friendlyBeaten, bugabooFound, chestFound, collectibleStat);
  }

  public bool ConditionMet(List<TileMapStat> list, MapRewardSettingEnum reward)
  {
    switch (reward)
    {
      case MapRewardSettingEnum.Star1:
      case MapRewardSettingEnum.Star2:
      case MapRewardSettingEnum.Star3:
        // Each star reads its condition from MapRewardSettings at the enum's integer value. Other
        // rewards are plain "any play had this flag" checks.
        return ConditionMet(list, MapRewardSettings[(int)reward].Condition);
      case MapRewardSettingEnum.Collectible1:
        return list.Any(l => l.MapSpecific[0]);
      case MapRewardSettingEnum.Collectible2:
        return list.Any(l => l.MapSpecific[1]);
      case MapRewardSettingEnum.Collectible3:
        return list.Any(l => l.MapSpecific[2]);
      case MapRewardSettingEnum.Bugaboo:
        return list.Any(l => l.BugabooFound);
      case MapRewardSettingEnum.Chest:
        return list.Any(l => l.ChestFound);
      case MapRewardSettingEnum.FriendlyKnight:
        return list.Any(l => l.FriendlyBeaten);
      default:
        return false;
    }
  }

  public void Interact(string name, string uuid, int achievementType)
  {
    // A name or UUID seen for the first time starts at 0 so that the increment that follows gives
    // 1. Both counters rise on every call.
    if (!InteractedObjectsName.ContainsKey(name))
    {
      InteractedObjectsName.Add(name, 0);
    }
    InteractedObjectsName[name]++;
    if (!InteractedObjectsUUID.ContainsKey(uuid))
    {
      InteractedObjectsUUID.Add(uuid, 0);
    }
    InteractedObjectsUUID[uuid]++;
  }

  public int InteractedObjectsNameCount(string name)
  {
    int c;
    // TryGetValue leaves c at 0 when the name was never interacted with, so unknown names return
    // 0.
    InteractedObjectsName.TryGetValue(name, out c);
    return c;
  }

  public int InteractedObjectUUIDCount(string uuid)
  {
    int c;
    InteractedObjectsUUID.TryGetValue(uuid, out c);
    return c;
  }

  [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
  public List<MapRewardModifier> CurrentRewardModifiers
  {
    get
    {
      var list = new List<MapRewardModifier>();
      foreach (var rewardEnum in Enum.GetValues(typeof(MapRewardSettingEnum)))
      {
        // Asks the game's current level state which rewards were just earned, and takes each
        // modifier from this level's list at the reward's integer value.
        if (GameControl.CurrentLevelState.NewlyCompleted((MapRewardSettingEnum)rewardEnum))
        {
          list.Add(TotalRewardModifiers[(int)rewardEnum]);
        }
      }
      return list;
    }
  }

  [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
  public List<MapRewardModifier> TotalRewardModifiers
  {
    get
    {
      var list = new List<MapRewardModifier>();
      var setting = Levels.Instance.Sections[Field].Levels[Level].MapRewardSettings;
      // Reads the first nine reward settings in order, so the list index matches the
      // MapRewardSettingEnum value used by CurrentRewardModifiers.
      for (var i = 0; i < 9; i++)
      {
        list.Add(setting[i].RewardModifier);
      }
      return list;
    }
  }

  [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
  public Level LevelSetting
  {
    get { return Levels.Instance.Sections[Field].Levels[Level]; }
  }
}

[Serializable]
[ProtoContract]
[GenerateCloneMethod]
public class TileMapStat : IClone<TileMapStat>
{
  public TileMapStat()
  {
    // A new stat starts timing at construction, in UTC ticks; EndTime stays 0 until Finish is
    // called.
    StartTime = DateTime.UtcNow.Ticks;
  }

  [ProtoMember(1)]
  public long StartTime;
  [ProtoMember(2)]
  public long EndTime;
  [ProtoMember(3)]
  public int Coins;
  [ProtoMember(4)]
  public int Tokens;
  [ProtoMember(5)]
  public int Item;
  [ProtoMember(6)]
  public int LifeLoss;
  [ProtoMember(7)]
  public float EnemyPercentages;
  [ProtoMember(8)]
  public bool FriendlyBeaten;
  [ProtoMember(9)]
  public bool BugabooFound;
  [ProtoMember(10)]
  public bool ChestFound;
  /// <summary>
  /// Three flags, one per level collectible. OverwriteList makes protobuf replace this default
  /// array on read instead of appending to it.
  /// </summary>
  [ProtoMember(11, OverwriteList = true)]
  public bool[] MapSpecific = new bool[3];
  [ProtoMember(12)]
  public int ContinueUsed;

  public TileMapStat Clone()
  {
    return Clone<TileMapStat>();
  }

  public T Clone<T>() where T : TileMapStat, new()
  {
    var clone = new T();
    clone.StartTime = StartTime;
    clone.EndTime = EndTime;
    clone.Coins = Coins;
    clone.Tokens = Tokens;
    clone.Item = Item;
    clone.LifeLoss = LifeLoss;
    clone.EnemyPercentages = EnemyPercentages;
    clone.FriendlyBeaten = FriendlyBeaten;
    clone.BugabooFound = BugabooFound;
    clone.ChestFound = ChestFound;
    clone.ContinueUsed = ContinueUsed;
    // MapSpecific is the only field passed through a helper; all other fields are value copies.
    ArrayExtension.CloneSafe(MapSpecific, ref clone.MapSpecific);
    return clone;
  }

  public override string ToString()
  {
    // Shows coins, tokens, item and life loss, in that order, separated by slashes.
    return string.Format("{0} / {1} / {2} / {3}", Coins, Tokens, Item, LifeLoss);
  }

  public void Finish()
  {
    EndTime = DateTime.UtcNow.Ticks;
  }
}

public class GeneratedGameData
{
  /// <summary>
  /// Element names kept in a static set for lookups by name.
  /// </summary>
  public static HashSet<string> TreasureIconElementNames = new HashSet<string>
  {
    "Pickup",
    "Gold_Group_Small1",
    "Gold_Group_Small2",
    "Gold_Group_Large1",
    "Gold_Group_Large2",
    "Gem_Diamond",
    "Gem_Emerald",
    "Gem_Rubin",
    "Coin",
    "Item",
  };
}

/// <summary>
/// Pairs a user ID with a list of provider strings, which starts empty.
/// </summary>
public class RestoredUserID
{
  public RestoredUserID(string userID)
  {
    this.UserID = userID;
  }

  public string UserID;
  public List<string> Providers = new List<string>();
}
