
/*
 * Record of passing through a gate: the gate ID and the previous and next level names, with
 * timestamp and game time forwarded to the base constructor.
 */
namespace TalviNex
{
    public class Log_UseGate : InGameLogSchema
    {
        public string GateID = string.Empty;
        public string PreviousLevel = string.Empty;
        public string NextLevel = string.Empty;
        public Log_UseGate(
            string gateID,
            string previousLevel,
            string nextLevel,
            string? timestamp = null,
            string? gameTime = null) : base(
                timestamp,
                gameTime)
        {
            GateID = gateID;
            PreviousLevel = previousLevel;
            NextLevel = nextLevel;
        }
    }
}
