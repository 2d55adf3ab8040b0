// Engine stand-in: UnityEngine.Physics2D and RaycastHit2D. The 2D physics settings are held (which
// colliders and layers ignore each other too), and the queries test the shapes of the active
// colliders of the physics world (PhysicsWorld) by layer mask and queriesHitTriggers.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        Collider2D m_Collider;
        Vector2 m_Point;
        Vector2 m_Normal;
        float m_Distance;

        internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance)
        {
            m_Collider = collider;
            m_Point = point;
            m_Normal = normal;
            m_Distance = distance;
        }

        /// <summary>The collider hit; null for a miss.</summary>
        public Collider2D collider { get { return m_Collider; } }
        public Vector2 point { get { return m_Point; } set { m_Point = value; } }
        public Vector2 normal { get { return m_Normal; } }
        /// <summary>How far along the ray the hit is.</summary>
        public float distance { get { return m_Distance; } }
        /// <summary>The transform of the collider hit; null for a miss.</summary>
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }

        /// <summary>True when the ray hit something.</summary>
        public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
    }

    public static class Physics2D
    {
        const int LayerCount = 32;
        static readonly int[] ignoredLayers = new int[LayerCount];
        static readonly HashSet<KeyValuePair<int, int>> ignoredPairs = new HashSet<KeyValuePair<int, int>>();

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;

        /// <summary>The first collider the ray meets within the distance; a miss when none.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D[] hits = PhysicsWorld.Raycast(origin, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        /// <summary>Every collider the ray meets within the distance, nearest first.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return PhysicsWorld.Raycast(origin, direction, distance, layerMask);
        }

        /// <summary>Fills the results with the colliders that the circle touches (as many as fit) and returns how many.</summary>
        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = ~(1 << 2))
        {
            List<Collider2D> found = PhysicsWorld.OverlapCircle(point, radius, layerMask);
            int count = Mathf.Min(found.Count, results.Length);
            for (int i = 0; i < count; i++) results[i] = found[i];
            return count;
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            KeyValuePair<int, int> pair = Pair(collider1.GetInstanceID(), collider2.GetInstanceID());
            if (ignore) ignoredPairs.Add(pair);
            else ignoredPairs.Remove(pair);
        }

        public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            return ignoredPairs.Contains(Pair(collider1.GetInstanceID(), collider2.GetInstanceID()));
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            CheckLayer(layer1);
            CheckLayer(layer2);
            if (ignore)
            {
                ignoredLayers[layer1] |= 1 << layer2;
                ignoredLayers[layer2] |= 1 << layer1;
            }
            else
            {
                ignoredLayers[layer1] &= ~(1 << layer2);
                ignoredLayers[layer2] &= ~(1 << layer1);
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            CheckLayer(layer1);
            CheckLayer(layer2);
            return (ignoredLayers[layer1] & (1 << layer2)) != 0;
        }

        static void CheckLayer(int layer)
        {
            if (layer < 0 || layer >= LayerCount) throw new System.ArgumentOutOfRangeException("layer", "Layer numbers must be between 0 and 31.");
        }

        static KeyValuePair<int, int> Pair(int a, int b)
        {
            return a < b ? new KeyValuePair<int, int>(a, b) : new KeyValuePair<int, int>(b, a);
        }
    }
}
