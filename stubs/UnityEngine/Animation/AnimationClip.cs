// Engine stand-in: UnityEngine.AnimationClip, AnimationCurve, Keyframe, WrapMode and AnimationEvent. A
// clip holds its length, its wrap mode, its events and the curves set on it; nothing samples the
// curves. Missing clips load blank (of unknown length); a clip's JSON ("$type": "AnimationClip") may
// give "m_Length", "m_WrapMode" and "m_Events" (each with "time", "functionName" and a parameter).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        /// <summary>Whatever the state, clip or component above says; at the top, Once.</summary>
        Default = 0,
        /// <summary>Stops at the end of the clip.</summary>
        Once = 1,
        Loop = 2,
        PingPong = 4,
        /// <summary>Holds the last frame and keeps playing.</summary>
        ClampForever = 8
    }

    public struct Keyframe
    {
        float m_Time;
        float m_Value;

        public Keyframe(float time, float value)
        {
            m_Time = time;
            m_Value = value;
        }

        internal float time { get { return m_Time; } }
    }

    public sealed class AnimationCurve
    {
        readonly Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys) { m_Keys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone(); }

        /// <summary>The time of the last key (0 for no keys).</summary>
        internal float EndTime
        {
            get
            {
                float end = 0f;
                foreach (Keyframe key in m_Keys) end = Mathf.Max(end, key.time);
                return end;
            }
        }
    }

    /// <summary>
    /// A call that a clip makes at a time of its own: the Animation playing it sends functionName to
    /// the scripts of its object, with the parameter that the receiving method takes.
    /// </summary>
    [Serializable]
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
    }

    public sealed class AnimationClip : Object, IArtAsset
    {
        sealed class Curve
        {
            public string Path;
            public Type Type;
            public string Property;
            public AnimationCurve Value;
        }

        /// <summary>Seconds; 0 when not known.</summary>
        [SerializeField] float m_Length;
        [SerializeField] WrapMode m_WrapMode;
        [SerializeField] AnimationEvent[] m_Events = new AnimationEvent[0];
        [NonSerialized] List<Curve> m_Curves = new List<Curve>();

        public float length { get { return m_Length; } }

        internal WrapMode wrapMode { get { return m_WrapMode; } }

        internal AnimationEvent[] Events { get { return m_Events; } }

        /// <summary>Sets (or with null removes) the curve that animates a property of the object at the path; the clip lasts at least until the curve's last key.</summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            m_Curves.RemoveAll(c => c.Path == relativePath && c.Type == type && c.Property == propertyName);
            if (curve == null) return;
            m_Curves.Add(new Curve { Path = relativePath, Type = type, Property = propertyName, Value = curve });
            m_Length = Mathf.Max(m_Length, curve.EndTime);
        }
    }
}
