// Stand-in for UnityEngine.Time (Unity engine): clock advanced by PlayerLoopRunner a fixed step each frame.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static double timeAsDouble => time;
        public static double unscaledTimeAsDouble => unscaledTime;
        public static float timeSinceLevelLoad => time - levelLoadTime;
        internal static float levelLoadTime;
        public static float fixedTime { get; internal set; }
        public static float fixedUnscaledTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        /// <summary>
        /// Returns deltaTime unchanged in this stub, unlike Unity, which averages it over recent
        /// frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        public static bool inFixedTimeStep { get; internal set; }
        public static float captureDeltaTime { get; set; }
        public static int captureFramerate { get; set; }
        /// <summary>
        /// Follows the simulated unscaled clock in this stub, unlike Unity, whose real clock also
        /// advances within a frame.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static double realtimeSinceStartupAsDouble => unscaledTime;

        internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = fixedTime = fixedUnscaledTime = levelLoadTime = 0; frameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f; }
    }
}
