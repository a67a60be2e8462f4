// Job J3 (092, 075): a save of an older build is brought to the newest on load. SavedGameLoader hands the save to
// SaveMigration, which runs every version script newer than the save in order (here 4.23.0.0's crafting-desk state, set
// to 2 once Diane's first talk has run) and writes the migrated dialogue data back.
using System.IO;
using PixelCrushers;
using TalviNex.Core.ContentDatabase;
using TalviNex.Friendship;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex.Player
{
    public static class MigrationJob
    {
        public const string OldVersion = "4.22.0.0";

        /// <summary>Saves as <paramref name="version"/> a session whose dialogue data holds Diane's first talk with entry 1 in
        /// <paramref name="firstTalkStatus"/> ("d" run, "u" not) and the desk state 0, loads it back and returns the
        /// version and the dialogue text the loaded session holds.</summary>
        public static string SaveAndLoad(string version, string firstTalkStatus)
        {
            TitleScene.Assets();
            // The tables the newer version scripts read (4.25.0.0 friendship, 4.29.0.0 tutorials); Database boots.
            Rows.Database(Rows.Asset<NPCFriendshipActionTable>("NPCFriendshipActionTable", "_actions", new object[0]),
                Rows.Asset<NPCFriendshipTable>("NPCFriendshipTable", "_pointsToNextLevel", new object[] { 10 }, "_characters", new object[0]),
                Rows.Asset<TutorialDataTable>("TutorialDataTable"));
            Object.FindObjectOfType<GlobalVariableHandler>().gameObject.AddComponent<GlobalVariableSaver>();
            var dialogue = new SavedGameData();
            dialogue.SetData("DialogueData", -1,
                $"Variable={{[\"System.ManufactureState_Desk\"]=0, [\"Alert\"]=\"\", }}; Conversation[114].SimX=\"0;d;1;{firstTalkStatus}\"");
            ES3.Save("Player_Dialogue", SaveSystem.Serialize(dialogue), ES3SettingsCache.Default);
            Application.version = version;
            var path = SaveJob.SaveSession();
            Application.version = TitleScene.Version;
            ES3.DeleteKey("Player_Dialogue", ES3SettingsCache.Default);

            SaveJob.Load(path);
            var loaded = SaveSystem.Deserialize<SavedGameData>(ES3.Load("Player_Dialogue", string.Empty, ES3SettingsCache.Default));
            return $"version {ES3.Load("System_SavedGameVersion", "none", ES3SettingsCache.Default)}, {loaded?.GetData("DialogueData") ?? "no dialogue"}";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            var version = args.Length > 0 ? args[0] : OldVersion;
            output.WriteLine($"save of {version}, Diane's first talk run: {SaveAndLoad(version, "d")}");
            output.WriteLine($"save of {version}, Diane's first talk not run: {SaveAndLoad(version, "u")}");
            return 0;
        }
    }
}
