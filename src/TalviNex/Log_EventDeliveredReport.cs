/*
 * Global log counting chunks, events sent and events delivered under one report key.
 */
namespace TalviNex
{
    public class Log_EventDeliveredReport : GlobalLogSchema
    {
        public int ChunkCount;
        public int SentEventCount;
        public int DeliveredEventCount;
        /// <summary>
        /// The empty default is replaced by whatever the constructor receives, null included.
        /// </summary>
        public string ReportKey = string.Empty;

        public Log_EventDeliveredReport(int chunkCount, int sentEventCount, int deliveredEventCount, string reportKey, string timestamp = null) : base(timestamp)
        {
            ChunkCount = chunkCount;
            SentEventCount = sentEventCount;
            DeliveredEventCount = deliveredEventCount;
            ReportKey = reportKey;
        }
    }
}
