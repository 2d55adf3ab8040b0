// Engine stand-in: UnityEngine.Collision2D and ContactPoint2D, the details of a contact that the
// OnCollision*2D messages carry. No physics engine makes them here: the host or a test builds one
// and sends the message.
namespace UnityEngine
{
    public struct ContactPoint2D
    {
        Vector2 m_Point;
        Vector2 m_Normal;

        /// <summary>Stand-in: a contact at a world point, with the surface normal there.</summary>
        public ContactPoint2D(Vector2 point, Vector2 normal)
        {
            m_Point = point;
            m_Normal = normal;
        }

        public Vector2 point { get { return m_Point; } }
        public Vector2 normal { get { return m_Normal; } }
    }

    public class Collision2D
    {
        readonly Collider2D m_Collider;
        readonly Vector2 m_RelativeVelocity;
        readonly ContactPoint2D[] m_Contacts;

        /// <summary>Stand-in: the contact as the receiving object sees it: the other object's collider,
        /// the velocity of the two relative to each other and the contact points.</summary>
        public Collision2D(Collider2D collider, Vector2 relativeVelocity, params ContactPoint2D[] contacts)
        {
            m_Collider = collider;
            m_RelativeVelocity = relativeVelocity;
            m_Contacts = contacts ?? new ContactPoint2D[0];
        }

        /// <summary>The other object's collider.</summary>
        public Collider2D collider { get { return m_Collider; } }

        /// <summary>The other object: its body's object when it has one, else its collider's.</summary>
        public GameObject gameObject
        {
            get
            {
                if (m_Collider == null) return null;
                Rigidbody2D body = m_Collider.attachedRigidbody;
                return body != null ? body.gameObject : m_Collider.gameObject;
            }
        }

        public Transform transform { get { GameObject go = gameObject; return go == null ? null : go.transform; } }
        public Vector2 relativeVelocity { get { return m_RelativeVelocity; } }
        public ContactPoint2D[] contacts { get { return m_Contacts; } }
    }
}
