
/*
 * Record carrying one fatigue value as a float, with the optional timestamp and game time
 * forwarded to the base.
 */
namespace TalviNex
{
    public class Log_Fatigue : InGameLogSchema
    {
        public float FatigueValue = 0;
        public Log_Fatigue(
            float fatigueValue,
            string? timestamp = null,
            string? gameTime = null) : base(
                timestamp,
                gameTime)
        {
            FatigueValue = fatigueValue;
        }
    }
}
