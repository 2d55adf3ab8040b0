using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts by key in the current language, and the sprites and quad styles that texts
/// show inline. Loaded from the LanguageManager asset in Resources; a key without a text gives the
/// key itself.
/// </summary>
[Serializable]
public class LanguageManager : ScriptableObject
{
    static LanguageManager instance;
    public static LanguageManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load<LanguageManager>("LanguageManager");
                if (instance == null)
                {
                    instance = CreateInstance<LanguageManager>();
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// The language whose entries are shown.
    /// </summary>
    public string CurrentLanguageName = "English";

    /// <summary>
    /// The entries of every language.
    /// </summary>
    public Language Texts = new Language();

    public List<SpriteQuadStyle> Styles = new List<SpriteQuadStyle>();

    public List<SpriteEntry> Sprites = new List<SpriteEntry>();

    [NonSerialized]
    private Dictionary<string, string> currentLanguage;

    [NonSerialized]
    private Dictionary<string, Sprite> spriteIcons;

    /// <summary>
    /// Key to text in the current language, sprite tags already turned into quad tags.
    /// </summary>
    public Dictionary<string, string> CurrentLanguage
    {
        get
        {
            if (currentLanguage == null)
            {
                currentLanguage = new Dictionary<string, string>();
                string platform = Application.platform.ToString();
                foreach (LanguageEntry entry in Texts.Entries)
                {
                    if (entry.Language != CurrentLanguageName || entry.PlatformDependentTexts.Count == 0)
                        continue;
                    currentLanguage[entry.ID] = TextFor(entry, platform).TagText;
                }
            }
            return currentLanguage;
        }
    }

    public Dictionary<string, Sprite> SpriteIcons
    {
        get
        {
            if (spriteIcons == null)
            {
                spriteIcons = new Dictionary<string, Sprite>();
                foreach (SpriteEntry entry in Sprites)
                {
                    spriteIcons[entry.name] = entry.sprite;
                }
            }
            return spriteIcons;
        }
    }

    /// <summary>
    /// The text meant for this platform, else the global one, else the first.
    /// </summary>
    private static LanguangeEntryText TextFor(LanguageEntry entry, string platform)
    {
        LanguangeEntryText global = null;
        foreach (LanguangeEntryText text in entry.PlatformDependentTexts)
        {
            foreach (string target in text.Targets)
            {
                if (string.Equals(target, platform, StringComparison.OrdinalIgnoreCase))
                    return text;
                if (global == null && target == "global")
                    global = text;
            }
        }
        return global ?? entry.PlatformDependentTexts[0];
    }

    /// <summary>
    /// The text of the key (the key itself when it has none), formatted with the arguments if any.
    /// </summary>
    public static string Get(string key, params object[] args)
    {
        string value;
        if (!Instance.CurrentLanguage.TryGetValue(key, out value))
        {
            value = key;
        }
        if (args == null || args.Length == 0)
        {
            return value;
        }
        return string.Format(value, args);
    }

    /// <summary>
    /// The texts of every key that starts with the pattern, in key order, e.g. all "tip_" texts;
    /// the pattern itself when no key matches.
    /// </summary>
    public static List<string> GetPattern(string pattern)
    {
        var keys = new List<string>();
        foreach (string key in Instance.CurrentLanguage.Keys)
        {
            if (key.StartsWith(pattern, StringComparison.Ordinal))
                keys.Add(key);
        }
        keys.Sort(StringComparer.Ordinal);
        var texts = new List<string>();
        foreach (string key in keys)
        {
            texts.Add(Instance.CurrentLanguage[key]);
        }
        if (texts.Count == 0)
        {
            texts.Add(pattern);
        }
        return texts;
    }

    /// <summary>
    /// The sprite of that name, or null.
    /// </summary>
    public static Sprite GetSprite(string name)
    {
        Sprite sprite;
        Instance.SpriteIcons.TryGetValue(name, out sprite);
        return sprite;
    }

    /// <summary>
    /// The style of that name; the first style when there is none of that name, as for a sprite
    /// tag without a style.
    /// </summary>
    public static SpriteQuadStyle GetSpriteQuadStyle(string styleName)
    {
        foreach (SpriteQuadStyle style in Instance.Styles)
        {
            if (style.StyleName == styleName)
                return style;
        }
        return Instance.Styles.Count > 0 ? Instance.Styles[0] : null;
    }
}
