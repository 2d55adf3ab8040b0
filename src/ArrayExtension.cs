using System;
using System.Collections.Generic;
using RalroRo.Extensions;

/// <summary>
/// Array helpers. These are not extension methods, so call them through ArrayExtension.
/// </summary>
public static class ArrayExtension
{
    /// <summary>
    /// Null in gives null out.
    /// </summary>
    public static List<T> ToList<T>(T[] array)
    {
        return array == null ? null : new List<T>(array);
    }

    /// <summary>
    /// Copies source into target, reusing target's array when the lengths match. Value types and
    /// strings are copied as they are; any other element must implement IClone&lt;T&gt;, as in
    /// ListExtension.Clone. A null source makes target null.
    /// </summary>
    public static void CloneSafe<T>(T[] source, ref T[] target)
    {
        if (source == null)
        {
            target = null;
            return;
        }

        if (target == null || target.Length != source.Length)
            target = new T[source.Length];

        if (ReflectionExtension.IsValueType(typeof(T)))
        {
            Array.Copy(source, target, source.Length);
            return;
        }

        for (int i = 0; i < source.Length; i++)
            target[i] = source[i] == null ? default(T) : ((IClone<T>)source[i]).Clone();
    }
}
