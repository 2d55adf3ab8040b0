// Engine stand-in: UnityEngine.AnimationState, one clip's playback in an Animation component: its
// time, speed, weight, layer and wrap mode, and whether it plays.
namespace UnityEngine
{
    public sealed class AnimationState
    {
        readonly string m_Name;
        readonly AnimationClip m_Clip;
        internal bool m_Enabled;
        internal float m_Time;

        internal AnimationState(string name, AnimationClip clip)
        {
            m_Name = name;
            m_Clip = clip;
        }

        public string name { get { return m_Name; } }
        public AnimationClip clip { get { return m_Clip; } }
        public float length { get { return m_Clip == null ? 0f : m_Clip.length; } }
        /// <summary>Seconds into the clip; kept while the state is stopped, so it plays on from there.</summary>
        public float time { get { return m_Time; } set { m_Time = value; } }
        /// <summary>Whether the state plays.</summary>
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public float speed { get; set; } = 1f;
        public float weight { get; set; }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }

        /// <summary>True for a state that exists.</summary>
        public static implicit operator bool(AnimationState exists) { return !ReferenceEquals(exists, null); }
    }
}
