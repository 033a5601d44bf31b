// Stand-in for the engine's Time (no engine is served here): frame and fixed-step clocks advanced
// by Engine.Step; a time scale of 0 stops scaled time and with it the fixed steps.
namespace UnityEngine
{
    public static class Time
    {
        private static double frameTime, fixedClock, unscaledClock;
        private static float frameDelta, unscaledDelta;
        private static bool inFixedStep;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float maximumDeltaTime = 0.3333333f;

        public static int frameCount { get; private set; }

        public static float time => inFixedStep ? (float)fixedClock : (float)frameTime;

        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;

        public static float unscaledDeltaTime => unscaledDelta;

        /// <summary>
        /// The sum of the deltas passed to BeginFrame, so it stays fixed within a frame; Unity's
        /// reads the real clock and moves on during a frame.
        /// </summary>
        public static float realtimeSinceStartup => (float)unscaledClock;

        internal static void BeginFrame(float delta)
        {
            frameCount++;
            unscaledDelta = delta;
            unscaledClock += delta;
            frameDelta = Mathf.Min(delta, maximumDeltaTime) * timeScale;
            frameTime += frameDelta;
        }

        internal static bool BeginFixedStep()
        {
            if (fixedClock + fixedDeltaTime > frameTime + 1e-6)
            {
                return false;
            }
            fixedClock += fixedDeltaTime;
            inFixedStep = true;
            return true;
        }

        internal static void EndFixedSteps() => inFixedStep = false;

        internal static void Reset()
        {
            frameTime = fixedClock = unscaledClock = 0;
            frameDelta = unscaledDelta = 0f;
            frameCount = 0;
            inFixedStep = false;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
