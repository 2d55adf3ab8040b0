/*
 * Culture-sensitive string formatting of counts, coin amounts, currency and fixed digits for int,
 * float and string inputs.
 */
using UnityEngine;

public static class FormatExtension
{
    /// <summary>
    /// The '#' pattern prints nothing for zero, so 0 yields an empty string, while 1234567 gives
    /// "1,234,567" with the culture's group separator.
    /// </summary>
    public static string ToFormattedString(this int i) { return string.Format("{0:###,###}", i); }
    /// <summary>
    /// Zero is handled separately so coins show "0" rather than the empty string the pattern gives.
    /// </summary>
    public static string ToCoinFormattedString(this int i) { return i == 0 ? i.ToString() : string.Format("{0:###,###}", i); }
    public static string ToCurrencyFormattedString(this int i) { return string.Format("{0:C2}", i); }
    /// <summary>
    /// Rounds to dec fixed decimals, e.g. 3.14159 with dec 2 gives "3.14".
    /// </summary>
    public static string ToFixedDecimal(this float i, int dec) { return string.Format("{0:F" + dec + "}", i); }

    public static string ToFormattedString(this float i) { return string.Format("{0:###,###}", i); }
    public static string ToCoinFormattedString(this float i) { return i == 0 ? i.ToString() : string.Format("{0:###,###}", i); }
    public static string ToCurrencyFormattedString(this float i) { return string.Format("{0:C2}", i); }
    /// <summary>
    /// For int the D spec pads with leading zeros, e.g. 7 with dec 3 gives "007".
    /// </summary>
    public static string ToFixedDecimal(this int i, int dec) { return string.Format("{0:D" + dec + "}", i); }

    /// <summary>
    /// A string argument is not IFormattable, so these format specs are ignored and the text comes
    /// back as given.
    /// </summary>
    public static string ToFormattedString(this string i) { return string.Format("{0:###,###}", i); }
    public static string ToCoinFormattedString(this string i) { return i == "0" ? i : string.Format("{0:###,###}", i); }
    public static string ToCurrencyFormattedString(this string i) { return string.Format("{0:C2}", i); }
    public static string ToFixedDecimal(this string i, int dec) { return string.Format("{0:D" + dec + "}", i); }
}
