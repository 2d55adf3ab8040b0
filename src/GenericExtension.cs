/*
 * Swaps two variables by reference, reports whether a value is null, and gives a Unity object's
 * name or "null".
 */
using UnityEngine;

public static class GenericExtension {
	public static void Swap<T> (ref T from, ref T to) {
		T temp = from;
		from = to;
		to = temp;
	}

    public static string PrintIsNull<T>(this T nullableObject) {
        return nullableObject == null ? "null" : "not null";
    }
    public static string NameOrNull<T>(this T nullableObject) where T : UnityEngine.Object{
        // The T : UnityEngine.Object constraint makes this use Unity's == overload, so a destroyed
        // object also gives "null".
        return nullableObject == null ? "null" : nullableObject.name;
    }
}
