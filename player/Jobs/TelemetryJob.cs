// Telemetry. Buffered JSON log lines go out through the PlayFab stand-in as custom events, chunked, each
// named after its schema, followed by a delivery report counting the chunks and the events sent and accepted.
using System.IO;
using System.Linq;
using System.Threading;
using PlayFab;
using UnityEngine;

namespace TalviNex.Player
{
    public static class TelemetryJob
    {
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Boot.Start(null, null);
            PlayFabEventsAPI.Written.Clear();
            PlayFabTelemetrySender.Initialize();
            PlayFabTelemetrySender.ReportKey = "session-1";
            foreach (var (schema, value) in new[] { ("Sleep", 1), ("Brew", 2), ("Sleep", 3) })
                PlayFabTelemetrySender.AddEvent($"{{\"SchemaName\":\"{schema}\",\"Value\":{value}}}");
            var sent = PlayFabTelemetrySender.SendAsync(CancellationToken.None);
            PlayerLoopRunner.RunUntil(() => sent.IsCompleted, 600);
            output.WriteLine($"sent: {sent.Result}; events {string.Join(", ", PlayFabEventsAPI.Written.Select(e => $"{e.EventNamespace}.{e.Name}"))}");
            output.WriteLine($"report: {PlayFabEventsAPI.Written.Last().PayloadJSON}");
            var empty = PlayFabTelemetrySender.SendAsync(CancellationToken.None);
            PlayerLoopRunner.RunUntil(() => empty.IsCompleted, 600);
            output.WriteLine($"nothing buffered: sent {empty.Result}, events {PlayFabEventsAPI.Written.Count}");
            return 0;
        }
    }
}
