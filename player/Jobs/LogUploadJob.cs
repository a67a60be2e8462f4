// Analytics logs. LogManager sorts each written log into the in-game (per save file) or global storage;
// saving writes every log Base64-encoded as a JSON line into a file per schema and into the storage's pending file
// (Logs/<player8>/IG/<save8>, Logs/<player8>/GL); the outbox maker then moves (in-game, appending to an outbox of the
// same save not sent yet) or appends (global) the pending files into outbox files for upload.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.Player
{
    public static class LogUploadJob
    {
        public const string SaveFileID = "5a7e11d2c0ffee00";

        static string Files(string root) => string.Join(", ", Directory.GetFiles(root, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
            .Select(f => $"{Path.GetRelativePath(root, f).Replace('\\', '/')} ({File.ReadAllLines(f).Length})"));

        /// <summary>Runs frames until the task is done (its continuations come back on the main thread's frames).</summary>
        static void Wait(System.Threading.Tasks.Task task) { PlayerLoopRunner.RunUntil(() => task.IsCompleted, 600); task.GetAwaiter().GetResult(); }

        public static List<string> Run()
        {
            Boot.Start(null, null);
            TimeManager.SetCurrentTime(new GameDateTime(1000, 2, 3, 10, 0, 0));
            // Logs/<player8> under the persistent data path the storages read when they were made.
            var root = Path.GetDirectoryName(LogManager.GlobalLogPendingPath);
            if (Directory.Exists(root)) Directory.Delete(root, true);
            // Logs other systems wrote since the process started are dropped, as a new session does.
            LogManager.Clear<InGameLogStorage>();
            LogManager.Clear<GlobalLogStorage>();
            var lines = new List<string>();
            var written = new List<string>();
            LogManager.OnLogWritten += log => written.Add(log.SchemaName);
            LogManager.Write(new Log_Consent("Agreed", "2.1"));
            LogManager.Write(new Log_RuntimePlatform("LinuxPlayer"));
            LogManager.Write(new Log_UnstuckTeleport("Village", new LogSchema.Vector3 { X = 1, Y = 2, Z = 0 }));
            LogManager.Write(new Log_UnstuckTeleport("Forest", new LogSchema.Vector3 { X = 5, Y = -1, Z = 0 }));
            lines.Add($"written: {string.Join(", ", written)}");
            LogManager.SaveInGameLogs(SaveFileID);
            LogManager.SaveGlobalLogs();
            lines.Add($"saved: {Files(root)}");
            Wait(OutboxMaker.MakeInGameLogOutboxesAsync());
            Wait(OutboxMaker.MakeGlobalLogOutboxAsync());
            lines.Add($"outboxes made: {Files(root)}");
            var first = File.ReadAllLines(Path.Combine(root, "IG", $"Outbox_{SaveFileID[..8]}.jsonl"))[0];
            var json = Encoding.UTF8.GetString(Convert.FromBase64String(first));
            lines.Add($"first in-game outbox line decoded: {json.Substring(0, json.IndexOf(",\"GameTime\""))}");
            LogManager.Write(new Log_Consent("Withdrawn", "2.1"));
            LogManager.SaveGlobalLogs();
            Wait(OutboxMaker.MakeGlobalLogOutboxAsync());
            lines.Add($"another global save and outbox: {Files(Path.Combine(root, "GL"))}");
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
