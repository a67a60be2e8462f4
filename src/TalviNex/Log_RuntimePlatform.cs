/*
 * Global log holding a platform string, timestamped now unless a time is given.
 */
namespace TalviNex
{
    public class Log_RuntimePlatform : GlobalLogSchema
    {
        public string Platform;

        public Log_RuntimePlatform(string platform, string timeStamp = null) : base(timeStamp)
        {
            Platform = platform;
        }
    }
}
