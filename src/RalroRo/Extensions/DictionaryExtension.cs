/*
 * Extension helpers for Dictionary: insert-or-update variants, typed lookup in option bags with a
 * fallback to defaults, a non-mutating Append, searches over values by predicate, shallow or
 * IClone-based copies, and a Max-by-key over any sequence. The searches walk the dictionary in its
 * enumeration order, so which match counts as first follows that order. The Clone methods choose
 * shallow or per-value copies from ReflectionExtension.IsValueType on the value type, and keys are
 * reused as they are.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Collections;

namespace RalroRo.Extensions {
    public static class DictionaryExtension {
        /// <summary>
        /// Keeps the first value: an existing key is left unchanged and no exception is thrown.
        /// </summary>
        public static void AddOrSkip<T, W> (this Dictionary<T, W> dictionary, T key, W value) {
            if (!dictionary.ContainsKey(key)) {
                dictionary.Add(key, value);
            }
        }

        /// <summary>
        /// Stores a multicast delegate: an existing entry becomes a + value, so invoking it runs
        /// the older actions first and then the new one; registering the same action twice runs it
        /// twice.
        /// </summary>
        public static void AddOrCombine(this Dictionary<string, Action> dictionary, string key, Action value) {
            Action a = null;
            if (!dictionary.TryGetValue(key,out a)) {
                dictionary.Add(key, value);
            }else {
                dictionary[key] = a + value;
            }
        }

        /// <summary>
        /// Inserts or overwrites; the result is the same as a plain indexer assignment.
        /// </summary>
        public static void Set <T,W> (this Dictionary<T, W> dictionary, T key, W value) {
            if (!dictionary.ContainsKey(key)) {
                dictionary.Add(key, value);
            } else {
                dictionary[key] = value;
            }
        }

        /// <summary>
        /// Looks in options first, then in defaultOptions; a key missing from both throws
        /// KeyNotFoundException from defaultOptions[key], while with no defaults the result is
        /// null.
        /// </summary>
        public static object GetBaseObject(this Dictionary<string, object> options, string key, Dictionary<string, object> defaultOptions = null) {
            object ret;
            if (!options.TryGetValue(key, out ret)) {
                return (defaultOptions == null ? null : defaultOptions[key]);
            }
            return ret;
        }

        public static T GetTypeArg<T>(this Dictionary<string, object> options, string key, Dictionary<string, object> defaultOptions = null) {
            var value = options.GetBaseObject(key, defaultOptions);
            // The cast unboxes exactly, so a stored int read as long throws InvalidCastException;
            // a missing or null entry gives default(T), e.g. 0 for int.
            return value == null ? default(T) : (T)value;
        }

        /// <summary>
        /// Returns a new dictionary with the default key comparer and leaves the source untouched.
        /// Collisions are checked against the growing copy, so duplicates within pairs follow the
        /// same rule. Example: {a:1} with Overwrite and (a,2),(b,3) gives {a:2,b:3}, and with
        /// Ignore it gives {a:1,b:3}.
        /// </summary>
        public static Dictionary<T, W> Append<T, W>(this Dictionary<T,W> dictionary,OnKeyCollision onCollision = OnKeyCollision.Ignore, params KeyValuePair<T,W>[] pairs) {
            Dictionary<T, W> newDictionary = new Dictionary<T, W>();
            foreach (var item in dictionary) {
                newDictionary.Add(item.Key, item.Value);
            }
            foreach (var item in pairs) {
                if (newDictionary.ContainsKey(item.Key)) {
                    if (onCollision == OnKeyCollision.Ignore) {
                        continue;
                    }else if (onCollision == OnKeyCollision.Overwrite) {
                        newDictionary[item.Key] = item.Value;
                        continue;
                    }
                }
                newDictionary.Add(item.Key, item.Value);
            }
            return newDictionary;
        }

        /// <summary>
        /// Collects matching values in key enumeration order; each match costs two lookups by key.
        /// </summary>
        public static List<W> FindAllValue<T, W>(this Dictionary<T,W> dictionary, Predicate<W> match) {
            List<W> returnDictionary = new List<W>();
            foreach (var item in dictionary.Keys) {
                if (match.Invoke(dictionary[item])) {
                    returnDictionary.Add(dictionary[item]);
                }
            }
            return returnDictionary;
        }

        /// <summary>
        /// Returns default(W) when nothing matches, which cannot be told apart from a stored
        /// default value.
        /// </summary>
        public static W FindValue<T, W>(this Dictionary<T, W> dictionary, Predicate<W> match) {
            foreach (var item in dictionary.Keys) {
                if (match.Invoke(dictionary[item])) {
                    return dictionary[item];
                }
            }
            return default(W);
        }

        public static bool AnyValue<T, W>(this Dictionary<T, W> dictionary, Predicate<W> match) {
            foreach (var item in dictionary.Keys) {
                if (match.Invoke(dictionary[item])) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the element with the largest selector key over any sequence, calling selector
        /// once per element. Ties keep the earliest element because only a strictly greater key
        /// replaces it, and an empty sequence gives default(T). Example: "a", "ccc", "bb" by length
        /// gives "ccc".
        /// </summary>
        public static T Max<T, U>(this IEnumerable<T> source, Func<T, U> selector) where U : IComparable<U> {
            if (source == null) throw new ArgumentNullException("source");
            bool first = true;
            T maxObj = default(T);
            U maxKey = default(U);
            foreach (var item in source) {
                if (first) {
                    maxObj = item;
                    maxKey = selector(maxObj);
                    first = false;
                }else {
                    U currentKey = selector(item);
                    if (currentKey.CompareTo(maxKey) > 0) {
                        maxKey = currentKey;
                        maxObj = item;
                    }
                }
            }

            return maxObj;

        }

        public enum OnKeyCollision { Ignore, Overwrite }

        /// <summary>
        /// Builds a new dictionary, with the default key comparer, holding the pairs whose key and
        /// value pass condition.
        /// </summary>
        public static Dictionary<TKey, TValue> FindAll<TKey, TValue>(this Dictionary<TKey, TValue> dict, Predicate<KeyValuePair<TKey, TValue>> condition) {
            if (dict == null)
                throw new ArgumentNullException("source");

            var returnDict = new Dictionary<TKey, TValue>();
            foreach (var item in dict)
            {
                if (condition(item))
                    returnDict[item.Key] = item.Value;
            }
            return returnDict;
        }

        /// <summary>
        /// Same filter as FindAll, but only the values are returned, in enumeration order.
        /// </summary>
        public static List<TValue> FindAllValue<TKey, TValue>(this Dictionary<TKey, TValue> dict, Predicate<KeyValuePair<TKey, TValue>> condition) {
            if (dict == null)
                throw new ArgumentNullException("source");

            var returnList = new List<TValue>();
            foreach (var item in dict) {
                if (condition(item))
                    returnList.Add(item.Value);
            }
            return returnList;
        }

        /// <summary>
        /// A null dict throws here; CloneSafe returns an empty dictionary instead.
        /// </summary>
        public static Dictionary<TKey, TValue> Clone<TKey, TValue>(this Dictionary<TKey, TValue> dict) {
            if(ReflectionExtension.IsValueType(typeof(TValue)))
                return dict.CloneValueType();
            return dict.CloneClass();
        }

        public static Dictionary<TKey, TValue> CloneSafe<TKey, TValue>(this Dictionary<TKey, TValue> dict) {
            if (dict == null)
                return new Dictionary<TKey, TValue>();

            if (ReflectionExtension.IsValueType(typeof(TValue)))
                return dict.CloneValueType();

            return dict.CloneClass();
        }

        static Dictionary<TKey, TValue> CloneValueType<TKey, TValue>(this Dictionary<TKey, TValue> dict) {
            return new Dictionary<TKey,TValue>(dict);
        }
        static Dictionary<TKey, TValue> CloneClass<TKey, TValue>(this Dictionary<TKey, TValue> dict) {
            // Presized to the source count; a value not implementing IClone<TValue> throws
            // InvalidCastException, and a null value throws NullReferenceException when Clone is
            // called on it.
            var newDict = new Dictionary<TKey, TValue>(dict.Count);
            foreach (var item in dict)
                newDict.Add(item.Key, ((IClone<TValue>)item.Value).Clone());
            return newDict;
        }

        public static Dictionary<TKey, TValue> CloneClassSafe<TKey, TValue>(this Dictionary<TKey, TValue> dict) {
            if (dict == null)
                return new Dictionary<TKey,TValue>();

            var newDict = new Dictionary<TKey, TValue>(dict.Count);
            foreach (var item in dict)
                newDict.Add(item.Key, ((IClone<TValue>)item.Value).Clone());
            return newDict;
        }

        public static Dictionary<TKey, TValue> CloneValueTypeSafe<TKey, TValue>(this Dictionary<TKey, TValue> dict) {
            if (dict == null)
                return new Dictionary<TKey, TValue>();

            return new Dictionary<TKey, TValue>(dict);
        }
    }
}
