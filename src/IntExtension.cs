using System.Globalization;

/// <summary>
/// Int helpers.
/// </summary>
public static class IntExtension
{
    private const int CachedStringCount = 1024;
    private static readonly string[] cachedStrings = new string[CachedStringCount];

    /// <summary>
    /// The invariant decimal form; the strings of 0 to 1023 are built once and reused, so a value
    /// written every frame does not allocate each time.
    /// </summary>
    public static string ToStringFast(this int value)
    {
        if (value < 0 || value >= CachedStringCount)
            return value.ToString(CultureInfo.InvariantCulture);
        return cachedStrings[value] ?? (cachedStrings[value] = value.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// The next value, wrapping to 0 once it would pass ceil, e.g. with ceil 2: 0, 1, 2, 0, 1 ...
    /// </summary>
    public static int IncrementCeil(this int value, int ceil)
    {
        return value >= ceil ? 0 : value + 1;
    }
}
