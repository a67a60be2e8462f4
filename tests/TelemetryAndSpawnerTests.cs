/*
 * Runs the telemetry and respawn jobs through Jobs.Run with no input and checks the lines each one
 * prints. The shared helper fails the test unless the job returns 0, then hands back everything
 * the job wrote.
 */
using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class TelemetryAndSpawnerTests
    {
        static string Run(string job, params string[] args)
        {
            // Output is gathered in memory so each test can match substrings or regular
            // expressions against the whole report.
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

        [Fact]
        public void ASpawnerFillsFreeSpotsUpToItsSlotsAndRespawnsOnlyAfterTheCooldown()
        {
            var text = Run("respawn");
            // Spot numbers are matched as any digit because the test does not fix which free spots
            // get filled; it checks only how many spawn and how many tries find nothing to spawn.
            Assert.Matches("three tries, two slots: spawned spot \\d, spot \\d; nothing to spawn 1\n", text);
            Assert.Matches("one vanished, tried at once: spawned spot \\d; nothing to spawn 2\n", text);
            Assert.Matches("tried 1 h 30 later: spawned spot \\d, spot \\d; nothing to spawn 2\n", text);
        }
    }
}
