
/*
 * Flat record of one ingredient craft: the tool used, the produced item with its category and
 * count, and a single consumed item with its count; timestamp and game time go to the
 * InGameLogSchema base.
 */
namespace TalviNex
{
    public class Log_CraftIngredient : InGameLogSchema
    {
        public string ToolID = string.Empty;
        public string ItemID = string.Empty;
        public string ItemCategory = string.Empty;
        public int ItemCount = 0;
        public string CostID = string.Empty;
        public int CostCount = 0;
        /// <summary>
        /// The two item IDs are both strings, so swapping itemID and costID at a call site still
        /// compiles.
        /// </summary>
        public Log_CraftIngredient(
            string toolID,
            string itemID,
            string itemCategory,
            int itemCount,
            string costID,
            int costCount,
            string? timestamp = null,
            string? gameTime = null) : base(
                timestamp,
                gameTime)
        {
            ToolID = toolID;
            ItemID = itemID;
            ItemCategory = itemCategory;
            ItemCount = itemCount;
            CostID = costID;
            CostCount = costCount;
        }
    }
}
