// Engine stand-in: UnityEngine.AudioClip, a sound asset. It holds only its length; there are no
// samples. A missing clip loads as a blank one, a silent second; a clip's JSON ("$type": "AudioClip")
// may give "m_Length".
namespace UnityEngine
{
    public sealed class AudioClip : Object, IArtAsset
    {
        /// <summary>Seconds; 1 for a blank clip.</summary>
        [SerializeField] float m_Length = 1f;

        public float length { get { return m_Length; } }
    }
}
