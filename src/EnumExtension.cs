/*
 * Picks a uniformly random member of an enum type by indexing Enum.GetValues; Unity's integer
 * Random.Range excludes its upper bound.
 */
using UnityEngine;

public static class EnumExtension 
{
    public static E NextEnum<E>(this System.Random r) {
        var values = System.Enum.GetValues(typeof(E));
        return (E)values.GetValue(r.Next(values.Length));
    }

    public static T RandomEnum<T>() {
        var values = System.Enum.GetValues(typeof(T));
        return (T)values.GetValue(Random.Range(0, values.Length));
    }
}
