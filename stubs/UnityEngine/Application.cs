// Stand-in for UnityEngine.Application (Unity engine): paths (persistentDataPath from env TALVINEX_DATA or a temp folder), version, platform, Quit.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, PS4 = 25, XboxOne = 27, Switch = 32, GameCoreXboxSeries = 36, GameCoreXboxOne = 37, PS5 = 38 }
    public enum ApplicationInstallMode { Unknown, Store, DeveloperBuild, Adhoc, Enterprise, Editor }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;
        public static event Func<bool> wantsToQuit;
        public static event Action<bool> focusChanged;
        public static event Action unloading;
        public static event Action lowMemory;

        public static bool quitRequested { get; private set; }
        public static int quitExitCode { get; private set; }

        /// <summary>
        /// Unlike Unity, which builds this path per platform from the company and product names,
        /// this stub reads the TALVINEX_DATA environment variable or falls back to a TalviNex
        /// folder under the temp path, and creates the folder on every read.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("TALVINEX_DATA");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "TalviNex");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Data");
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string temporaryCachePath { get { var p = Path.Combine(Path.GetTempPath(), "TalviNexCache"); Directory.CreateDirectory(p); return p; } }
        /// <summary>
        /// Always empty here, while Unity returns the path of the player log file.
        /// </summary>
        public static string consoleLogPath => "";
        // PlayerSettings.bundleVersion is not in the repository: env TALVINEX_VERSION, else the newest save migration's version in the code (_4_29_0_0).
        public static string version { get; set; } = Environment.GetEnvironmentVariable("TALVINEX_VERSION") is { Length: > 0 } v ? v : "4.29.0.0";
        public static string unityVersion => "2022.3.0f1";
        public static string productName { get; set; } = "TalviNex";
        public static string companyName { get; set; } = "";
        public static string identifier { get; set; } = "";
        public static string buildGUID => "";
        public static string absoluteURL => "";
        /// <summary>
        /// isPlaying, isEditor and isBatchMode are fixed values here rather than reflecting how the
        /// process was started.
        /// </summary>
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isBatchMode => true;
        public static bool isFocused => true;
        public static bool isMobilePlatform => false;
        public static bool isConsolePlatform => false;
        public static bool genuine => true;
        public static bool genuineCheckAvailable => false;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>
        /// Always NotReachable in this stub, whatever the real network state.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.NotReachable;
        public static ApplicationInstallMode installMode => ApplicationInstallMode.Unknown;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; } = true;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

        public static void Quit() => Quit(0);
        /// <summary>
        /// Unlike Unity, this never ends the process: it records quitRequested and the exit code,
        /// sends OnApplicationQuit and raises quitting, and returns early if any wantsToQuit
        /// handler returns false or a quit was already recorded.
        /// </summary>
        public static void Quit(int exitCode)
        {
            if (wantsToQuit != null) foreach (Func<bool> f in wantsToQuit.GetInvocationList()) if (!f()) return;
            if (quitRequested) return;
            quitRequested = true; quitExitCode = exitCode;
            foreach (var mb in PlayerLoopRunner.s_Behaviours.ToArray()) if (!mb.m_Destroyed) Lifecycle.Call(mb, "OnApplicationQuit");
            quitting?.Invoke();
        }
        internal static void ResetQuit() { quitRequested = false; quitExitCode = 0; }
        /// <summary>
        /// Only logs the URL; Unity would open it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        public static bool CanStreamedLevelBeLoaded(string levelName) => true;
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }
        internal static void RaiseFocus(bool focus) => focusChanged?.Invoke(focus);
    }
}
