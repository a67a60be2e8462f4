
/*
 * Record of a broomstick action: the broomstick ID, the action string and the durability as a
 * float, with timestamp and game time forwarded to the base constructor.
 */
namespace TalviNex
{
    public class Log_UseBroomstick : InGameLogSchema
    {
        public string BroomstickID = string.Empty;
        public string Action = string.Empty;
        public float Durability = 0;
        public Log_UseBroomstick(
            string broomstickID,
            string action,
            float durability,
            string? timestamp = null,
            string? gameTime = null) : base(
                timestamp,
                gameTime)
        {
            BroomstickID = broomstickID;
            Action = action;
            Durability = durability;
        }
    }
}
