/*
 * Record of crafting one collectible: the item's ID, theme and category, and the list of
 * ingredient costs, with timestamp and game time passed through to the InGameLogSchema base
 * constructor.
 */
using System.Collections.Generic;

namespace TalviNex
{
    public class Log_CraftCollectible : InGameLogSchema
    {
        public string ItemID = string.Empty;
        public string ItemTheme = string.Empty;
        public string ItemCategory = string.Empty;
        public List<Cost> Costs = new();
        public Log_CraftCollectible(
            string itemID,
            string itemTheme,
            string itemCategory,
            List<Cost> costs,
            string? timestamp = null,
            string? gameTime = null) : base(
                timestamp,
                gameTime)
        {
            ItemID = itemID;
            ItemTheme = itemTheme;
            ItemCategory = itemCategory;
            // The caller's list reference is stored, so a null argument leaves Costs null instead
            // of the empty default list.
            Costs = costs;
        }

        public class Cost
        {
            public string ItemID = string.Empty;
            public int ItemCount = 0;
            public Cost(
                string itemId,
                int itemCount)
            {
                ItemID = itemId;
                ItemCount = itemCount;
            }
        }
    }
}
