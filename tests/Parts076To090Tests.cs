using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class Parts076To090Tests
    {
        static string Run(string job, params string[] args)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, args, new StringReader(""), output));
            return output.ToString();
        }

        [Fact]
        public void TelemetrySendsTheBufferedLinesAsSchemaNamedEventsThenADeliveryReport()
        {
            var text = Run("telemetry");
            Assert.Contains("sent: True; events custom.Sleep, custom.Brew, custom.Sleep, custom.EventDeliveredReport\n", text);
            Assert.Contains("\"ChunkCount\": 1,\n  \"SentEventCount\": 3,\n  \"DeliveredEventCount\": 3,\n  \"ReportKey\": \"session-1\"", text);
            Assert.Contains("nothing buffered: sent False, events 4\n", text);
        }
    }
}
