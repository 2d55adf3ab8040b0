using UnityEngine;

/// <summary>
/// A position kept in a field and updated in place: each call stores its result and returns it,
/// so a mover keeps one running value between frames.
/// </summary>
public struct Vector3Ref
{
    public float x;
    public float y;
    public float z;

    public Vector3Ref(Vector3 v)
    {
        x = v.x;
        y = v.y;
        z = v.z;
    }

    /// <summary>
    /// Stores Vector3.Lerp(from, to, t), with t clamped to [0, 1].
    /// </summary>
    public Vector3 Lerp(Vector3 from, Vector3 to, float t)
    {
        Set(Vector3.Lerp(from, to, t));
        return this;
    }

    /// <summary>
    /// Moves the stored value towards target by t, e.g. t = 0.5 closes half the gap.
    /// </summary>
    public Vector3 Lerp(Vector3 target, float t)
    {
        Set(Vector3.Lerp(this, target, t));
        return this;
    }

    public Vector3 Add(Vector3 offset)
    {
        x += offset.x;
        y += offset.y;
        z += offset.z;
        return this;
    }

    private void Set(Vector3 v)
    {
        x = v.x;
        y = v.y;
        z = v.z;
    }

    public static implicit operator Vector3(Vector3Ref v)
    {
        return new Vector3(v.x, v.y, v.z);
    }

    public static implicit operator Vector3Ref(Vector3 v)
    {
        return new Vector3Ref(v);
    }
}
