// Engine stand-in: the geometry of the 2D physics. A collider's shape in world space is a list of
// convex pieces (a circle, a polygon, or a segment of an edge); here are the tests between two pieces
// (do they touch, how deep, which way apart) and of a ray against a piece.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A circle (Points null) or a convex polygon; two points make a segment.</summary>
    internal struct Piece
    {
        public Vector2 Center;
        public float Radius;
        public Vector2[] Points;
    }

    internal static class Shapes
    {
        /// <summary>
        /// Whether the pieces overlap or lie closer than the margin. The normal points from b to a
        /// (the way a moves out of b), the depth is how far they overlap (negative: the gap), and the
        /// point is where they meet.
        /// </summary>
        internal static bool Touch(Piece a, Piece b, float margin, out Vector2 normal, out float depth, out Vector2 point)
        {
            if (a.Points == null && b.Points == null)
            {
                Vector2 d = a.Center - b.Center;
                float distance = d.magnitude;
                normal = distance > 1e-6f ? d / distance : Vector2.up;
                depth = a.Radius + b.Radius - distance;
                point = b.Center + normal * b.Radius;
                return depth > -margin;
            }
            if (a.Points == null) return CirclePolygon(a, b.Points, margin, out normal, out depth, out point);
            if (b.Points == null)
            {
                bool touch = CirclePolygon(b, a.Points, margin, out normal, out depth, out point);
                normal = -normal;
                return touch;
            }
            return Polygons(a.Points, b.Points, margin, out normal, out depth, out point);
        }

        static bool CirclePolygon(Piece circle, Vector2[] polygon, float margin, out Vector2 normal, out float depth, out Vector2 point)
        {
            Vector2 c = circle.Center;
            point = polygon[0];
            float best = float.MaxValue;
            Vector2 side = Vector2.up;
            int edges = polygon.Length < 3 ? polygon.Length - 1 : polygon.Length;
            for (int i = 0; i < edges; i++)
            {
                Vector2 p = polygon[i], q = polygon[(i + 1) % polygon.Length];
                Vector2 closest = Closest(c, p, q);
                float d = (c - closest).sqrMagnitude;
                if (d < best)
                {
                    best = d;
                    point = closest;
                    side = new Vector2(p.y - q.y, q.x - p.x);
                }
            }
            if (polygon.Length == 1) best = (c - point).sqrMagnitude;
            float distance = Mathf.Sqrt(best);
            bool inside = polygon.Length >= 3 && Inside(polygon, c);
            if (distance > 1e-6f) normal = inside ? (point - c) / distance : (c - point) / distance;
            else normal = side.normalized;
            depth = inside ? circle.Radius + distance : circle.Radius - distance;
            return depth > -margin;
        }

        /// <summary>Separating axes: the pieces touch unless some edge's normal (or a segment's direction) parts them.</summary>
        static bool Polygons(Vector2[] a, Vector2[] b, float margin, out Vector2 normal, out float depth, out Vector2 point)
        {
            var axes = new List<Vector2>();
            Axes(a, axes);
            Axes(b, axes);
            normal = Vector2.up;
            depth = float.MaxValue;
            foreach (Vector2 axis in axes)
            {
                float minA, maxA, minB, maxB;
                Project(a, axis, out minA, out maxA);
                Project(b, axis, out minB, out maxB);
                // How far a must move along the axis, one way or the other, to leave b (a segment
                // is as thin as a point on its normal, and may lie inside a's extent).
                float up = maxB - minA, down = maxA - minB;
                float overlap = Mathf.Min(up, down);
                if (overlap <= -margin)
                {
                    point = Vector2.zero;
                    return false;
                }
                if (overlap < depth)
                {
                    depth = overlap;
                    normal = up <= down ? axis : -axis;
                }
            }
            // Where they meet: a's points deepest along the normal into b.
            float deepest = float.MaxValue;
            foreach (Vector2 p in a) deepest = Mathf.Min(deepest, Vector2.Dot(p, normal));
            Vector2 sum = Vector2.zero;
            int count = 0;
            foreach (Vector2 p in a)
                if (Vector2.Dot(p, normal) <= deepest + 0.01f)
                {
                    sum += p;
                    count++;
                }
            point = sum / count;
            return true;
        }

        static void Axes(Vector2[] polygon, List<Vector2> axes)
        {
            int edges = polygon.Length < 3 ? polygon.Length - 1 : polygon.Length;
            for (int i = 0; i < edges; i++)
            {
                Vector2 e = polygon[(i + 1) % polygon.Length] - polygon[i];
                if (e.sqrMagnitude < 1e-12f) continue;
                e.Normalize();
                axes.Add(new Vector2(-e.y, e.x));
                if (polygon.Length == 2) axes.Add(e);
            }
        }

        static void Project(Vector2[] polygon, Vector2 axis, out float min, out float max)
        {
            min = float.MaxValue;
            max = float.MinValue;
            foreach (Vector2 p in polygon)
            {
                float d = Vector2.Dot(p, axis);
                min = Mathf.Min(min, d);
                max = Mathf.Max(max, d);
            }
        }

        static Vector2 Closest(Vector2 c, Vector2 p, Vector2 q)
        {
            Vector2 e = q - p;
            float length = e.sqrMagnitude;
            if (length < 1e-12f) return p;
            return p + e * Mathf.Clamp01(Vector2.Dot(c - p, e) / length);
        }

        static bool Inside(Vector2[] polygon, Vector2 c)
        {
            bool inside = false;
            for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
            {
                Vector2 p = polygon[i], q = polygon[j];
                if ((p.y > c.y) != (q.y > c.y) && c.x < (q.x - p.x) * (c.y - p.y) / (q.y - p.y) + p.x) inside = !inside;
            }
            return inside;
        }

        static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }

        /// <summary>
        /// Where a ray (a unit direction) first meets the piece within the distance: a ray that starts
        /// inside a circle or polygon meets it where it starts, facing back along the ray.
        /// </summary>
        internal static bool Raycast(Piece piece, Vector2 origin, Vector2 direction, float distance, out float t, out Vector2 normal)
        {
            t = float.MaxValue;
            normal = -direction;
            if (piece.Points == null)
            {
                Vector2 m = origin - piece.Center;
                float c = m.sqrMagnitude - piece.Radius * piece.Radius;
                if (c <= 0f)
                {
                    t = 0f;
                    return true;
                }
                float b = Vector2.Dot(m, direction);
                float discriminant = b * b - c;
                if (b > 0f || discriminant < 0f) return false;
                t = -b - Mathf.Sqrt(discriminant);
                normal = (origin + direction * t - piece.Center).normalized;
                return t <= distance;
            }
            Vector2[] points = piece.Points;
            if (points.Length >= 3 && Inside(points, origin))
            {
                t = 0f;
                return true;
            }
            int edges = points.Length < 3 ? points.Length - 1 : points.Length;
            for (int i = 0; i < edges; i++)
            {
                Vector2 p = points[i], e = points[(i + 1) % points.Length] - p;
                float denominator = Cross(direction, e);
                if (Mathf.Abs(denominator) < 1e-9f) continue;
                float along = Cross(p - origin, e) / denominator;
                float u = Cross(p - origin, direction) / denominator;
                if (along < 0f || along > distance || u < 0f || u > 1f || along >= t) continue;
                t = along;
                normal = new Vector2(-e.y, e.x).normalized;
                if (Vector2.Dot(normal, direction) > 0f) normal = -normal;
            }
            return t <= distance;
        }
    }
}
