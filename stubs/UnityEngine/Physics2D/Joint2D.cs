// Engine stand-in: UnityEngine's 2D joints. A joint holds the bodies and anchors it links; with no
// physics engine it constrains nothing.
namespace UnityEngine
{
    public class Joint2D : Behaviour
    {
        [SerializeField] Rigidbody2D m_ConnectedRigidBody;

        public Rigidbody2D connectedBody { get { return m_ConnectedRigidBody; } set { m_ConnectedRigidBody = value; } }
    }

    public class AnchoredJoint2D : Joint2D
    {
        [SerializeField] Vector2 m_Anchor;
        [SerializeField] Vector2 m_ConnectedAnchor;

        public Vector2 anchor { get { return m_Anchor; } set { m_Anchor = value; } }
        public Vector2 connectedAnchor { get { return m_ConnectedAnchor; } set { m_ConnectedAnchor = value; } }
    }

    public sealed class HingeJoint2D : AnchoredJoint2D
    {
    }

    public sealed class DistanceJoint2D : AnchoredJoint2D
    {
        [SerializeField] float m_Distance = 1f;
        [SerializeField] bool m_MaxDistanceOnly;

        public float distance { get { return m_Distance; } set { m_Distance = Mathf.Max(value, 0.005f); } }
        public bool maxDistanceOnly { get { return m_MaxDistanceOnly; } set { m_MaxDistanceOnly = value; } }
    }

    public sealed class WheelJoint2D : AnchoredJoint2D
    {
        [SerializeField] bool m_UseMotor;

        public bool useMotor { get { return m_UseMotor; } set { m_UseMotor = value; } }
    }
}
