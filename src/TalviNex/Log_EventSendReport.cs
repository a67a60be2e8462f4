/*
 * Global log describing one outbox by name, log count and size in bytes, tagged with a report key.
 */
namespace TalviNex
{
    public class Log_EventSendReport : GlobalLogSchema
    {
        public int OutboxLogCount;
        /// <summary>
        /// Kept as a long, so sizes beyond the int range fit.
        /// </summary>
        public long OutboxLogBytes;
        public string OutboxName = string.Empty;
        public string ReportKey = string.Empty;

        public Log_EventSendReport(string outboxName, int outboxLogCount, long outboxLogBytes, string reportKey, string timestamp = null) : base(timestamp)
        {
            OutboxName = outboxName;
            OutboxLogCount = outboxLogCount;
            OutboxLogBytes = outboxLogBytes;
            ReportKey = reportKey;
        }
    }
}
