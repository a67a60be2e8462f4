
/*
 * Record of using an item, holding its ID and category as strings, with the optional timestamp and
 * game time passed to the base.
 */
namespace TalviNex
{
    public class Log_UseItem : InGameLogSchema
    {
        public string ItemID = string.Empty;
        public string ItemCategory = string.Empty;
        public Log_UseItem(
            string itemID,
            string itemCategory,
            string? timestamp = null,
            string? gameTime = null) : base(
                timestamp,
                gameTime)
        {
            ItemID = itemID;
            ItemCategory = itemCategory;
        }
    }
}
