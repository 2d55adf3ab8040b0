// Engine stand-in: UnityEngine.Time. Game time moves one frame's duration a frame, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        static float s_Time, s_DeltaTime, s_UnscaledDeltaTime, s_FixedTime, s_Realtime;
        static bool s_InFixedStep;
        static float s_TimeScale = 1f;

        public static float time { get { return s_InFixedStep ? s_FixedTime : s_Time; } }
        public static float deltaTime { get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        public static float fixedTime { get { return s_FixedTime; } }
        static float s_FixedDeltaTime = 0.02f;
        /// <summary>As in the engine, never below 0.0001, so a physics step always moves time on.</summary>
        public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = Mathf.Max(value, 0.0001f); } }
        /// <summary>
        /// Advances only in BeginFrame, by the frame's duration, so it holds still within a frame,
        /// unlike Unity's, which reads the real clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return s_Realtime; } }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void BeginFrame(float duration)
        {
            frameCount++;
            s_UnscaledDeltaTime = duration;
            s_Realtime += duration;
            s_DeltaTime = Mathf.Min(duration, maximumDeltaTime) * s_TimeScale;
            s_Time += s_DeltaTime;
        }

        internal static void BeginFixedStep()
        {
            s_FixedTime += fixedDeltaTime;
            s_InFixedStep = true;
        }

        internal static void EndFixedStep() { s_InFixedStep = false; }

        internal static void Reset()
        {
            s_Time = s_DeltaTime = s_UnscaledDeltaTime = s_FixedTime = s_Realtime = 0f;
            s_InFixedStep = false;
            s_TimeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
