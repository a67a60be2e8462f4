
/*
 * Record of a sleep with a type string and the minutes slept; the timestamp parameter is named
 * timeStamp, which affects calls that use named arguments.
 */
namespace TalviNex
{
    public class Log_Sleep : InGameLogSchema
    {
        public string Type = string.Empty;
        public int SleepMinute = 0;
        public Log_Sleep(
            string type,
            int sleepMinute,
            string? timeStamp = null,
            string? gameTime = null) : base(
                timeStamp,
                gameTime)
        {
            Type = type;
            SleepMinute = sleepMinute;
        }
    }
}
