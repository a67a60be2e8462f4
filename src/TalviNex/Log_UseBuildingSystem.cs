
/*
 * Record of building-system use with three time values kept as plain strings; nothing here parses
 * them or checks that the exit comes after the entry, and timestamp and game time go to the base.
 */
namespace TalviNex
{
    public class Log_UseBuildingSystem : InGameLogSchema
    {
        public string UsedTime = string.Empty;
        public string EnteredTime = string.Empty;
        public string ExitedTime = string.Empty;
        public Log_UseBuildingSystem(
            string usedTime,
            string enteredTime,
            string exitedTime,
            string? timestamp = null,
            string? gameTime = null) : base(
                timestamp,
                gameTime)
        {
            UsedTime = usedTime;
            EnteredTime = enteredTime;
            ExitedTime = exitedTime;
        }
    }
}
