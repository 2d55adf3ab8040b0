// Engine stand-in: UnityEngine.AudioClip, a sound asset. It holds only its length; there are no
// samples. A missing clip loads as a blank one of length 0 (silent, it ends as it starts); a clip's JSON
// ("$type": "AudioClip") may give "m_Length".
namespace UnityEngine
{
    public sealed class AudioClip : Object, IArtAsset
    {
        /// <summary>Seconds; 0 for a blank clip.</summary>
        [SerializeField] float m_Length;

        public float length { get { return m_Length; } }
    }
}
