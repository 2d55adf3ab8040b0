/*
 * Looks a string key up through LanguageManager.Get, passing the format arguments along.
 */
using UnityEngine;


public static class LanguageManagerExtension
{
    public static string LanguageManagerValue(this string str, params object[] keys)
    {
        return LanguageManager.Get(str, keys);
    }
}
