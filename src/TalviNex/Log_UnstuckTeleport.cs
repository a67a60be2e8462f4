
/*
 * Record of a teleport with a location name and a LogSchema.Vector3 coordinate, with timestamp and
 * game time forwarded to the base.
 */
namespace TalviNex
{
    public class Log_UnstuckTeleport : InGameLogSchema
    {
        public string Location = string.Empty;
        public LogSchema.Vector3 Coordinate;
        public Log_UnstuckTeleport(
            string location,
            LogSchema.Vector3 coordinate,
            string? timestamp = null,
            string? gameTime = null) : base(
                timestamp,
                gameTime)
        {
            Location = location;
            Coordinate = coordinate;
        }
    }
}
