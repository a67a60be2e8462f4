
/*
 * Record of an item transaction: a type string, the total price with its currency, and the item
 * ID, category and count; timestamp and game time go to the base.
 */
namespace TalviNex
{
    public class Log_ItemTransaction : InGameLogSchema
    {
        public string Type = string.Empty;
        public int TotalPrice = 0;
        public string ItemID = string.Empty;
        public string ItemCategory = string.Empty;
        public int ItemCount = 0;
        public string Currency = string.Empty;
        /// <summary>
        /// totalPrice and itemCount are stored separately, and no per-item price is computed here.
        /// </summary>
        public Log_ItemTransaction(
            string type,
            int totalPrice,
            string itemID,
            string itemCategory,
            int itemCount,
            string currency,
            string? timestamp = null,
            string? gameTime = null) : base(
                timestamp,
                gameTime)
        {
            Type = type;
            TotalPrice = totalPrice;
            ItemID = itemID;
            ItemCategory = itemCategory;
            ItemCount = itemCount;
            Currency = currency;
        }
    }
}
