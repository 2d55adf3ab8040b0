using System;
using UnityEngine;

/// <summary>
/// A box between two corners from which random points are drawn.
/// </summary>
[Serializable]
public struct Vector3Range
{
    public Vector3 Min;
    public Vector3 Max;

    public Vector3Range(Vector3 min, Vector3 max)
    {
        Min = min;
        Max = max;
    }

    /// <summary>
    /// Each component is drawn between the two corners, in either order, e.g. Min x -1 and Max x -5
    /// give an x in [-5, -1].
    /// </summary>
    public Vector3 GetRandom()
    {
        return new Vector3(UnityEngine.Random.Range(Min.x, Max.x), UnityEngine.Random.Range(Min.y, Max.y), UnityEngine.Random.Range(Min.z, Max.z));
    }
}
