using UnityEngine;

/// <summary>
/// Vector2 helpers. The extension forms return a changed copy and leave the receiver alone; the
/// *Local forms take the vector by ref and change it in place.
/// </summary>
public static class Vector2Extension
{
    /// <summary>
    /// A field rather than Vector2.down's property, so the direction is not built on every read.
    /// </summary>
    public static readonly Vector2 down = new Vector2(0, -1);

    public static Vector2 AddX(this Vector2 v, float x)
    {
        return new Vector2(v.x + x, v.y);
    }

    public static Vector2 AddY(this Vector2 v, float y)
    {
        return new Vector2(v.x, v.y + y);
    }

    public static Vector2 Add(this Vector2 v, float x, float y)
    {
        return new Vector2(v.x + x, v.y + y);
    }

    public static Vector2 Add(this Vector2 v, Vector2 offset)
    {
        return new Vector2(v.x + offset.x, v.y + offset.y);
    }

    /// <summary>
    /// Offsets a 3D point by this 2D vector; the point's z is kept, e.g. (1, 2) plus (3, 4, -5)
    /// gives (4, 6, -5).
    /// </summary>
    public static Vector3 Add(this Vector2 v, Vector3 point)
    {
        return new Vector3(v.x + point.x, v.y + point.y, point.z);
    }

    public static Vector2 SetX(this Vector2 v, float x)
    {
        return new Vector2(x, v.y);
    }

    public static Vector2 SetY(this Vector2 v, float y)
    {
        return new Vector2(v.x, y);
    }

    /// <summary>
    /// Lifts the vector to a Vector3 at the given depth.
    /// </summary>
    public static Vector3 SetZ(this Vector2 v, float z)
    {
        return new Vector3(v.x, v.y, z);
    }

    /// <summary>
    /// Component-wise product, e.g. (2, 3) by (0.5, 2) gives (1, 6).
    /// </summary>
    /// <summary>
    /// A random value in the range from x to y (both included).
    /// </summary>
    public static float Random(this Vector2 range)
    {
        return UnityEngine.Random.Range(range.x, range.y);
    }

    public static Vector2 Mul(this Vector2 v, Vector2 scale)
    {
        return new Vector2(v.x * scale.x, v.y * scale.y);
    }

    public static Vector2 Lerp(Vector2 from, Vector2 to, float t)
    {
        return Vector2.Lerp(from, to, t);
    }

    /// <summary>
    /// Writes the interpolation into result; t is clamped to [0, 1] as in Vector2.Lerp.
    /// </summary>
    public static void Lerp(ref Vector2 result, Vector2 from, Vector2 to, float t)
    {
        t = Mathf.Clamp01(t);
        result.x = from.x + (to.x - from.x) * t;
        result.y = from.y + (to.y - from.y) * t;
    }

    public static void SetXLocal(ref Vector2 v, float x)
    {
        v.x = x;
    }

    public static void SetYLocal(ref Vector2 v, float y)
    {
        v.y = y;
    }

    public static void SetXYLocal(ref Vector2 v, float x, float y)
    {
        v.x = x;
        v.y = y;
    }

    public static void AddXLocal(ref Vector2 v, float x)
    {
        v.x += x;
    }

    public static void AddLocal(ref Vector2 v, float x, float y)
    {
        v.x += x;
        v.y += y;
    }
}
