/*
 * Global log holding one input type string, timestamped now unless a time is given.
 */
namespace TalviNex
{
    public class Log_InputType : GlobalLogSchema
    {
        public string InputType = string.Empty;

        public Log_InputType(string inputType, string timeStamp = null) : base(timeStamp)
        {
            InputType = inputType;
        }
    }
}
