
/*
 * Record of a fishing catch: the caught item ID and count, the location, and whether the spot was
 * an attraction spot; timestamp and game time go to the base.
 */
namespace TalviNex
{
    public class Log_Fishing : InGameLogSchema
    {
        public string ItemID = string.Empty;
        public string Location = string.Empty;
        public int ItemCount = 0;
        public bool IsAttractionSpot = false;
        /// <summary>
        /// itemCount comes before location in this parameter list, unlike the field order.
        /// </summary>
        public Log_Fishing(
            string itemID,
            int itemCount,
            string location,
            bool isAttractionSpot,
            string? timestamp = null,
            string? gameTime = null) : base(
                timestamp,
                gameTime)
        {
            ItemID = itemID;
            Location = location;
            ItemCount = itemCount;
            IsAttractionSpot = isAttractionSpot;
        }
    }
}
