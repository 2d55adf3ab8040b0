// Engine stand-in: UnityEngine.Collider2D and its shapes. A collider holds its shape and settings and
// gives the physics world (PhysicsWorld) its shape in world space. Its bounds are the world box
// around its shape.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        [SerializeField] Vector2 m_Offset;

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }

        /// <summary>The body this collider moves with: the nearest Rigidbody2D on its object or above.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        /// <summary>The world-space box around the shape.</summary>
        public Bounds bounds { get { return WorldBounds(); } }

        internal virtual Bounds WorldBounds()
        {
            Transform t = transform;
            List<Vector2> outline = Outline();
            if (outline.Count == 0) return new Bounds(t.TransformPoint(m_Offset), Vector3.zero);
            var box = new Bounds(t.TransformPoint(outline[0] + m_Offset), Vector3.zero);
            for (int i = 1; i < outline.Count; i++) box.Encapsulate(t.TransformPoint(outline[i] + m_Offset));
            return box;
        }

        /// <summary>The shape's outline in local space, before the offset.</summary>
        internal virtual List<Vector2> Outline() { return new List<Vector2>(); }

        /// <summary>The shape in world space as convex pieces: a box or polygon whole, an edge segment by segment.</summary>
        internal virtual void AddPieces(List<Piece> pieces)
        {
            List<Vector2> outline = Outline();
            var points = new Vector2[outline.Count];
            for (int i = 0; i < points.Length; i++) points[i] = transform.TransformPoint(outline[i] + m_Offset);
            if (!(this is EdgeCollider2D))
            {
                if (points.Length > 0) pieces.Add(new Piece { Points = points });
                return;
            }
            for (int i = 0; i + 1 < points.Length; i++) pieces.Add(new Piece { Points = new[] { points[i], points[i + 1] } });
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }

        internal override List<Vector2> Outline()
        {
            Vector2 h = m_Size * 0.5f;
            return new List<Vector2> { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) };
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;

        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal override Bounds WorldBounds()
        {
            Vector3 scale = transform.lossyScale;
            float r = m_Radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            return new Bounds(transform.TransformPoint(offset), new Vector3(2f * r, 2f * r, 0f));
        }

        internal override void AddPieces(List<Piece> pieces)
        {
            Bounds box = WorldBounds();
            pieces.Add(new Piece { Center = box.center, Radius = box.extents.x });
        }
    }

    public sealed class EdgeCollider2D : Collider2D
    {
        [SerializeField] Vector2[] m_Points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        public Vector2[] points
        {
            get { return (Vector2[])m_Points.Clone(); }
            set { m_Points = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        internal override List<Vector2> Outline() { return new List<Vector2>(m_Points); }
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        [SerializeField] Vector2[] m_Points = new Vector2[0];

        public Vector2[] points
        {
            get { return (Vector2[])m_Points.Clone(); }
            set { m_Points = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        internal override List<Vector2> Outline() { return new List<Vector2>(m_Points); }
    }
}
