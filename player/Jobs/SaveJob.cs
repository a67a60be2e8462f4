// Jobs (091, 092, 095): J1 saves the current session through CurrentGameSessionSaver (the savers by priority, then the
// save file) and J2 loads it back through SavedGameLoader, whose SaveMigration first brings a save of an older build to
// the newest (J3). The session holds the game time and the global variables set before the save; both are moved on
// after it, and the load brings back what was saved.
using System.Collections.Generic;
using System.IO;
using GameplayIngredients;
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

        /// <summary>Loads the save file through SavedGameLoader and runs frames until the load is done.</summary>
        public static void Load(string path)
        {
            var done = false;
            Manager.Get<SavedGameLoader>().LoadGame(out _, new SavedDataSource(path), () => done = true);
            PlayerLoopRunner.RunUntil(() => done, 3000);
        }

        /// <summary>Saves a session holding <see cref="SavedTime"/> as a build of <paramref name="version"/>, moves the clock on,
        /// then loads the save back; returns the time after the load and the migrations that ran.</summary>
        public static (GameDateTime Loaded, List<string> Migrations) SaveAndLoad(string version)
        {
            TitleScene.Assets();
            GlobalVariablesJob.Setup();
            TimeManager.SetCurrentTime(SavedTime);
            GlobalVariable.Set(1, true);
            GlobalVariable.Set(2, 42);
            GlobalVariable.Set(3, "Rain");
            Application.version = version;
            var path = SaveSession();
            Application.version = TitleScene.Version;
            TimeManager.SetCurrentTime(new GameDateTime(1000, 5, 1, 6, 0, 0));
            GlobalVariable.Reset();

            var migrations = new List<string>();
            System.Action started = () => migrations.Add("start"), completed = () => migrations.Add("completed");
            SaveMigration.OnMigratingStart += started;
            SaveMigration.OnMigratingCompleted += completed;
            Load(path);
            SaveMigration.OnMigratingStart -= started;
            SaveMigration.OnMigratingCompleted -= completed;
            return (TimeManager.CurrentTime, migrations);
        }

        public static string Variables() => $"$0001 {GlobalVariable.Get(1)}, $0002 {GlobalVariable.Get(2)}, $0003 {GlobalVariable.Get(3)}";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            var version = args.Length > 0 ? args[0] : TitleScene.Version;
            var (loaded, migrations) = SaveAndLoad(version);
            output.WriteLine($"saved {SavedTime} as version {version}; loaded back {loaded}");
            output.WriteLine($"migration: {(migrations.Count == 0 ? "none" : string.Join(", ", migrations))}; " +
                $"variables after load: {Variables()}");
            return 0;
        }
    }
}
