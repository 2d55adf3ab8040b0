// Engine stand-in: UnityEngine.ParticleSystem and the legacy ParticleEmitter. A system holds its
// settings, whether it plays and how many particles it has emitted; nothing is simulated or drawn.
// A system that does not loop stops playing once its duration and its particles' lifetime have
// passed, as the engine's does.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Loop = true;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] float m_StartLifetime = 5f;
        [SerializeField] float m_StartSpeed = 5f;
        [SerializeField] float m_StartSize = 1f;
        [SerializeField] float m_StartRotation;
        [SerializeField] Color m_StartColor = Color.white;
        [SerializeField] int m_MaxParticles = 1000;
        [SerializeField] float m_EmissionRate = 10f;
        [SerializeField] bool m_EnableEmission = true;
        bool m_Playing;
        float m_PlayStarted;
        int m_ParticleCount;

        /// <summary>Seconds one cycle of the system lasts.</summary>
        public float duration { get { return m_Duration; } }
        public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
        public float startSpeed { get { return m_StartSpeed; } set { m_StartSpeed = value; } }
        public float startSize { get { return m_StartSize; } set { m_StartSize = value; } }
        /// <summary>Radians.</summary>
        public float startRotation { get { return m_StartRotation; } set { m_StartRotation = value; } }
        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
        public int maxParticles { get { return m_MaxParticles; } set { m_MaxParticles = Mathf.Max(value, 0); } }
        public float emissionRate { get { return m_EmissionRate; } set { m_EmissionRate = value; } }
        public bool enableEmission { get { return m_EnableEmission; } set { m_EnableEmission = value; } }

        public bool isPlaying
        {
            get { return m_Playing && (m_Loop || Time.time - m_PlayStarted < m_Duration + m_StartLifetime); }
        }

        void Awake()
        {
            if (m_PlayOnAwake) Play(false);
        }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (system.isPlaying) continue;
                system.m_Playing = true;
                system.m_PlayStarted = Time.time;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren)) system.m_Playing = false;
        }

        public void Clear(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren)) system.m_ParticleCount = 0;
        }

        public void Emit(int count)
        {
            m_ParticleCount = Mathf.Min(m_ParticleCount + Mathf.Max(count, 0), m_MaxParticles);
        }

        /// <summary>Emits one particle with the given start values.</summary>
        public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color)
        {
            Emit(1);
        }

        ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }

    public sealed class ParticleEmitter : Component
    {
        [SerializeField] bool m_Emit = true;

        /// <summary>Whether the emitter emits new particles.</summary>
        public bool emit { get { return m_Emit; } set { m_Emit = value; } }
    }
}
