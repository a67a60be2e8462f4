
/*
 * Record of a quest event holding three strings (the status, quest ID and quest type), with
 * timestamp and game time forwarded to the InGameLogSchema base.
 */
namespace TalviNex
{
    public class Log_Quest : InGameLogSchema
    {
        public string Status = string.Empty;
        public string QuestID = string.Empty;
        public string QuestType = string.Empty;

        public Log_Quest(
            string status,
            string questID,
            string questType,
            string? timestamp = null,
            string? gameTime = null) : base(
                timestamp,
                gameTime)
        {
            Status = status;
            QuestID = questID;
            QuestType = questType;
        }
    }
}
