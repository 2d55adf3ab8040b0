using UnityEngine;

/// <summary>
/// Raycasts that look for a surface seen from a given side (such as ground seen from above) and go
/// through the colliders they meet from behind.
/// </summary>
public static class Raycast2DHelper
{
    public struct Raycast2DInfo
    {
        public bool DidHit;
        /// <summary>
        /// The hit is the first collider along the ray: nothing lies between it and the origin.
        /// </summary>
        public bool FirstHit;
        public RaycastHit2D Hit;
    }

    /// <summary>
    /// Casts straight down for ground seen from above.
    /// </summary>
    public static Raycast2DInfo RaycastPriority(Vector2 origin, float distance, int layerMask, bool acceptAny = false)
    {
        return RaycastPriority(origin, Vector2.down, Vector2.up, distance, layerMask, acceptAny);
    }

    /// <summary>
    /// Casts along direction and takes the nearest hit whose normal points to the side of facing;
    /// when none does and acceptAny is set, the nearest hit.
    /// </summary>
    public static Raycast2DInfo RaycastPriority(Vector2 origin, Vector2 direction, Vector2 facing, float distance, int layerMask, bool acceptAny = false)
    {
        var info = new Raycast2DInfo();
        RaycastHit2D[] hits = Physics2D.RaycastAll(origin, direction, distance, layerMask);
        for (int i = 0; i < hits.Length; i++)
        {
            if (Vector2.Dot(hits[i].normal, facing) > 0f)
            {
                info.DidHit = true;
                info.FirstHit = i == 0;
                info.Hit = hits[i];
                return info;
            }
        }
        if (acceptAny && hits.Length > 0)
        {
            info.DidHit = true;
            info.FirstHit = true;
            info.Hit = hits[0];
        }
        return info;
    }

    /// <summary>
    /// Casts from two origins (the edges of an object); when both hit, takes the higher hit (the
    /// nearer one along the ray) if highest is set, else the hit halfway between both points, where
    /// an object tilted to the ground rests.
    /// </summary>
    public static Raycast2DInfo RaycastPriority(Vector2 from, Vector2 to, Vector2 direction, Vector2 facing, float distance, int layerMask, bool acceptAny, bool highest)
    {
        Raycast2DInfo first = RaycastPriority(from, direction, facing, distance, layerMask, acceptAny);
        Raycast2DInfo second = RaycastPriority(to, direction, facing, distance, layerMask, acceptAny);
        if (!first.DidHit)
        {
            return second;
        }
        if (!second.DidHit)
        {
            return first;
        }
        if (highest)
        {
            return Vector2.Distance(from, first.Hit.point) <= Vector2.Distance(to, second.Hit.point) ? first : second;
        }
        first.Hit.point = (first.Hit.point + second.Hit.point) / 2f;
        first.FirstHit = first.FirstHit && second.FirstHit;
        return first;
    }

    /// <summary>
    /// The nearest surface facing the side of facing, else the nearest surface.
    /// </summary>
    public static Raycast2DInfo RaycastClosest(Vector2 origin, Vector2 direction, Vector2 facing, float distance, int layerMask)
    {
        return RaycastPriority(origin, direction, facing, distance, layerMask, true);
    }
}
