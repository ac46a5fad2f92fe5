// Stand-in for UnityEngine.Time (Unity engine, not rebuilt): the clock of PlayerLoop's frames, with a
// fixed frame time; scaled values honour timeScale.
namespace UnityEngine
{
    public static class Time
    {
        static bool s_inFixedStep;
        static float s_frameDelta;

        public static int frameCount { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float deltaTime { get { return s_inFixedStep ? fixedDeltaTime : s_frameDelta; } }

        internal static void BeginFrame(float frameTime)
        {
            frameCount++;
            unscaledDeltaTime = frameTime;
            unscaledTime += frameTime;
            s_frameDelta = Mathf.Min(frameTime, maximumDeltaTime) * timeScale;
            time += s_frameDelta;
        }

        internal static void BeginFixedStep() { s_inFixedStep = true; }

        internal static void EndFixedStep() { s_inFixedStep = false; }

        internal static void Reset()
        {
            frameCount = 0;
            time = 0f;
            unscaledTime = 0f;
            unscaledDeltaTime = 0f;
            s_frameDelta = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
