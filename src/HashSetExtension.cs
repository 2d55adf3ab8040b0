/*
 * Copies HashSets either shallowly, when ReflectionExtension.IsValueType reports the element type
 * as a value type, or by calling IClone<T>.Clone on each element. The Safe variants turn a null
 * set into an empty one.
 */
using System.Collections.Generic;
using UnityEngine;

public static class HashSetExtension {
    public static HashSet<T> Clone<T>(this HashSet<T> hashSet) {
        // A null set throws here; CloneSafe is the form that accepts null.
        if(RalroRo.Extensions.ReflectionExtension.IsValueType(typeof(T)))
            return hashSet.CloneValueType();
        return hashSet.CloneClass();
    }

    public static HashSet<T> CloneSafe<T>(this HashSet<T> hashSet) {
        if (hashSet == null)
            return new HashSet<T>();

        if (RalroRo.Extensions.ReflectionExtension.IsValueType(typeof(T)))
            return hashSet.CloneValueType();
        return hashSet.CloneClass();
    }

    static HashSet<T> CloneValueType<T>(this HashSet<T> hashSet) {
        // The copy uses the default equality comparer, not the source set's comparer.
        return new HashSet<T>(hashSet);
    }
    static HashSet<T> CloneClass<T>(this HashSet<T> hashSet) {
        var newHash = new HashSet<T>();
        // An element not implementing IClone<T> throws InvalidCastException; clones that compare
        // equal collapse into one entry, so the new set can be smaller.
        foreach (var item in hashSet)
            newHash.Add(((IClone<T>)item).Clone());
        return newHash;
    }

    public static HashSet<T> CloneClassSafe<T>(this HashSet<T> hashSet) {
        if (hashSet == null)
            return new HashSet<T>();

        var newHash = new HashSet<T>();
        foreach (var item in hashSet)
            newHash.Add(((IClone<T>)item).Clone());
        return newHash;
    }

    public static HashSet<T> CloneValueTypeSafe<T>(this HashSet<T> hashSet) {

        if (hashSet == null)
            return new HashSet<T>();

        return new HashSet<T>(hashSet);
    }
}
