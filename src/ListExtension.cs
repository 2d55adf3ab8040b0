/*
 * Extension methods that add searching, aggregation, random selection and copying helpers to
 * List<T>, with a few that convert lists to arrays, dictionaries or 2D points. Most helpers scan
 * the list by index from the front, call the caller's predicate or converter once per element
 * visited, and return at the first hit or after the last element. The weighted pickers total the
 * weights with Sum and draw from UnityEngine.Random, so they share Unity's global random state
 * with each other and with Random and RandomExcept. Clone and CloneSafe pick CloneValueType or
 * CloneClass from the element type; the class branch needs every element to implement IClone<T>.
 */
using RalroRo.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;

public static class ListExtension
{
    /// <summary>
    /// Does nothing on an empty list instead of letting RemoveAt(-1) throw.
    /// </summary>
    public static void RemoveLast<T>(this List<T> list)
    {
        var count = list.Count;
        if (count > 0)
        {
            list.RemoveAt(count - 1);
        }
    }

    /// <summary>
    /// Always returns a new list and leaves the source unchanged; for example [a, b, c] gives [a,
    /// b], and lists of zero or one element give an empty list.
    /// </summary>
    public static List<T> WithoutLast<T>(this List<T> list)
    {
        if (list.Count < 2)
            return new List<T>();

        var newList = new List<T>();
        for (var i = 0; i < list.Count - 1; i++)
        {
            newList.Add(list[i]);
        }
        return newList;
    }


    /// <summary>
    /// Because of [Optional], callers may omit def, and an empty list then yields default(T).
    /// </summary>
    public static T Last<T>(this List<T> list, [Optional] T def)
    {
        var count = list.Count;
        if (count > 0)
        {
            return list[count - 1];
        }
        return def;
    }

    /// <summary>
    /// Scans backwards, so it returns the last element the predicate rejects, or default(T) when
    /// the list is empty or every element matches.
    /// </summary>
    public static T LastExcept<T>(this List<T> list, Predicate<T> match)
    {
        for (var i = list.Count-1; i >= 0; i--)
        {
            if (!match(list[i]))
                return list[i];
        }

        return default(T);
    }

    /// <summary>
    /// A single plain argument binds to the instance List.Add, so this overload is reached only
    /// with zero, two or more arguments, or a T[].
    /// </summary>
    public static void Add<T>(this List<T> list, params T[] components)
    {
        int count = components.Length;
        for (int i = 0; i < count; i++)
        {
            list.Add(components[i]);
        }
    }
    public static int Count<T>(this List<T> list, System.Predicate<T> match)
    {
        int count = 0;
        int i = 0;
        int length = list.Count;
        while (i < length)
        {
            if (match(list[i]))
            {
                count++;
            }
            i++;
        }
        return count;
    }
    /// <summary>
    /// The length is read once before the loop, so elements appended by matchedAction are not
    /// visited.
    /// </summary>
    public static void InvokeAll<T>(this List<T> list, System.Predicate<T> match, System.Action<T> matchedAction)
    {
        int i = 0;
        int length = list.Count;
        while (i < length)
        {
            if (match(list[i]))
            {
                matchedAction(list[i]);
            }
            i++;
        }
    }

    /// <summary>
    /// Every matching element gets matchedAction before any removal, then RemoveAll evaluates the
    /// predicate a second time, so it removes the elements that match at that point.
    /// </summary>
    public static void InvokeAndRemoveAll<T>(this List<T> list, System.Predicate<T> match, System.Action<T> matchedAction)
    {
        int i = 0;
        int length = list.Count;
        while (i < length)
        {
            if (match(list[i]))
            {
                matchedAction(list[i]);
            }
            i++;
        }
        list.RemoveAll(match);
    }

    /// <summary>
    /// Indexes are returned in ascending order; the list is empty when nothing matches.
    /// </summary>
    public static List<int> FindAllIndex<T>(this List<T> list, System.Predicate<T> match)
    {
        var matchedIndexes = new List<int>();

        int i = 0;
        int length = list.Count;
        while (i < length)
        {
            if (match(list[i]))
            {
                matchedIndexes.Add(i);
            }
            i++;
        }
        return matchedIndexes;
    }

    public static T FindOr<T>(this List<T> list, System.Predicate<T> match, T def)
    {
        int i = 0;
        int length = list.Count;
        while (i < length)
        {
            if (match(list[i]))
            {
                return list[i];
            }
            i++;
        }
        return def;
    }

	/// <summary>
	/// Unlike FindOr, the bool separates "not found" from "found an element equal to default(T)";
	/// value is default(T) on false.
	/// </summary>
	public static bool TryGetValue<T>(this List<T> list, System.Predicate<T> match, out T value)
	{
		value = default (T);
		int i = 0;
		int length = list.Count;
		while (i < length)
		{
			if (match(list[i]))
			{
				value = list[i];
				return true;
			}
			i++;
		}
		return false;
	}

	/// <summary>
	/// List.FindIndex returns -1 when nothing matches, which is replaced by returnIfNotFound (0
	/// unless given).
	/// </summary>
	public static int FindIndexOr<T>(this List<T> list, System.Predicate<T> match, int returnIfNotFound = 0)
	{
		var index = list.FindIndex (match);
		return index < 0 ? returnIfNotFound : index;
	}

    public static bool Any<T>(this List<T> list, System.Predicate<T> match)
    {
        int i = 0;
        int length = list.Count;
        while (i < length)
        {
            if (match(list[i]))
            {
                return true;
            }
            i++;
        }
        return false;
    }
    public static List<W> Select<T, W>(this List<T> list, System.Func<T, W> converter)
    {
        var newList = new List<W>();
        int i = 0;
        int length = list.Count;
        while (i < length)
        {
            newList.Add(converter(list[i]));
            i++;
        }

        return newList;
    }

    /// <summary>
    /// Keeps the first occurrence of each converted value in original order, using List.Contains
    /// and so default equality; each element adds a linear scan of the results.
    /// </summary>
    public static List<W> SelectDistinct<T, W>(this List<T> list, System.Func<T, W> converter)
    {
        var newList = new List<W>();
        int i = 0;
        int length = list.Count;
        while( i < length )
        {
            var matchedValue = converter(list[i]);
            if (!newList.Contains(matchedValue))
                newList.Add(matchedValue);
            i++;
        }
        return newList;
    }


    public static W[] SelectArray<T, W>(this List<T> list, System.Func<T, W> converter)
    {
        var newList = new W[list.Count];
        int i = 0;
        int length = list.Count;
        while (i < length)
        {
            newList[i] = converter(list[i]);
            i++;
        }

        return newList;
    }

    /// <summary>
    /// Finds a random element by weight and stops
    /// </summary>
    public static T RandomElementByWeight<T>(this List<T> sequence, System.Func<T, int> weightSelector)
    {
        int sum = Sum(sequence, weightSelector);
        int rand = UnityEngine.Random.Range(0, sum);
        // Stays default(T) when no element is picked, e.g. when the weights sum to 0 and every
        // comparison rand < 0 fails.
        T result = default(T);
        int i = 0;
        int length = sequence.Count;
        while (i < length)
        {
            if (rand < weightSelector(sequence[i]))
            {
                result = sequence[i];
                break;
            }
            rand -= weightSelector(sequence[i]);
            i++;
        }
        return result;
    }

    /// <summary>
    /// Keeps every element tied at the highest priority and picks one of them uniformly through
    /// Random.
    /// </summary>
    public static T RandomByPriority<T>(this List<T> sequence, System.Func<T,int> prioritySelector)
    {
        var maxPriorityWeight = sequence.Max(prioritySelector);
        return sequence.FindAll(t => prioritySelector(t) == maxPriorityWeight).Random();
    }

    /// <summary>
    /// Finds a random element by weight and returns the index
    /// </summary>
    public static int RandomIndexByWeight<T>(this List<T> sequence, System.Func<T, int> weightSelector)
    {
        int sum = Sum(sequence, weightSelector);
        int rand = UnityEngine.Random.Range(0, sum);
        // -1 is returned when no index is picked, as when every weight is 0.
        int result = -1;
        int i = 0;
        int length = sequence.Count;
        while (i < length)
        {
            if (rand < weightSelector(sequence[i]))
            {
                result = i;
                break;
            }
            rand -= weightSelector(sequence[i]);
            i++;
        }
        return result;
    }

    /// <summary>
    /// The predicate is tested against the elements already in the list, not against item; any
    /// match leaves the list unchanged and returns false.
    /// </summary>
    public static bool TryToAdd<T>(this List<T> list, T item, System.Predicate<T> match)
    {
        int i = 0;
        int length = list.Count;
        while (i < length)
        {
            if (match(list[i]))
            {
                return false;
            }
            i++;
        }

        list.Add(item);
        return true;
    }

    public static int Max<T>(this List<T> list, System.Func<T, int> converter)
    {
        // A null or empty list yields -1.
        if (list == null || list.Count == 0)
        {
            return -1;
        }

        // Ties keep the first maximum because the comparison is strictly greater.
        if( list.Count == 1 )
        {
            return converter(list[0]);
        }
        else
        {
            int maxValue = converter(list[0]);
            int i = 1;
            int length = list.Count;
            while (i < length)
            {
                int num = converter(list[i]);
                if (num > maxValue)
                {
                    maxValue = num;
                }
                i++;
            }
            return maxValue;
        }
    }

    public static T MaxValue<T>(this List<T> list, System.Func<T, int> converter)
    {
        // Returns the element with the largest key, the earliest one among ties, or default(T) for
        // a null or empty list.
        if (list == null || list.Count == 0)
        {
            return default(T);
        }

        if (list.Count == 1)
        {
            return list[0];
        }
        else
        {
            int maxIndex = 0;
            int maxValue = converter(list[0]);
            int i = 1;
            int length = list.Count;
            while (i < length)
            {
                int num = converter(list[i]);
                if (num > maxValue)
                {
                    maxValue = num;
                    maxIndex = i;
                }
                i++;
            }
            return list[maxIndex];
        }
    }

    /// <summary>
    /// Same search as the int overload, with long keys.
    /// </summary>
    public static T MaxValue<T>(this List<T> list, System.Func<T, long> converter)
    {
        if (list == null || list.Count == 0)
        {
            return default(T);
        }

        if (list.Count == 1)
        {
            return list[0];
        }
        else
        {
            int maxIndex = 0;
            long maxValue = converter(list[0]);
            int i = 1;
            int length = list.Count;
            while (i < length)
            {
                long num = converter(list[i]);
                if (num > maxValue)
                {
                    maxValue = num;
                    maxIndex = i;
                }
                i++;
            }
            return list[maxIndex];
        }
    }

    public static int Sum(this List<int> list)
    {
        int total = 0;
        int i = 0;
        int length = list.Count;
        while (i < length)
        {
            total += list[i];
            i++;
        }
        return total;
    }

    public static int Sum<T>(this List<T> list, System.Func<T, int> converter)
    {
        int total = 0;
        int i = 0;
        int length = list.Count;
        while (i < length)
        {
            total += converter(list[i]);
            i++;
        }
        return total;
    }
    public static TimeSpan Sum<T>(this List<T> list, System.Func<T, TimeSpan> converter)
    {
        TimeSpan total = new TimeSpan();
        int i = 0;
        int length = list.Count;
        while (i < length)
        {
            total += converter(list[i]);
            i++;
        }
        return total;
    }
    public static float Sum<T>(this List<T> list, System.Func<T, float> converter)
    {
        float total = 0f;
        int i = 0;
        int length = list.Count;
        while (i < length)
        {
            total += converter(list[i]);
            i++;
        }
        return total;
    }

    /// <summary>
    /// A null or empty list yields -1; otherwise the float total is divided by Count, e.g. 1, 2 and
    /// 4 give 7 / 3.
    /// </summary>
    public static float Average<T>(this List<T> list, System.Func<T, float> converter)
    {
        if (list == null || list.Count == 0)
        {
            return -1f;
        }

        if (list.Count == 1)
        {
            return converter(list[0]);
        }
        else
        { 
            float total = 0f;
            int i = 0;
            int length = list.Count;
            while (i < length)
            {
                total += converter(list[i]);
                i++;
            }

            return total / (float)list.Count;
        }
    }

    /// <summary>
    /// Both indexes must be within the list or the indexer throws ArgumentOutOfRangeException;
    /// equal indexes leave the list unchanged.
    /// </summary>
    public static void Swap<T>(this List<T> list, int first, int second)
    {
        T temp = list[first];
        list[first] = list[second];
        list[second] = temp;
    }

    /// <summary>
    /// Drops z from every point, e.g. for a 2D collider's outline.
    /// </summary>
    public static List<Vector2> ToVector2List(this List<Vector3> list)
    {
        // Capacity is preset to Count; the implicit Vector3 to Vector2 conversion does the
        // per-point copy.
        var result = new List<Vector2>(list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            result.Add(list[i]);
        }
        return result;
    }

    public static T[] ToArray<T>(this List<T> list)
    {
        int length = list.Count;
        var array = new T[length];
        for (int i = 0; i < length; i++)
        {
            array[i] = list[i];
        }
        return array;
    }
    /// <summary>
    /// Dictionary.Add throws ArgumentException when two elements convert to the same key, so
    /// converter must give unique keys.
    /// </summary>
    public static Dictionary<W, T> ToDictionary<W, T>(this List<T> list, System.Func<T, W> converter)
    {
        var hashMap = new Dictionary<W, T>();
        int i = 0;
        int length = list.Count;
        while (i < length)
        {
            hashMap.Add(converter(list[i]), list[i]);
            i++;
        }
        return hashMap;
    }



    /// <summary>
    /// Searching starts at index, so earlier elements are skipped; default(T) is returned when
    /// nothing from there on matches.
    /// </summary>
    public static T Find<T>(this List<T> list, System.Predicate<T> match, int index = 0)
    {
        int i = index;
        int length = list.Count;
        while (i < length)
        {
            if (match(list[i]))
            {
                return list[i];
            }
            i++;
        }
        return default(T);
    }
    /// <summary>
    /// Same scan as Find starting at index, reporting only whether a match exists.
    /// </summary>
    public static bool Contains<T>(this List<T> list, System.Predicate<T> match, int index = 0)
    {
        int i = index;
        int length = list.Count;
        while (i < length)
        {
            if (match(list[i]))
            {
                return true;
            }
            i++;
        }
        return false;
    }

    /// <summary>
    /// Gets a random value form the list
    /// </summary>
    public static T Random<T>(this List<T> list)
    {
        // Range with int bounds excludes its maximum, giving 0 to Count - 1; an empty list makes
        // the index 0, which the indexer rejects.
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static T Random<T>(this IList<T> list)
    {
        return list[UnityEngine.Random.Range(0, list.Count)];
    }


    /// <summary>
    /// Gives an index from 0 to Count - 1, or 0 for an empty list.
    /// </summary>
    public static int RandomIndex<T>(this List<T> list)
    {
        return UnityEngine.Random.Range(0, list.Count);
    }

    /// <summary>
    /// Gets a random element that doesnt match the criteria
    /// </summary>
    public static T RandomExcept<T>(this List<T> list, System.Predicate<T> match)
    {
        T element;
        var length = list.Count;

        do
        {
            element = list[UnityEngine.Random.Range(0, length)];
        } while (match(element));
        return element;
    }

    /// <summary>
    /// When ReflectionExtension.IsValueType reports true for T, a plain copy is made; otherwise
    /// each element is deep-cloned through IClone&lt;T&gt;.
    /// </summary>
    public static List<T> Clone<T>(this List<T> list)
    {
        if (ReflectionExtension.IsValueType(typeof(T))) {
            return list.CloneValueType();
        }else{
            return list.CloneClass();
        }
    }

    /// <summary>
    /// Same as Clone but returns null for a null list, whereas CloneClassSafe and
    /// CloneValueTypeSafe return an empty list.
    /// </summary>
    public static List<T> CloneSafe<T>(this List<T> list)
    {
        if (list == null)
        {
            return null;
        }
        if (ReflectionExtension.IsValueType(typeof(T))) {
            return list.CloneValueType();
        }else{
            return list.CloneClass();
        }
    }
    /// <summary>
    /// Copies element values into a new list, which is a full copy when T is a value type.
    /// </summary>
    static List<T> CloneValueType<T>(this List<T> list)
    {
        return new List<T>(list);
    }
    
    static List<T> CloneClass<T>(this List<T> list)
    {
        var length = list.Count;

        var newList = new List<T>(length);
        for (int i = 0; i < length; i++)
        {
			// The cast throws InvalidCastException for an element that does not implement
			// IClone<T>, and a null element makes the Clone call throw.
			newList.Add (((IClone<T>)list[i]).Clone());
        }
        
        return newList;
    }

    /// <summary>
    /// Not an extension method; it must be called as ListExtension.CloneClassSafe(list).
    /// </summary>
    public static List<T> CloneClassSafe<T>(List<T> list)
    {
        if (list == null)
            return new List<T>();

        var newList = new List<T>(list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            newList.Add(((IClone<T>)list[i]).Clone());
        }

        return newList;
    }

    public static List<T> CloneValueTypeSafe<T>(List<T> list)
    {
        // Also not an extension method; the copy is shallow for reference-type elements.
        return list == null ? new List<T>() : new List<T>(list);
    }

}
