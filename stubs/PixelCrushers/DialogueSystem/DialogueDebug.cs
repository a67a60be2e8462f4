// Stand-in for PixelCrushers.DialogueSystem.DialogueDebug (Dialogue System): the Dialogue System's log level.
namespace PixelCrushers.DialogueSystem
{
    public static class DialogueDebug
    {
        public enum DebugLevel { None, Error, Warning, Info }

        public static DebugLevel level = DebugLevel.Warning;
        public static bool logInfo => level >= DebugLevel.Info;
        public static bool logWarnings => level >= DebugLevel.Warning;
    }
}
