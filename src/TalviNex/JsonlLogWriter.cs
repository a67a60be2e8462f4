using Newtonsoft.Json;

namespace TalviNex
{
    /// <summary>
    /// Writes a log as one line of JSON (the JSON Lines format of the log files).
    /// </summary>
    public static class JsonlLogWriter
    {
        public static string ConvertToJsonLine(object log) => JsonConvert.SerializeObject(log, Formatting.None);
    }
}
