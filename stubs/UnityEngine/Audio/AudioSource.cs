// Engine stand-in: UnityEngine.AudioSource, the component that plays a clip. It holds what it plays
// and how (clip, volume, pitch, loop, mute, spatial blend) and where playback is (time, playing,
// paused); nothing is heard. Each frame a playing source's time moves on by the unscaled frame time
// times its pitch, as the engine's audio does not follow Time.timeScale. A looping clip wraps; a
// clip that does not loop stops once played out (a clip of length 0 on its first frame).
using System;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_Mute;
        [SerializeField] float m_SpatialBlend;
        [SerializeField] float m_Time;
        [SerializeField] bool m_Playing;
        [SerializeField] bool m_Paused;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        /// <summary>0 plays as 2D, 1 as fully 3D.</summary>
        public float spatialBlend { get { return m_SpatialBlend; } set { m_SpatialBlend = Mathf.Clamp01(value); } }

        /// <summary>The playback position in seconds, kept within the clip when its length is known.</summary>
        public float time
        {
            get { return m_Time; }
            set
            {
                float length = ClipLength;
                m_Time = length > 0f ? Mathf.Clamp(value, 0f, length) : Mathf.Max(value, 0f);
            }
        }

        public bool isPlaying { get { return m_Playing && !m_Paused; } }

        /// <summary>Plays the clip from the start (a paused source starts over too).</summary>
        public void Play()
        {
            m_Playing = true;
            m_Paused = false;
            m_Time = 0f;
        }

        /// <summary>Stops and rewinds.</summary>
        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_Time = 0f;
        }

        /// <summary>Keeps the position; UnPause plays on from it.</summary>
        public void Pause()
        {
            if (m_Playing) m_Paused = true;
        }

        public void UnPause()
        {
            m_Paused = false;
        }

        float ClipLength { get { return m_Clip == null ? 0f : m_Clip.length; } }

        void Update()
        {
            if (!isPlaying) return;
            m_Time += Time.unscaledDeltaTime * Math.Abs(m_Pitch);
            float length = ClipLength;
            if (m_Time < length) return;
            if (!m_Loop) Stop();
            else if (length > 0f) m_Time %= length;
        }
    }
}
