// Job 35 (023): the session-teardown action that drops the in-game logs not saved yet (ResetInGameLogsAction), seen
// through the in-game log files that the next save writes.
using System;
using System.IO;
using System.Linq;
using TalviNex.Contents;
using UnityEngine;

namespace TalviNex.Player
{
    public static class TeardownJob
    {
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Environment.SetEnvironmentVariable("TALVINEX_DATA", Path.Combine(Path.GetTempPath(), "TalviNexTeardown", Guid.NewGuid().ToString("N")));
            Boot.Start(null, null);
            // The lines the save adds to the in-game log files (under the folder the log storage was given at start).
            var logs = Path.GetDirectoryName(LogManager.InGameLogPendingPath);
            int Lines() => Directory.Exists(logs) ? Directory.GetFiles(logs, "Friendship.jsonl", SearchOption.AllDirectories).Sum(f => File.ReadAllLines(f).Length) : 0;
            int Saved() { var before = Lines(); LogManager.SaveInGameLogs(Guid.NewGuid().ToString("N")); return Lines() - before; }
            Saved();
            void Write(int n) { for (int i = 0; i < n; i++) LogManager.Write(new Log_Friendship("Anna", "Villager", "Talk", 4, 4 * (i + 1))); }
            Write(2);
            output.WriteLine($"2 friendship logs written and saved: {Saved()} lines in the save's log");
            Write(3);
            new GameObject("Teardown").AddComponent<ResetInGameLogsAction>().Execute();
            output.WriteLine($"3 more written, session torn down (ResetInGameLogsAction), saved again: {Saved()} lines");
            return 0;
        }
    }
}
