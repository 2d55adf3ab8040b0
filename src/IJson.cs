/*
 * Generic interface for types that turn themselves into a JSON string.
 */
using UnityEngine;

public interface IJson<T>
{
    string ToJson();
}
