namespace TalviNex.Cheat
{
    /// <summary>
    /// Whether the developer cheats (debug overlays, console commands) answer. Off unless turned
    /// on.
    /// </summary>
    public static class CheatController
    {
        public static bool Enable { get; set; }
    }
}
