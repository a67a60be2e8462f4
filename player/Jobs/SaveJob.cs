// The current session is saved through CurrentGameSessionSaver (the savers by priority, then the save file) and
// loaded back through SavedGameLoader, whose SaveMigration first brings a save of an older build to the newest,
// printing what each migration step changed. The session holds the game time and the global variables
// set before the save, and the quest, dialogue and inventory records every save of the game holds (the migration job's);
// the time and variables are moved on after it, and the load brings back what was saved. A load that does not finish
// (a migration step stopped) is printed as such.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameplayIngredients;
using Newtonsoft.Json.Linq;
using TalviNex.Save;
using TalviNex.Save.Utility;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.Player
{
    public static class SaveJob
    {
        public static readonly GameDateTime SavedTime = new GameDateTime(1000, 3, 7, 21, 0, 0);

        /// <summary>Saves the session to a new file through CurrentGameSessionSaver and lets the save finish; returns the file.</summary>
        public static string SaveSession()
        {
            var path = SaveFileNameCreator.GetFullSaveFilePathAsNew();
            Manager.Get<CurrentGameSessionSaver>().SaveSession(path, out _);
            PlayerLoopRunner.RunSeconds(1);
            return path;
        }

        /// <summary>Loads the save file through SavedGameLoader and runs frames until the load is done; returns whether it was.
        /// Each migration step that runs adds to <paramref name="steps"/> its version and the save's keys it changed.</summary>
        public static bool Load(string path, List<string> steps = null)
        {
            var done = false;
            var migration = ES3SettingsCache.Get("migration");
            string step = null;
            JObject before = null;
            // SaveMigration logs each step before its scripts run and the finish after the last: the save as it stands then
            // is what the step before changed.
            void Step(string line, string stackTrace, LogType type)
            {
                if (!line.StartsWith("[Migration] ") || !line.Contains("\t->\t") && !line.StartsWith("[Migration] FINISH")) return;
                var now = JObject.Parse(migration.encoding.GetString(ES3.LoadRawBytes(migration)));
                if (step != null)
                {
                    var changed = now.Properties().Select(p => p.Name).Union(before.Properties().Select(p => p.Name)).Where(key => !JToken.DeepEquals(before[key], now[key])).ToList();
                    steps.Add($"{step}: {(changed.Count == 0 ? "nothing changed" : string.Join(", ", changed))}");
                }
                step = line.Substring(line.LastIndexOf('\t') + 1);
                before = now;
            }
            if (steps != null) Application.logMessageReceived += Step;
            Manager.Get<SavedGameLoader>().LoadGame(out _, new SavedDataSource(path), () => done = true);
            PlayerLoopRunner.RunUntil(() => done, 3000);
            Application.logMessageReceived -= Step;
            if (!done && step != null) steps.Add($"{step}: did not finish");
            return done;
        }

        /// <summary>Saves a session holding <see cref="SavedTime"/>, the global variables and the records every save holds
        /// (<see cref="MigrationJob.OldSession"/>) as a build of <paramref name="version"/>, moves the clock on, then loads the
        /// save back; returns the time after the load (null when the load did not finish) and the migration steps that ran.</summary>
        public static (GameDateTime? Loaded, List<string> Migrations) SaveAndLoad(string version)
        {
            TitleScene.Assets();
            GlobalVariablesJob.Setup();
            TimeManager.SetCurrentTime(SavedTime);
            GlobalVariable.Set(1, true);
            GlobalVariable.Set(2, 42);
            GlobalVariable.Set(3, "Rain");
            MigrationJob.Records("d", MigrationJob.OldSession);
            Application.version = version;
            var path = SaveSession();
            Application.version = TitleScene.Version;
            TimeManager.SetCurrentTime(new GameDateTime(1000, 5, 1, 6, 0, 0));
            GlobalVariable.Reset();

            var migrations = new List<string>();
            var done = Load(path, migrations);
            MigrationJob.Forget();
            return (done ? TimeManager.CurrentTime : (GameDateTime?)null, migrations);
        }

        public static string Variables() => $"$0001 {GlobalVariable.Get(1)}, $0002 {GlobalVariable.Get(2)}, $0003 {GlobalVariable.Get(3)}";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            var version = args.Length > 0 ? args[0] : TitleScene.Version;
            var (loaded, migrations) = SaveAndLoad(version);
            output.WriteLine($"saved {SavedTime} as version {version}; " + (loaded == null ? MigrationJob.NotFinished : $"loaded back {loaded}"));
            if (migrations.Count == 0) output.WriteLine("migration: none");
            foreach (var step in migrations) output.WriteLine($"migration to {step}");
            if (loaded == null) return 1;
            output.WriteLine($"variables after load: {Variables()}");
            return 0;
        }
    }
}
