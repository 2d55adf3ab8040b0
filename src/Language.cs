/*
 * Holds the serializable data for localized text. A language is a versioned list of entries, and
 * each entry has per-platform texts in which angle-bracket names mark inline sprites. LanguageKey
 * wraps a key and resolves it through LanguageManager's current language or, in pattern mode,
 * through a random pattern pick. It can also break the resolved text into lines of alternating
 * strings and sprite objects for display. TagText takes a different route and rewrites the
 * bracketed names into quad sprite tags.
 */
using System;
using System.Collections.Generic;
using Object = System.Object;

[Serializable]
public class Language { public string Version;

    public List<LanguageEntry> Entries = new List<LanguageEntry> { };
}

[Serializable]
public class LanguageEntry
{
    public string Language;
    public string ID;
    /// <summary>
    /// New entries start with one default text and Version -1.
    /// </summary>
    public List<LanguangeEntryText> PlatformDependentTexts = new List<LanguangeEntryText> { new LanguangeEntryText() };
    public int Version = -1;
}

[Serializable]
public class LanguangeEntryText
{
    public const string LeftTag = "<";
    public const string RightTag = ">";
    public String Comment;
    public String Text = string.Empty;
    /// <summary>
    /// Each new text applies to the global target unless the list is changed.
    /// </summary>
    public List<string> Targets = new List<string> { "global" };
    public List<string> SpriteStyles = new List<string>();
    public static System.Text.RegularExpressions.Regex TagMatchingPattern = new System.Text.RegularExpressions.Regex("<(.+?)>");
    /// <summary>
    /// Converts written backslash-n pairs into real newlines. It then rewrites the i-th bracketed
    /// name using the i-th sprite style, falling back to LanguageManager's first style and logging
    /// an error when that style is missing. For example, Text "Press &lt;A&gt;" with SpriteStyles
    /// ["big"] gives "Press &lt;quad sprite=A style=big&gt;", provided the Matches helper returns A
    /// for &lt;A&gt;.
    /// </summary>
    public String TagText
    {
        get
        {
            string treatedString = this.Text.Replace("\\n", Environment.NewLine);
            List<string> spriteIcons = treatedString.Matches("<", ">", false);
            for (int i = 0, l = spriteIcons.Count; i < l; i++)
            {
                string spriteStyle = string.Empty;
                if (SpriteStyles == null || i >= SpriteStyles.Count || SpriteStyles[i] == null)
                {
                    spriteStyle = LanguageManager.Instance.Styles[0].StyleName;
                    UnityEngine.Debug.LogError("Text: | " + treatedString + " | index: " + i + " doesnt have style!");
                }
                else
                {
                    spriteStyle = SpriteStyles[i];
                }
                string replacementSpriteTag = "<quad sprite=" + spriteIcons[i] + " style=" + spriteStyle + ">";
                treatedString = treatedString.ReplaceFirst("<" + spriteIcons[i] + ">", replacementSpriteTag);
            }
            return treatedString;
        }
    }
}

[Serializable]
public class SpriteEntry
{
    public string name;
    public UnityEngine.Sprite sprite;
}

[Serializable]
public class SpriteQuadStyle
{
    public string StyleName;
    public bool ShouldRespectColorization;
    public bool ColorizeAlpha;
    public float SizeScalar;
    public float VerticalOffset;
}

[Serializable]
[GenerateCloneMethod]
public class LanguageKey : IClone<LanguageKey>
{
    public bool pattern = false;
    /// <summary>
    /// Only this field is serialized. Key, Value and the other computed properties below are
    /// excluded from JSON in both directions.
    /// </summary>
    [JsonSerialize][UnityEngine.SerializeField]
    private string key;
    public LanguageKey() {}

    public LanguageKey(string str)
    {
        key = str;
    }

    [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
    public string Key
    {
        get
        {
            return key;
        }
        set
        {
            key = value;
        }
    }

    public override string ToString()
    {
        // Falls back to the raw key whenever the resolved Value is null or empty.
        if (string.IsNullOrEmpty(Value))
        {
            return key;
        }
        return Value;
    }


    public bool IsEmpty()
    {
        return String.IsNullOrEmpty(key);
    }

    [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
    public string Value
    {
        get
        {
            if (!pattern)
            {
                string value;
                // A key missing from the current language resolves to the key itself, so
                // untranslated keys show their id.
                if (LanguageManager.Instance.CurrentLanguage.TryGetValue(key, out value))
                {
                    return value;
                }
                return key;
            }
            else {
                // Pattern keys make a fresh pick from LanguageManager.GetPattern every time Value
                // is read, so two reads may differ.
                return LanguageManager.GetPattern(key).Random();
            }
        }
    }

    [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
    public int LineCount
    {
        get
        {
            // Counts newline characters, not lines: "a\nb" gives 1, and text with no newline gives
            // 0.
            int num = 0, index = 0;
            string text = Value;
            while ((index = text.IndexOf('\n', index)) != -1)
            {
                num++;
                index++;
            }
            return num;
        }
    }

    [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
    public Object[][] elements
    {
        get
        {
            // Splits on Environment.NewLine. Each line gets one slot per text run and one per
            // sprite, sized as twice the number of '<'-separated pieces minus one. For "Hi <coin>
            // x2" that gives 3 slots: "Hi ", the sprite named coin from SpriteIcons, and " x2".
            // The sizing assumes each '<' is closed by exactly one '>'.
            string[] phrases = Value.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
            var result = new object[phrases.Length][];
            for (int i = 0; i < phrases.Length; i++)
            {
                string[] lineElements = phrases[i].Split(new[] { '<' });
                result[i] = new object[lineElements.Length * 2 - 1];

                string currentElement = string.Empty;
                int currentIndex = 0;
                foreach (char c in phrases[i])
                {
                    if (c == '<')
                    {
                        result[i][currentIndex] = currentElement;
                        currentElement = string.Empty;
                        currentIndex++;
                    }
                    else if (c == '>')
                    {
                        result[i][currentIndex] = LanguageManager.Instance.SpriteIcons[currentElement]; //Get sprite with name stored in buffer
                        currentElement = string.Empty;
                        currentIndex++;
                    }
                    else
                    {
                        currentElement += c;
                    }
                }
                result[i][currentIndex] = currentElement; //Get remaining string in buffer
            }
            return result;
        }
    }

    /// <summary>
    /// Value is used as the format string, so literal braces in a translation must be doubled.
    /// </summary>
    public string Format(params Object[] args)
    {
        return String.Format(Value, args);
    }
        
    public Object[][] FormatedElements(params Object[] args)
    {
        // Unlike elements, this splits lines on the written two-character backslash-n, and only
        // after formatting, so bracketed names inside inserted arguments are also read as sprites.
        string[] phrases = Format(args).Split(new string[] { "\\n" }, StringSplitOptions.None);
        var result = new object[phrases.Length][];
        for (int i = 0; i < phrases.Length; i++)
        {
            string[] lineElements = phrases[i].Split(new[] { '<' });
            result[i] = new object[lineElements.Length * 2 - 1];

            string currentElement = string.Empty;
            int currentIndex = 0;
            foreach (char c in phrases[i])
            {
                if (c == '<')
                {
                    result[i][currentIndex] = currentElement;
                    currentElement = string.Empty;
                    currentIndex++;
                }
                else if (c == '>')
                {
                    result[i][currentIndex] = LanguageManager.Instance.SpriteIcons[currentElement]; //Get sprite with name stored in buffer
                    currentElement = string.Empty;
                    currentIndex++;
                }
                else
                {
                    currentElement += c;
                }
            }
            UnityEngine.Debug.Log(result[i][currentIndex]);
            result[i][currentIndex] = currentElement; //Get remaining string in buffer
        }
        UnityEngine.Debug.Log(result);
        return result;
    }

    public LanguageKey Clone()
    {
        return Clone<LanguageKey>();
    }
    /// <summary>
    /// Copies only pattern and the key into a fresh T. Clone() calls this with T as LanguageKey.
    /// </summary>
    public T Clone<T>() where T : LanguageKey, new()
    {
        T obj = new T();
        obj.pattern = pattern;
        obj.Key = Key;
        return obj;
    }
    /// <summary>
    /// Lets a key stand wherever a string is expected and yields the resolved Value. A null key
    /// throws.
    /// </summary>
    public static implicit operator string(LanguageKey key)
    {
        return key.Value;
    }
}
