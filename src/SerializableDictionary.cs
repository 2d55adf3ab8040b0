/*
 * Lets Unity serialize a dictionary by copying its pairs into two parallel lists before
 * serialization and rebuilding the dictionary from those lists afterwards.
 * DictionaryOfStringAndString is a concrete, non-generic string-to-string version.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class SerializableDictionary<TKey, TValue>: Dictionary<TKey, TValue>,  ISerializationCallbackReceiver
{
    [SerializeField]
    List<TKey> keys = new List<TKey>();

    [SerializeField]
    List<TValue> values = new List<TValue>();

    /*
    Save the Dictionary to the lists
    */
    public void OnBeforeSerialize()
    {
        // Clearing first keeps entries from an earlier pass out of the lists, so index i of keys
        // always pairs with index i of values.
        keys.Clear();
        values.Clear();

        foreach(KeyValuePair<TKey, TValue> pair in this)
        {
            keys.Add(pair.Key);
            values.Add(pair.Value);
        }
    }

    /*
    Load the dictionary from lists
    */
    public void OnAfterDeserialize()
    {
        // Clearing before refilling drops any entries the dictionary held before deserialization.
        Clear();

        // Unequal counts mean the pairs can't be matched by index, so it throws instead of
        // building a partial dictionary.
        if(keys.Count != values.Count)
            throw new System.Exception(string.Format("there are {0} keys and {1} values after deserialization. Make sure that both key and value types are serializable.", keys.Count, values.Count));

        // Add throws on a duplicate key, so deserialized lists that repeat a key fail here.
        for(int i = 0; i < keys.Count; i++)
            Add(keys[i], values[i]);
    }
}

[Serializable]
public class DictionaryOfStringAndString : SerializableDictionary<string,string>
{
	#region API
	#endregion
}
