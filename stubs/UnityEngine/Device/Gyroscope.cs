// Engine stand-in: UnityEngine.Gyroscope, the device's gyro (Input.gyro). A desktop has none: it
// can be switched on and off, and reports no rotation.
namespace UnityEngine
{
    public sealed class Gyroscope
    {
        internal Gyroscope() { }

        public bool enabled { get; set; }

        /// <summary>Rotation rate in radians a second: none, with no gyro to turn.</summary>
        public Vector3 rotationRateUnbiased { get { return Vector3.zero; } }
    }
}
