// Engine stand-in: UnityEngine.Rigidbody2D and ForceMode2D. A body holds its physical state; there
// is no physics engine, so nothing integrates its position: forces and torques change its
// velocities, and the rest is what the scripts set.
namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public sealed class Rigidbody2D : Component
    {
        [SerializeField] Vector2 m_Velocity;
        [SerializeField] float m_AngularVelocity;
        [SerializeField] float m_Mass = 1f;
        [SerializeField] float m_Drag;
        [SerializeField] float m_AngularDrag = 0.05f;
        [SerializeField] float m_GravityScale = 1f;
        [SerializeField] bool m_IsKinematic;
        [SerializeField] bool m_FixedAngle;

        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        /// <summary>Degrees a second.</summary>
        public float angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }
        public float mass { get { return m_Mass; } set { m_Mass = Mathf.Max(value, 0.0001f); } }
        public float drag { get { return m_Drag; } set { m_Drag = Mathf.Max(value, 0f); } }
        public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = Mathf.Max(value, 0f); } }
        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        public bool fixedAngle { get { return m_FixedAngle; } set { m_FixedAngle = value; } }

        /// <summary>The body's angle in degrees: its transform's rotation about z.</summary>
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set
            {
                Vector3 euler = transform.eulerAngles;
                transform.rotation = Quaternion.Euler(euler.x, euler.y, value);
            }
        }

        /// <summary>Moves the body straight to the position (no physics step here to move it through).</summary>
        public void MovePosition(Vector2 position)
        {
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }

        /// <summary>An impulse changes the velocity by force / mass; a force does so over one physics step.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_IsKinematic) return;
            Vector2 change = force / m_Mass;
            if (mode == ForceMode2D.Force) change *= Time.fixedDeltaTime;
            m_Velocity += change;
        }

        /// <summary>
        /// Changes the angular velocity by torque / inertia (over one physics step for a force). With
        /// no collider shapes to measure, the inertia taken is that of the mass at unit distance.
        /// </summary>
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_IsKinematic || m_FixedAngle) return;
            float change = torque / m_Mass * Mathf.Rad2Deg;
            if (mode == ForceMode2D.Force) change *= Time.fixedDeltaTime;
            m_AngularVelocity += change;
        }

        /// <summary>A sleeping body is at rest: its velocities are zero.</summary>
        public void Sleep()
        {
            m_Velocity = Vector2.zero;
            m_AngularVelocity = 0f;
        }
    }

    /// <summary>The 3D body: the scripts only look it up.</summary>
    public sealed class Rigidbody : Component
    {
    }
}
