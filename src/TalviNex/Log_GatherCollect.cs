
/*
 * Record of gathering from a target: the target's ID, name and rarity, the location, and the item
 * ID and count obtained; timestamp and game time pass to the base constructor.
 */
namespace TalviNex
{
    public class Log_GatherCollect : InGameLogSchema
    {
        public string TargetID = string.Empty;
        public string TargetName = string.Empty;
        public string Location = string.Empty;
        public string ItemID = string.Empty;
        public int ItemCount = 0;
        public string TargetRarity = string.Empty;

        /// <summary>
        /// Five of the six data parameters are strings, so positional mix-ups among them still
        /// compile.
        /// </summary>
        public Log_GatherCollect(
            string targetID,
            string targetName,
            string location,
            string itemID,
            int itemCount,
            string targetRarity,
            string? timestamp = null,
            string? gameTime = null) : base(
                timestamp,
                gameTime)
        {
            TargetID = targetID;
            TargetName = targetName;
            Location = location;
            ItemID = itemID;
            ItemCount = itemCount;
            TargetRarity = targetRarity;
        }
    }
}
