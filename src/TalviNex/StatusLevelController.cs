using PixelCrushers.DialogueSystem;

namespace TalviNex
{
    /// <summary>
    /// The levels of the player's status upgrades (e.g. "Fatigue"), kept as dialogue Lua variables
    /// "StatusLevel_{name}" so they are saved with the game and readable from dialogue conditions.
    /// </summary>
    public static class StatusLevelController
    {
        private const string VARIABLE_PREFIX = "StatusLevel_";

        public static int GetStatusLevel(string statusName) => DialogueLua.GetVariable(VARIABLE_PREFIX + statusName).AsInt;

        public static void IncreaseStatusLevel(string statusName, int amount)
        {
            DialogueLua.SetVariable(VARIABLE_PREFIX + statusName, GetStatusLevel(statusName) + amount);
        }
    }
}
