// Stand-in for the Unity engine: Time, advanced by the host's frame loop (simulated, not wall-clock).
namespace UnityEngine
{
    public static class Time
    {
        static float frameDelta;
        internal static float fixedAccumulator;
        internal static bool inFixedStep;

        public static float time { get; private set; }
        /// <summary>Scaled frame time; inside FixedUpdate it answers fixedDeltaTime, as in Unity.</summary>
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float unscaledDeltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            frameDelta = dt * timeScale;
            time += frameDelta;
        }

        internal static void Reset()
        {
            time = unscaledTime = unscaledDeltaTime = frameDelta = fixedAccumulator = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            inFixedStep = false;
        }
    }
}
