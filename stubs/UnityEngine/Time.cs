// Stand-in for the Unity engine's Time: a simulated clock that the Engine loop advances by a fixed
// step of 0.02 s per frame (scaled by timeScale), however fast the machine runs the frames.
namespace UnityEngine
{
    public static class Time
    {
        const float Step = 0.02f;
        static float s_time, s_unscaledTime, s_deltaTime = Step;
        static int s_frameCount;
        static float s_timeScale = 1f;

        public static float time { get { return s_time; } }
        public static float unscaledTime { get { return s_unscaledTime; } }
        public static float deltaTime { get { return s_deltaTime; } }
        public static float unscaledDeltaTime { get { return Step; } }
        public static float realtimeSinceStartup { get { return s_unscaledTime; } }
        public static float fixedDeltaTime { get { return Step * s_timeScale; } }
        public static int frameCount { get { return s_frameCount; } }
        public static float timeScale { get { return s_timeScale; } set { s_timeScale = value < 0f ? 0f : value; } }

        internal static void Reset() { s_time = s_unscaledTime = 0f; s_deltaTime = Step; s_frameCount = 0; s_timeScale = 1f; }
        internal static void BeginFrame()
        {
            s_frameCount++;
            s_deltaTime = Step * s_timeScale;
            s_time += s_deltaTime;
            s_unscaledTime += Step;
        }
    }
}
