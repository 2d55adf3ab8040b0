// Engine stand-in: UnityEngine.Camera, a component that holds its view settings and renders nothing.
// Its conversions between screen, viewport and world space are the engine's projection math, for an
// orthographic or a perspective camera covering the whole screen.
using System.Linq;

namespace UnityEngine
{
    /// <summary>How a camera orders transparent objects for drawing.</summary>
    public enum TransparencySortMode
    {
        Default = 0,
        Perspective = 1
    }

    public partial class Camera : Behaviour
    {
        [SerializeField] bool m_Orthographic;
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] TransparencySortMode m_TransparencySortMode;

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera")); }
        }

        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }

        /// <summary>Half the height of the view in world units, for an orthographic camera.</summary>
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

        /// <summary>The vertical view angle in degrees, for a perspective camera.</summary>
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }

        public TransparencySortMode transparencySortMode { get { return m_TransparencySortMode; } set { m_TransparencySortMode = value; } }

        /// <summary>Width over height of the view: the screen's.</summary>
        public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }

        /// <summary>Half the view's height at a distance in front of the camera.</summary>
        float HalfHeight(float distance)
        {
            return m_Orthographic ? m_OrthographicSize : distance * Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        /// <summary>A viewport point ((0,0) bottom left, (1,1) top right; z the distance in front) in world space.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfHeight = HalfHeight(position.z);
            var local = new Vector3((position.x * 2f - 1f) * halfHeight * aspect, (position.y * 2f - 1f) * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>A world point in viewport space (z the distance in front of the camera).</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = HalfHeight(local.z);
            if (halfHeight == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / (halfHeight * aspect) * 0.5f + 0.5f, local.y / halfHeight * 0.5f + 0.5f, local.z);
        }

        /// <summary>Whether some of the box is in the view, in front of the camera.</summary>
        internal bool Sees(Bounds box)
        {
            Vector3 a = WorldToViewportPoint(box.min), b = WorldToViewportPoint(box.max);
            return Mathf.Max(a.z, b.z) > 0f && Mathf.Max(a.x, b.x) >= 0f && Mathf.Min(a.x, b.x) <= 1f && Mathf.Max(a.y, b.y) >= 0f && Mathf.Min(a.y, b.y) <= 1f;
        }

        /// <summary>A world point on the screen in pixels ((0,0) bottom left; z the distance in front).</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
        }

        /// <summary>A screen point in pixels in viewport space.</summary>
        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }
    }
}
