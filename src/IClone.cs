/*
 * Cloning interface returning a copy as T, or as a new()-constructible subtype W.
 */
using UnityEngine;

public interface IClone<T>
{
    T Clone();
    W Clone<W>() where W : T, new();
}
