using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// String helpers. All comparisons are ordinal.
/// </summary>
public static class StringExtension
{
    private const string GenerateCharacters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

    /// <summary>
    /// Splits a joined name into words, e.g. "LeftArrow" gives "Left Arrow", "Alpha1" gives
    /// "Alpha 1" and "HTMLPage" gives "HTML Page".
    /// </summary>
    public static string AddSpacesToColumnName(this string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;

        var builder = new StringBuilder(text.Length * 2);
        builder.Append(text[0]);
        for (int i = 1; i < text.Length; i++)
        {
            char previous = text[i - 1];
            char current = text[i];
            bool upperAfterLower = char.IsUpper(current) && (char.IsLower(previous) || char.IsDigit(previous));
            bool acronymEnd = char.IsUpper(current) && char.IsUpper(previous) && i + 1 < text.Length && char.IsLower(text[i + 1]);
            bool digitAfterLetter = char.IsDigit(current) && char.IsLetter(previous);
            if ((upperAfterLower || acronymEnd || digitAfterLetter) && previous != ' ')
                builder.Append(' ');
            builder.Append(current);
        }
        return builder.ToString();
    }

    /// <summary>
    /// The text tag that draws the sprite named by this string in the given style, the same tag
    /// RalroRoText.GenerateQuad builds.
    /// </summary>
    public static string GenerateQuad(this string spriteName, string style)
    {
        return string.Format("<quad sprite={0} style={1}>", spriteName, style);
    }

    /// <summary>
    /// A random string of letters and digits of the given length.
    /// </summary>
    public static string Generate(int length)
    {
        var builder = new StringBuilder(length);
        for (int i = 0; i < length; i++)
            builder.Append(GenerateCharacters[UnityEngine.Random.Range(0, GenerateCharacters.Length)]);
        return builder.ToString();
    }

    /// <summary>
    /// Every piece of text found between start and end, in order, e.g. "a &lt;b&gt; c &lt;d&gt;"
    /// with "&lt;" and "&gt;" gives ["b", "d"], or ["&lt;b&gt;", "&lt;d&gt;"] when the delimiters
    /// are included. An opening start without a closing end is not a match.
    /// </summary>
    public static List<string> Matches(this string text, string start, string end, bool includeDelimiters)
    {
        var result = new List<string>();
        int index = 0;
        while (true)
        {
            int open = text.IndexOf(start, index, StringComparison.Ordinal);
            if (open < 0)
                break;
            int close = text.IndexOf(end, open + start.Length, StringComparison.Ordinal);
            if (close < 0)
                break;
            if (includeDelimiters)
                result.Add(text.Substring(open, close + end.Length - open));
            else
                result.Add(text.Substring(open + start.Length, close - open - start.Length));
            index = close + end.Length;
        }
        return result;
    }

    /// <summary>
    /// Replaces only the first occurrence; the text is returned unchanged when search is absent.
    /// </summary>
    public static string ReplaceFirst(this string text, string search, string replace)
    {
        int index = text.IndexOf(search, StringComparison.Ordinal);
        if (index < 0)
            return text;
        return text.Substring(0, index) + replace + text.Substring(index + search.Length);
    }

    /// <summary>
    /// An ordinal Contains, without the culture rules of a plain IndexOf.
    /// </summary>
    public static bool ContainsFast(this string text, string value)
    {
        return text.IndexOf(value, StringComparison.Ordinal) >= 0;
    }
}
