/*
 * Checks that saves from older game versions are brought to the newest version on load. One check
 * runs the "migrate" job through Jobs.Run and reads its printed lines, and the others call
 * MigrationJob.SaveAndLoad directly. A save's line shows the desk's manufacture state as 2 or 0,
 * which tells whether its migration script ran. The constructor points TALVINEX_DATA at a new
 * folder, so saves written by one check are never read by another.
 */
using System.IO;
using System.Linq;
using PixelCrushers;
using PixelCrushers.QuestMachine;
using TalviNex.Core.ContentDatabase;
using TalviNex.Friendship;
using TalviNex.Player;
using UnityEngine;
using Xunit;

namespace TalviNex.Tests
{
    public class MigrationTests
    {
        /// <summary>
        /// xUnit builds a new instance for every [Fact], so each one gets a fresh folder; the "N"
        /// format gives 32 hex digits with no hyphens.
        /// </summary>
        public MigrationTests() => System.Environment.SetEnvironmentVariable("TALVINEX_DATA",
            Path.Combine(Path.GetTempPath(), "TalviNexTests", System.Guid.NewGuid().ToString("N")));

        /// <summary>
        /// Expected fragments of a save's printed line, with the desk state changed to 2 or left at
        /// 0.
        /// </summary>
        const string DeskTwo = "[\"System.ManufactureState_Desk\"]=2,", DeskZero = "[\"System.ManufactureState_Desk\"]=0,";

        [Fact]
        public void AnOlderSaveIsBroughtToTheNewestOnLoad()
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run("migrate", new[] { "4.20.0.0" }, new StringReader(""), output));
            // TrimEnd drops a trailing '\r', so the StartsWith and equality checks below also hold
            // when the job writes CRLF line ends.
            var lines = output.ToString().Split('\n').Select(l => l.TrimEnd()).ToArray();
            // Single also fails if the line is missing or printed twice. Only the save whose first
            // talk has run gets state 2.
            Assert.Contains(DeskTwo, lines.Single(l => l.StartsWith("save of 4.20.0.0, Diane's first talk run: version 4.20.0.0, ")));
            Assert.Contains(DeskZero, lines.Single(l => l.StartsWith("save of 4.20.0.0, Diane's first talk not run: version 4.20.0.0, ")));
            Assert.EndsWith("; vehicle driver [0 x0], equipment [7 x1]; migration mail: WitchNet x1 WitchPickaxe x1 WitchTrowel x1",
                lines.Single(l => l.StartsWith("save of 2.5.0.0 riding a broom: version 2.5.0.0, ")));
            Assert.Equal(new[] { "4.20.10.0", "4.20.13.0", "4.21.1.0", "4.23.0.0", "4.25.0.0", "4.26.0.0", "4.28.0.0", "4.29.0.0" },
                lines.SkipWhile(l => !l.StartsWith("save of 4.20.0.0, Diane's first talk run")).Skip(1).TakeWhile(l => l.StartsWith("migration to ")).Select(l => l.Split(' ', ':')[2]));
            Assert.Contains("migration to 4.17.0.0: Player_Inventory", lines);
            Assert.Equal(2, lines.Count(l => l == "migration to 4.23.0.0: Player_Dialogue"));
        }

        [Fact]
        public void AListedQuestFinishedBeforeItsFriendshipActionCountedGivesThePointsToAnActorWithNoSavedEntry()
        {
            // The callback edits the old session before it is saved. The friendship tables go in
            // front of the database's own tables, and the handler's table cache is emptied so
            // lookups see them. The quest is then marked Successful with a Lua action that
            // performs Anna's Talk, and its state is written back into the journal stored under
            // "Player". The saved quest is therefore already finished, and its friendship action
            // has not yet counted.
            var loaded = MigrationJob.SaveAndLoad("4.16.0.0", "d", dialogue =>
            {
                // Anna, and a talk action worth 4 points, allowed twice a day.
                var database = Resources.Load<ContentDatabaseAsset>(ContentDatabaseAsset.ASSET_PATH);
                Rows.Set(database, "Tables", FriendshipJob.Tables().Concat(database.Tables).ToArray());
                Rows.Set(typeof(ContentDatabaseHandler), "_cachedTables", new System.Collections.Generic.Dictionary<int, ContentTableBase>());
                MigrationJob.OldSession(dialogue);
                var quest = Resources.LoadAll<QuestDatabase>("QuestDatabases").SelectMany(d => d.questAssets).Single(q => q.id.value == "무대 밑 배우");
                quest.SetState(QuestState.Successful);
                var action = ScriptableObject.CreateInstance<LuaQuestAction>();
                action.luaCode = "PerformFriendshipAction(\"Anna\", \"Talk\")";
                quest.stateInfoList[(int)QuestState.Successful].actionList.Add(action);
                var journal = SaveSystem.Deserialize<QuestListContainer.SaveData>(dialogue.GetData("Player"));
                journal.staticQuestData[journal.staticQuestIds.IndexOf(quest.id.value)].bytes = QuestStateSerializer.Serialize(quest);
                dialogue.SetData("Player", 0, SaveSystem.Serialize(journal));
            });
            MigrationJob.Forget();
            // The load must reach an end rather than return the NotFinished marker.
            Assert.NotEqual(MigrationJob.NotFinished, loaded);
            // One Talk worth 4 points, credited to Anna on load.
            Assert.Equal(4, FriendshipHandler.GetAllCharacterData().Single(c => c.Item1 == "Anna").Item2.Point);
            // The day's end clears every character's used allowances, Anna's loaded ones too.
            FriendshipHandler.ResetAllFriendshipActionPerformAllowances();
        }

        [Fact]
        public void AScriptChangesOnlySavesMeetingItsConditionAndNoneRunsOnASaveOfTheNewestVersionOrBelowTheMinimum()
        {
            Assert.Contains(DeskZero, MigrationJob.SaveAndLoad(MigrationJob.OldVersion, "u"));
            Assert.Contains(DeskZero, MigrationJob.SaveAndLoad(TitleScene.Version, "d"));
            Assert.Contains(DeskZero, MigrationJob.SaveAndLoad("2.4.0.0", "d"));
        }
    }
}
