
/*
 * Record of reforming a collectible: the target ID, the resulting ID, the chosen option and a
 * single integer cost, with timestamp and game time passed to the base.
 */
namespace TalviNex
{
    public class Log_ReformCollectible : InGameLogSchema
    {
        public string TargetID = string.Empty;
        public string ResultID = string.Empty;
        public string Option = string.Empty;
        /// <summary>
        /// Unlike the item-list costs in other records, this cost is one integer with no item ID.
        /// </summary>
        public int Cost = 0;
        public Log_ReformCollectible(
            string targetID,
            string resultID,
            string option,
            int cost,
            string? timestamp = null,
            string? gameTime = null) : base(
                timestamp,
                gameTime)
        {
            TargetID = targetID;
            ResultID = resultID;
            Option = option;
            Cost = cost;
        }
    }
}
