// Engine stand-in: UnityEngine.Animation, the legacy animation player, with PlayMode and QueueMode.
// It holds a state per clip and plays them without blending: playing or cross-fading to a clip
// stops the others at once, a blend sets the state's weight. Each frame a playing state's time moves
// on by Time.deltaTime times its speed, and a state that does not loop stops at the end of a clip of
// known length. Queued clips start when the others have stopped. A clip's events are sent to the
// object's scripts as the state's time passes them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public enum QueueMode
    {
        /// <summary>Starts once every other state has stopped.</summary>
        CompleteOthers = 0
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        sealed class Queued
        {
            public string Name;
            public PlayMode Mode;
        }

        /// <summary>The default clip.</summary>
        [SerializeField] AnimationClip m_Animation;
        /// <summary>The clips; each gets a state of its name.</summary>
        [SerializeField] AnimationClip[] m_Animations = new AnimationClip[0];
        [SerializeField] WrapMode m_WrapMode;
        [SerializeField] bool m_PlayAutomatically = true;
        [NonSerialized] List<AnimationState> m_States;
        [NonSerialized] List<Queued> m_Queue = new List<Queued>();

        public AnimationClip clip { get { return m_Animation; } set { m_Animation = value; } }

        public AnimationState this[string name] { get { return Find(name); } }

        public bool isPlaying { get { return States.Any(s => s.m_Enabled); } }

        public bool IsPlaying(string name)
        {
            AnimationState state = Find(name);
            return state != null && state.m_Enabled;
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState state = Find(name);
            return state == null ? null : state.clip;
        }

        /// <summary>Adds a state of the given name that plays the clip (replacing one of that name).</summary>
        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            States.RemoveAll(s => s.name == newName);
            States.Add(new AnimationState(newName, clip));
        }

        /// <summary>Plays the default clip.</summary>
        public bool Play() { return m_Animation != null && Play(m_Animation.name); }

        /// <summary>Plays the state on from its time: a stopped state was rewound, unless its time was set since.</summary>
        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            AnimationState state = Find(animation);
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState other in States)
                if (other != state && (mode == PlayMode.StopAll || other.layer == state.layer)) StopState(other);
            state.m_Enabled = true;
            state.weight = 1f;
            return true;
        }

        /// <summary>No blending here: the state plays at once and the others stop.</summary>
        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
        {
            Play(animation, mode);
        }

        /// <summary>The state plays with the target weight at once; the others play on.</summary>
        public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
        {
            AnimationState state = Find(animation);
            if (state == null) return;
            if (!state.m_Enabled)
            {
                state.m_Enabled = true;
                state.m_Time = 0f;
            }
            state.weight = targetWeight;
        }

        /// <summary>Plays the state once the others have stopped.</summary>
        public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
        {
            AnimationState state = Find(animation);
            if (state == null) return null;
            m_Queue.Add(new Queued { Name = animation, Mode = mode });
            return state;
        }

        /// <summary>No blending here: as PlayQueued.</summary>
        public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
        {
            return PlayQueued(animation, queue, mode);
        }

        /// <summary>Stops every state (rewinding it) and drops the queue.</summary>
        public void Stop()
        {
            foreach (AnimationState state in States) StopState(state);
            m_Queue.Clear();
        }

        public void Rewind()
        {
            foreach (AnimationState state in States) state.m_Time = 0f;
        }

        public IEnumerator GetEnumerator() { return States.ToList().GetEnumerator(); }

        static void StopState(AnimationState state)
        {
            state.m_Enabled = false;
            state.m_Time = 0f;
        }

        List<AnimationState> States
        {
            get
            {
                if (m_States != null) return m_States;
                m_States = new List<AnimationState>();
                IEnumerable<AnimationClip> clips = m_Animations.Concat(new[] { m_Animation });
                foreach (AnimationClip c in clips)
                    if (c != null && !m_States.Any(s => s.name == c.name)) m_States.Add(new AnimationState(c.name, c));
                return m_States;
            }
        }

        AnimationState Find(string name) { return States.FirstOrDefault(s => s.name == name); }

        WrapMode EffectiveWrapMode(AnimationState state)
        {
            if (state.wrapMode != WrapMode.Default) return state.wrapMode;
            if (state.clip != null && state.clip.wrapMode != WrapMode.Default) return state.clip.wrapMode;
            return m_WrapMode;
        }

        /// <summary>The events of the state's clip between the two times (each loop of a looping clip).</summary>
        void SendEvents(AnimationState state, float from, float to, bool loops)
        {
            if (state.clip == null || to <= from) return;
            float length = state.length;
            foreach (AnimationEvent e in state.clip.Events)
            {
                if (loops && length > 0f)
                {
                    for (float t = e.time + length * Mathf.Floor(from / length); t <= to; t += length)
                        if (t > from || (t == 0f && from == 0f)) Messages.SendAnimationEvent(gameObject, e);
                }
                else if (e.time > from && e.time <= to || (e.time == 0f && from == 0f))
                    Messages.SendAnimationEvent(gameObject, e);
            }
        }

        void OnEnable()
        {
            if (m_PlayAutomatically && m_Animation != null) Play();
        }

        void Update()
        {
            float delta = Time.deltaTime;
            foreach (AnimationState state in States.ToArray())
            {
                if (!state.m_Enabled) continue;
                float from = state.m_Time;
                state.m_Time += delta * state.speed;
                WrapMode mode = EffectiveWrapMode(state);
                SendEvents(state, from, state.m_Time, mode == WrapMode.Loop);
                bool stopsAtEnd = mode == WrapMode.Default || mode == WrapMode.Once;
                if (stopsAtEnd && state.length > 0f && (state.m_Time >= state.length || state.m_Time < 0f)) StopState(state);
            }
            while (m_Queue.Count > 0 && !isPlaying)
            {
                Queued next = m_Queue[0];
                m_Queue.RemoveAt(0);
                Play(next.Name, next.Mode);
            }
        }
    }
}
