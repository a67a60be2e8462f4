
/*
 * Record of a friendship change: target ID and type, the action, the points gained and the total
 * points, with timestamp and game time forwarded to the InGameLogSchema base.
 */
namespace TalviNex
{
    public class Log_Friendship : InGameLogSchema
    {
        public string TargetID = string.Empty;
        public string TargetType = string.Empty;
        public string Action = string.Empty;
        public int GainPoint = 0;
        public int TotalPoint = 0;
        public Log_Friendship(
            string targetID,
            string targetType,
            string action,
            int gainPoint,
            int totalPoint,
            string? timestamp = null,
            string? gameTime = null) : base(
                timestamp,
                gameTime)
        {
            TargetID = targetID;
            TargetType = targetType;
            Action = action;
            // gainPoint and totalPoint are independent arguments; nothing here derives one from
            // the other.
            GainPoint = gainPoint;
            TotalPoint = totalPoint;
        }
    }
}
