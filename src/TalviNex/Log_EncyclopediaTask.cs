
/*
 * Record of an encyclopedia task result: category, target and task IDs, a numeric score and a rank
 * string, with timestamp and game time forwarded to the base.
 */
namespace TalviNex
{
    public class Log_EncyclopediaTask : InGameLogSchema
    {
        public string Category = string.Empty;
        public string TargetID = string.Empty;
        public string TaskID = string.Empty;
        public int Score = 0;
        public string Rank = string.Empty;
        /// <summary>
        /// targetID comes before taskID and both are strings, so positional arguments must keep
        /// that order.
        /// </summary>
        public Log_EncyclopediaTask(
            string category,
            string targetID,
            string taskID,
            int score,
            string rank,
            string? timestamp = null,
            string? gameTime = null) : base(
                timestamp,
                gameTime)
        {
            Category = category;
            TaskID = taskID;
            TargetID = targetID;
            Score = score;
            Rank = rank;
        }
    }
}
