// Stand-in for UnityEngine.Debug (Unity engine): logs to the console (errors and warnings to stderr). Also holds LogType and ILogger.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>
        /// Fixed at true in this stub; Unity gives false in player builds that are not development
        /// builds.
        /// </summary>
        public static bool isDebugBuild => true;
        public static bool developerConsoleVisible { get; set; }
        public static ILogger unityLogger { get; } = new Logger();
        public static event Action<string, string, LogType> LogMessage;

        static string Ctx(Object context) => context is null ? "" : " (" + (context ? context.name : "null") + ")";
        static void Write(LogType type, object message, Object context)
        {
            if (!unityLogger.IsLogTypeAllowed(type)) return;
            var text = (message == null ? "Null" : message.ToString()) + Ctx(context);
            LogMessage?.Invoke(text, type == LogType.Exception ? text : "", type);
            Application.RaiseLog(text, "", type);
            if (type == LogType.Log) Console.WriteLine(text);
            else Console.Error.WriteLine((type == LogType.Warning ? "Warning: " : type == LogType.Log ? "" : "Error: ") + text);
        }

        public static void Log(object message) => Write(LogType.Log, message, null);
        public static void Log(object message, Object context) => Write(LogType.Log, message, context);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args), null);
        public static void LogFormat(Object context, string format, params object[] args) => Write(LogType.Log, string.Format(format, args), context);
        public static void LogWarning(object message) => Write(LogType.Warning, message, null);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message, context);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args), null);
        public static void LogWarningFormat(Object context, string format, params object[] args) => Write(LogType.Warning, string.Format(format, args), context);
        public static void LogError(object message) => Write(LogType.Error, message, null);
        public static void LogError(object message, Object context) => Write(LogType.Error, message, context);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args), null);
        public static void LogErrorFormat(Object context, string format, params object[] args) => Write(LogType.Error, string.Format(format, args), context);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception, null);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception, context);
        public static void LogAssertion(object message) => Write(LogType.Assert, message, null);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message, null); }
        public static void Assert(bool condition, object message, Object context) { if (!condition) Write(LogType.Assert, message, context); }
        public static void Assert(bool condition, Object context) { if (!condition) Write(LogType.Assert, "Assertion failed", context); }
        public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) Write(LogType.Assert, string.Format(format, args), null); }
        /// <summary>
        /// DrawLine and DrawRay draw nothing here, whereas Unity draws the line in the editor's
        /// Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }
        /// <summary>
        /// Does nothing here; in the Unity Editor it pauses play mode.
        /// </summary>
        public static void Break() { }
        /// <summary>
        /// Does nothing here; Unity clears the errors shown in a development build's console.
        /// </summary>
        public static void ClearDeveloperConsole() { }

        sealed class Logger : ILogger
        {
            public bool logEnabled { get; set; } = true;
            public LogType filterLogType { get; set; } = LogType.Exception;
            public void Log(LogType logType, object message) { if (logEnabled) Write(logType, message, null); }
            public void Log(LogType logType, object message, Object context) { if (logEnabled) Write(logType, message, context); }
            public void Log(object message) => Log(LogType.Log, message);
            public void LogWarning(string tag, object message) => Log(LogType.Warning, tag + ": " + message);
            public void LogError(string tag, object message) => Log(LogType.Error, tag + ": " + message);
            public void LogException(Exception exception) => Log(LogType.Exception, exception);
            public void LogFormat(LogType logType, string format, params object[] args) => Log(logType, string.Format(format, args));
            public bool IsLogTypeAllowed(LogType logType) => logEnabled && (logType == LogType.Exception || filterLogType == LogType.Exception || logType <= filterLogType);
        }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        void Log(LogType logType, object message);
        void Log(LogType logType, object message, Object context);
        void Log(object message);
        void LogWarning(string tag, object message);
        void LogError(string tag, object message);
        void LogException(Exception exception);
        void LogFormat(LogType logType, string format, params object[] args);
        bool IsLogTypeAllowed(LogType logType);
    }
}
