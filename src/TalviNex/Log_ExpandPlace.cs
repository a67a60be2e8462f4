
/*
 * Record of expanding a place, holding the place name and the chosen expansion option as strings,
 * with timestamp and game time forwarded to the base.
 */
namespace TalviNex
{
    public class Log_ExpandPlace : InGameLogSchema
    {
        public string PlaceName = string.Empty;
        public string ExpandOption = string.Empty;
        public Log_ExpandPlace(
            string placeName,
            string expandOption,
            string? timestamp = null,
            string? gameTime = null) : base(
                timestamp,
                gameTime)
        { 
            PlaceName = placeName;
            ExpandOption = expandOption;
        }
    }
}
