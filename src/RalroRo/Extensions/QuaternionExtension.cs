using UnityEngine;

namespace RalroRo.Extensions {
    /// <summary>
    /// Quaternion helpers for the 2D scene, where objects turn about the z axis only.
    /// </summary>
    public static class QuaternionExtension {
        /// <summary>
        /// The rotation about z that points the local right axis from from towards to, e.g. from
        /// (0, 0) to (0, 1) gives 90 degrees. Equal points give no rotation.
        /// </summary>
        public static Quaternion LookRotation2D(Vector3 from, Vector3 to) {
            float angle = Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg;
            return Quaternion.Euler(0f, 0f, angle);
        }
    }
}
