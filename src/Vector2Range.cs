using System;
using UnityEngine;

/// <summary>
/// A box of allowed 2D values, applied only while Enabled.
/// </summary>
[Serializable]
public struct Vector2Range
{
    public bool Enabled;
    public Vector2 Min;
    public Vector2 Max;

    /// <summary>
    /// Clamps each component into [Min, Max]; with Enabled off the value is returned unchanged.
    /// </summary>
    public Vector2 Clamp(Vector2 value)
    {
        if (!Enabled)
            return value;
        return new Vector2(Mathf.Clamp(value.x, Min.x, Max.x), Mathf.Clamp(value.y, Min.y, Max.y));
    }
}
