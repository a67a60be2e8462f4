/*
 * Record of an exchange that gives away a list of items and receives one item ID with a count;
 * DeliveredItem is a plain ID/count pair, and timestamp and game time pass to the base
 * constructor.
 */
using System.Collections.Generic;

namespace TalviNex
{
    public class Log_ExchangeItem : InGameLogSchema
    {
        public List<DeliveredItem> DeliveredItems = new();
        public string ReceivedItemID = string.Empty;
        public int ReceivedItemCount = 0;
        public Log_ExchangeItem(
            List<DeliveredItem> deliveredItems,
            string receivedItemID,
            int receivedItemCount,
            string? timestamp = null,
            string? gameTime = null) : base(
                timestamp,
                gameTime)
        {
            // The given list is kept by reference, not copied.
            DeliveredItems = deliveredItems;
            ReceivedItemID = receivedItemID;
            ReceivedItemCount = receivedItemCount;
        }

        public class DeliveredItem
        {
            public string ItemID = string.Empty;
            public int Count = 0;
            public DeliveredItem(
                string itemID,
                int count)
            {
                ItemID = itemID;
                Count = count;
            }
        }
    }
}
