// Stand-in for the engine's Time: advanced by Player in fixed steps of 1/60 s so every run is reproducible.
namespace UnityEngine
{
    public static class Time
    {
        internal const float Step = 1f / 60f;

        // Kept in double so that waits of whole seconds end on the expected frame.
        internal static double timeExact;
        internal static double realtimeExact;
        private static double levelLoadTime;
        internal static bool inFixedStep;

        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : Step; }
        }

        public static float time
        {
            get { return (float)timeExact; }
        }

        public static float timeSinceLevelLoad
        {
            get { return (float)(timeExact - levelLoadTime); }
        }

        public static float fixedDeltaTime
        {
            get { return Step; }
        }

        public static float unscaledTime
        {
            get { return (float)realtimeExact; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)realtimeExact; }
        }

        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            timeExact += 1.0 / 60.0;
            realtimeExact += 1.0 / 60.0;
        }

        internal static void LevelLoaded()
        {
            levelLoadTime = timeExact;
        }

        internal static void Reset()
        {
            frameCount = 0;
            timeExact = 0;
            realtimeExact = 0;
            levelLoadTime = 0;
            inFixedStep = false;
        }
    }
}
