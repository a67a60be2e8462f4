// Job 3 (020, 028): friendship with villagers and cats from their tables: actions with daily allowances, level-ups
// (dialogue's FriendshipLevelUp command), achievements, and the saved data.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using PixelCrushers.DialogueSystem;
using TalviNex.Core.ContentDatabase;
using TalviNex.Friendship;
using TalviNex.StatsAndAchievement;
using UnityEngine;

namespace TalviNex.Player
{
    public static class FriendshipJob
    {
        public static GameObject Container;

        public static void Setup(params ContentTableBase[] otherTables)
        {
            object Action(string id, string name, int point, int allowance) => Rows.Make<FriendshipAction>("_id", id, "Name", name, "Point", point, "MaxPerformAllowance", allowance);
            object Character(string id, params object[] overrides) => Rows.Make<CharacterFriendshipDataField>("_id", id, "_pointsToNextLevelOverrides", new object[0],
                "_friendshipActionOverrides", Array.ConvertAll(overrides, o => Rows.Make(Boot.Game.GetType("TalviNex.Friendship.FriendshipActionOverride"), "_id", o, "_overridePoint", 15)));
            Rows.Database(new ContentTableBase[] {
                Rows.Asset<NPCFriendshipActionTable>("NPCFriendshipActionTable", "_actions", new[] { Action("talk", "Talk", 4, 2), Action("gift", "Gift", 10, -1), Action("scold", "Scold", -20, -1), Action("ignore", "Ignore", 5, 0) }),
                Rows.Asset<NPCFriendshipTable>("NPCFriendshipTable", "_pointsToNextLevel", new object[] { 10, 20, 30 }, "_characters", new[] { Character("Anna"), Character("Bob", "gift") }),
                Rows.Asset<CatFriendshipActionTable>("CatFriendshipActionTable", "_actions", new[] { Action("pet", "Pet", 3, -1) }),
                Rows.Asset<CatFriendshipTable>("CatFriendshipTable", "_pointsToNextLevel", new object[] { 5, 5 }, "_characters", new[] { Character("Plump_Momo") }) }
                .Concat(otherTables).ToArray());
            foreach (var level in new[] { 1, 2, 3 }) PlayerPrefs.DeleteKey("Achievement_ACH_GAIN_FRIENDSHIP_NPC_LV" + level);
            // The scene: the data container with its saver, and the villager and cat injectors pointed at it.
            Container = new GameObject("FriendshipData", typeof(FriendshipDataContainerSaver));
            Rows.Set(new GameObject("NPCFriendship").AddComponent<NPCFriendshipDataInjector>(), "_dataContainerGameObject", Container);
            Rows.Set(new GameObject("CatFriendship").AddComponent<CatFriendshipDataInjector>(), "_dataContainerGameObject", Container);
            PlayerLoopRunner.RunFrames(1);
        }

        public static void Run(IEnumerator routine) { while (routine.MoveNext()) { } }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            void State(string id, string action = "Talk") => output.WriteLine($"  {id}: level {FriendshipHandler.GetFriendshipLevel(id)}, points {Points(id)}, {action} left {FriendshipHandler.GetFriendshipActionAllowance(id, action)}");
            FriendshipHandler.OnFriendshipActionPerformed += (id, action, delta) => output.WriteLine($"{id} {action}: {delta:+0;-0;0} points");
            FriendshipHandler.OnFriendshipActionPerformFailed += (id, action) => output.WriteLine($"{id} {action}: refused");
            FriendshipHandler.OnFriendshipLevelUp += (id, level) => output.WriteLine($"{id} level up to {level}");
            var sequencer = new GameObject("Dialogue").AddComponent<Sequencer>();
            foreach (var action in new[] { "talk", "Talk", "Talk", "Ignore", "Gift" }) FriendshipHandler.PerformFriendshipAction("Anna", action);
            sequencer.PlaySequence("FriendshipLevelUp(Anna)");
            State("Anna");
            FriendshipHandler.PerformFriendshipAction("Bob", "Gift");
            sequencer.PlaySequence("FriendshipLevelUp(Bob)");
            FriendshipHandler.PerformFriendshipAction("Anna", "Scold");
            FriendshipHandler.FriendshipLevelUp("Anna");
            FriendshipHandler.SetFriendshipLevel("Anna", 3);
            output.Write($"Anna set to level 3 (max): {FriendshipHandler.GetFriendshipLevel("Anna")}");
            FriendshipHandler.SetFriendshipLevel("Anna", 4);
            output.WriteLine($"; then to 4: {FriendshipHandler.GetFriendshipLevel("Anna")}");
            for (int i = 0; i < 2; i++) FriendshipHandler.PerformFriendshipAction("Plump_Momo", "Pet");
            FriendshipHandler.FriendshipLevelUp("Plump_Momo");
            var stats = GameplayIngredients.Manager.Get<StatsAndAchievementManager>();
            output.WriteLine($"achievements: LV1 {stats.IsAchieved("ACH_GAIN_FRIENDSHIP_NPC_LV1")}, LV2 {stats.IsAchieved("ACH_GAIN_FRIENDSHIP_NPC_LV2")}");
            FriendshipHandler.ResetAllFriendshipActionPerformAllowances();
            output.WriteLine("after the daily reset:");
            State("Anna");
            FriendshipHandler.PerformFriendshipAction("Anna", "Talk");
            Run(Container.GetComponent<FriendshipDataContainerSaver>().Save());
            Setup();
            Run(Container.GetComponent<FriendshipDataContainerSaver>().Load());
            output.WriteLine("loaded from the save:");
            State("Anna");
            State("Bob");
            State("Plump_Momo", "Pet");
            return 0;
        }

        static int Points(string id)
        {
            foreach (var (key, data) in FriendshipHandler.GetAllCharacterData()) if (key == id) return data.Point;
            return -1;
        }
    }
}
