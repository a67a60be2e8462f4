using UnityEngine;

namespace TalviNex.GDK
{
    /// <summary>
    /// Starts the platform runtime before the first scene. Without a console runtime to bring up
    /// (every platform this build runs on), it is ready as soon as it has run.
    /// </summary>
    public static class XRuntimeInitializer
    {
        public static bool IsInitialized { get; private set; }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void Initialize()
        {
            IsInitialized = true;
        }
    }
}
