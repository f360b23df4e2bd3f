// Stand-in for UnityEngine.Time: deterministic time that the engine loop advances by a fixed step each frame.
namespace UnityEngine
{
    public static class Time
    {
        private static float frameDelta;
        private static bool inFixedStep;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float fixedTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;

        internal static void BeginFrame()
        {
            frameCount++;
            // Every frame advances by the engine loop's fixed FrameStep, not by the real elapsed
            // time that Unity measures.
            unscaledDeltaTime = EngineLoop.FrameStep;
            unscaledTime += unscaledDeltaTime;
            frameDelta = Mathf.Min(unscaledDeltaTime, maximumDeltaTime) * timeScale;
            time += frameDelta;
        }

        internal static void BeginFixedStep()
        {
            fixedTime += fixedDeltaTime;
            inFixedStep = true;
        }

        internal static void EndFixedStep() => inFixedStep = false;

        internal static void Reset()
        {
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            maximumDeltaTime = 1f / 3f;
            time = unscaledTime = fixedTime = unscaledDeltaTime = frameDelta = 0f;
            frameCount = 0;
            inFixedStep = false;
        }
    }
}
