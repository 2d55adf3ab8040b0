/*
 * Static front over the saved data for the selected level, settings, currency, lives and key
 * bindings, with setters that raise change events. The events start with empty delegates, so
 * raising them needs no null check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = System.Object;

public static class UserData
{
    public static event Action<int> OnTotalCoinsChanges = delegate { };
    public static event Action<int> OnTokensChanges = delegate { };
    public static event Action<int> OnLivesChanges = delegate { };

    public static int SelectedLevel
    {
        get { return BrisabexData.Instance.SelectedLevel; }
        set { BrisabexData.Instance.SelectedLevel = value; }
    }

    public static FieldTypes SelectedField
    {
        get { return (FieldTypes) BrisabexData.Instance.SelectedField; }
        set { BrisabexData.Instance.SelectedField = (int) value; }
    }

    [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
    public static bool InvertControl
    {
        get { return BrisabexData.Instance.invertControl; }
        set
        {
            BrisabexData.Instance.invertControl = value;
            OnInvertControlChanged();
        }
    }

    [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
    public static int TotalCoins
    {
        get { return BrisabexData.Instance.totalCoins; }
        set
        {
            // Only gains count toward the gold-collecting achievement; spending gives a negative
            // change and is skipped.
            var change = value - BrisabexData.Instance.totalCoins;
            BrisabexData.Instance.totalCoins = value;
            OnTotalCoinsChanges(value);
            if (change > 0)
            {
                Achievements.Consume(AchievementCategoryType.Collect_Gold, change);
            }
        }
    }

    [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
    public static int TotalTokens
    {
        get { return BrisabexData.Instance.totalTokens; }
        set
        {
            BrisabexData.Instance.totalTokens = value;
            OnTokensChanges(value);
        }
    }

    [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
    public static int TotalLives
    {
        get
        {
            // With infinite hearts a fixed 2000 is reported, and the stored value is left
            // untouched.
            if (Inventory.hasInfiniteHearts)
                return 2000;
            return BrisabexData.Instance.totalLives;
        }
        set
        {
            // The stored value is kept at 1 or more while listeners get the raw value; for
            // example, setting 0 stores 1 but raises 0.
            BrisabexData.Instance.totalLives = Math.Max(value, 1);
            OnLivesChanges(value);
        }
    }

    public static event Action OnInvertControlChanged = delegate { };

    public static void ApplySoundSettings()
    {
        if (BrisabexData.Instance.MusicOn)
            AudioManager.UnMuteMusic();
        else
            AudioManager.MuteMusic();

        if (BrisabexData.Instance.SoundOn)
            AudioManager.UnMuteSoundEffects();
        else
            AudioManager.MuteSoundEffects();
    }

    public static Dictionary<string, int> DefaultKeyMapping()
    {
        // A new dictionary is built on each call, so callers may change it without affecting other
        // callers.
        Dictionary<string,int> mapping = new Dictionary<string, int>();
        mapping.Add("attack", (int)KeyCode.LeftControl);
        mapping.Add("jump", (int)KeyCode.Space);
        mapping.Add("leftslot", (int)KeyCode.LeftShift);
        mapping.Add("rightslot",(int)KeyCode.RightShift);
        mapping.Add("cancelequipment", (int)KeyCode.Backspace);
        mapping.Add("showlog", (int)KeyCode.Alpha1);
        mapping.Add("mapsettings", (int)KeyCode.Alpha2);
        mapping.Add("pause", (int)KeyCode.Escape);
        mapping.Add("hidegui", (int)KeyCode.Alpha3);
        return mapping;
    }

    public static KeyCode  GetKey(string key)
    {
        int  keyNumber ;
        // A missing name leaves keyNumber at 0, which casts to KeyCode.None.
        BrisabexData.Instance.KeyMapping.TryGetValue(key, out keyNumber);
        return (KeyCode)(keyNumber);
    }

    public static void SetKey(string name,KeyCode key)
    {
        if (BrisabexData.Instance.KeyMapping.ContainsKey(name))
        {
            BrisabexData.Instance.KeyMapping[name] = (int)key;
        }
        else
        {
            BrisabexData.Instance.KeyMapping.Add(name, (int)key);
        }
    }
}
