using UnityEngine;

/// <summary>
/// Vector3 helpers. The extension forms return a changed copy and leave the receiver alone; the
/// *Local forms take the vector by ref and change it in place.
/// </summary>
public static class Vector3Extension
{
    public static Vector3 AddX(this Vector3 v, float x)
    {
        return new Vector3(v.x + x, v.y, v.z);
    }

    public static Vector3 AddY(this Vector3 v, float y)
    {
        return new Vector3(v.x, v.y + y, v.z);
    }

    public static Vector3 AddZ(this Vector3 v, float z)
    {
        return new Vector3(v.x, v.y, v.z + z);
    }

    public static Vector3 Add(this Vector3 v, float x, float y)
    {
        return new Vector3(v.x + x, v.y + y, v.z);
    }

    /// <summary>
    /// Adds a 2D offset and keeps z, e.g. (1, 2, -3) plus (4, 5) gives (5, 7, -3).
    /// </summary>
    public static Vector3 Add(this Vector3 v, Vector2 offset)
    {
        return new Vector3(v.x + offset.x, v.y + offset.y, v.z);
    }

    public static Vector3 Add(this Vector3 v, Vector3 offset)
    {
        return new Vector3(v.x + offset.x, v.y + offset.y, v.z + offset.z);
    }

    public static Vector3 SetX(this Vector3 v, float x)
    {
        return new Vector3(x, v.y, v.z);
    }

    public static Vector3 SetY(this Vector3 v, float y)
    {
        return new Vector3(v.x, y, v.z);
    }

    public static Vector3 SetZ(this Vector3 v, float z)
    {
        return new Vector3(v.x, v.y, z);
    }

    public static Vector3 SetXY(this Vector3 v, float x, float y)
    {
        return new Vector3(x, y, v.z);
    }

    public static Vector3 SetXY(this Vector3 v, Vector2 xy)
    {
        return new Vector3(xy.x, xy.y, v.z);
    }

    /// <summary>
    /// Takes x and y from xy and keeps z; the same as SetXY(xy).
    /// </summary>
    public static Vector3 Set(this Vector3 v, Vector2 xy)
    {
        return new Vector3(xy.x, xy.y, v.z);
    }

    public static Vector3 SetXZ(this Vector3 v, float x, float z)
    {
        return new Vector3(x, v.y, z);
    }

    public static Vector3 SetYZ(this Vector3 v, float y, float z)
    {
        return new Vector3(v.x, y, z);
    }

    /// <summary>
    /// Component-wise quotient, e.g. a local scale divided by the lossy scale.
    /// </summary>
    public static Vector3 Div(this Vector3 v, Vector3 divisor)
    {
        return new Vector3(v.x / divisor.x, v.y / divisor.y, v.z / divisor.z);
    }

    /// <summary>
    /// Divides x and y by a 2D scale and keeps z.
    /// </summary>
    public static Vector3 Div(this Vector3 v, Vector2 divisor)
    {
        return new Vector3(v.x / divisor.x, v.y / divisor.y, v.z);
    }

    public static Vector3 DivX(this Vector3 v, float divisor)
    {
        return new Vector3(v.x / divisor, v.y, v.z);
    }

    public static Vector3 MulY(this Vector3 v, float factor)
    {
        return new Vector3(v.x, v.y * factor, v.z);
    }

    public static Vector2 ToVector2(this Vector3 v)
    {
        return new Vector2(v.x, v.y);
    }

    /// <summary>
    /// Eases from v to target with Mathf.SmoothStep on each component, so t = 0.5 lands on the
    /// midpoint and the ends are approached gently.
    /// </summary>
    public static Vector3 SmoothStep(this Vector3 v, Vector3 target, float t)
    {
        return new Vector3(Mathf.SmoothStep(v.x, target.x, t), Mathf.SmoothStep(v.y, target.y, t), Mathf.SmoothStep(v.z, target.z, t));
    }

    public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime)
    {
        return Vector3.SmoothDamp(current, target, ref velocity, smoothTime);
    }

    public static Vector3 Lerp(this Vector3 from, Vector3 to, float t)
    {
        return Vector3.Lerp(from, to, t);
    }

    /// <summary>
    /// Moves current towards target by t (clamped to [0, 1]) in place, e.g. a follower that closes
    /// a share of the gap every frame.
    /// </summary>
    public static void Lerp(ref Vector3 current, Vector3 target, float t)
    {
        t = Mathf.Clamp01(t);
        current.x += (target.x - current.x) * t;
        current.y += (target.y - current.y) * t;
        current.z += (target.z - current.z) * t;
    }

    /// <summary>
    /// Each component is drawn from [0, max] of that component.
    /// </summary>
    public static Vector3 Random(Vector3 max)
    {
        return new Vector3(UnityEngine.Random.Range(0f, max.x), UnityEngine.Random.Range(0f, max.y), UnityEngine.Random.Range(0f, max.z));
    }

    /// <summary>
    /// Sets x and y and keeps z.
    /// </summary>
    public static void SetLocal(ref Vector3 v, float x, float y)
    {
        v.x = x;
        v.y = y;
    }

    public static void SetLocal(ref Vector3 v, Vector2 xy)
    {
        v.x = xy.x;
        v.y = xy.y;
    }

    public static void SetXLocal(ref Vector3 v, float x)
    {
        v.x = x;
    }

    public static void SetYLocal(ref Vector3 v, float y)
    {
        v.y = y;
    }

    public static void SetZLocal(ref Vector3 v, float z)
    {
        v.z = z;
    }

    public static void AddYLocal(ref Vector3 v, float y)
    {
        v.y += y;
    }

    public static void AddLocal(ref Vector3 v, Vector3 offset)
    {
        v.x += offset.x;
        v.y += offset.y;
        v.z += offset.z;
    }

    public static void SubLocal(ref Vector3 v, Vector3 offset)
    {
        v.x -= offset.x;
        v.y -= offset.y;
        v.z -= offset.z;
    }
}
