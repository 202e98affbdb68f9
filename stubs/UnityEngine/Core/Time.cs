// Stand-in for Unity's Time, advanced by Host.Frame (the engine is not available here).
namespace UnityEngine
{
    /// <summary>
    /// BeginFrame advances the clock by dt; BeginFixedStep takes one fixed step per call until
    /// fixed time catches up.
    /// </summary>
    public static class Time
    {
        private static double frameTime;
        private static double fixedStepTime;
        private static double unscaled;
        private static float frameDelta;
        private static bool inFixedStep;

        public static float fixedDeltaTime = 0.02f;

        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : frameDelta; }
        }

        public static float time
        {
            get { return (float)(inFixedStep ? fixedStepTime : frameTime); }
        }

        public static float fixedTime
        {
            get { return (float)fixedStepTime; }
        }

        /// <summary>
        /// Sums frame dt instead of reading a real clock, unlike Unity.
        /// </summary>
        public static float realtimeSinceStartup
        {
            get { return (float)unscaled; }
        }

        public static int frameCount { get; private set; }

        internal static void BeginFrame(float dt)
        {
            unscaled += dt;
            frameDelta = dt;
            frameTime += frameDelta;
            frameCount++;
        }

        internal static bool BeginFixedStep()
        {
            if (frameTime - fixedStepTime < fixedDeltaTime)
            {
                return false;
            }
            fixedStepTime += fixedDeltaTime;
            inFixedStep = true;
            return true;
        }

        internal static void EndFixedStep()
        {
            inFixedStep = false;
        }

        internal static void Clear()
        {
            frameTime = fixedStepTime = unscaled = 0;
            frameDelta = 0f;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
        }
    }
}
