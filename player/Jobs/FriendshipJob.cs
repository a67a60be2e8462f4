// Friendship with villagers and cats from their tables: actions with daily allowances, level-ups
// (dialogue's FriendshipLevelUp command), achievements, and the saved data; today's chit-chat of each villager (picked
// by the chit-chat selector) kept by its saver, and picked anew when the save holds none; the emoticon above a villager
// for the points an action on her gave (the emoticon table's grade; none for an action on someone else), for 2.5 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PixelCrushers.DialogueSystem;
using TalviNex.Core.ContentDatabase;
using TalviNex.Friendship;
using TalviNex.StatsAndAchievement;
using TalviNex.UI.EntityIndication.ViewModels;
using TalviNex.UI.EntityIndication.ViewModels.Indicators;
using TalviNex.UI.EntityIndication.ViewModels.Rules;
using TalviNex.UI.EntityIndication.Views;
using UnityEngine;

namespace TalviNex.Player
{
    /// <summary>
    /// Drives the friendship tables through a fixed script and prints each step. Container is
    /// shared by Scene, Run and the saver calls, so Scene must have run before any Save or Load is
    /// fetched from it.
    /// </summary>
    public static class FriendshipJob
    {
        /// <summary>
        /// The data container that Scene makes. Each Setup replaces it with a new object, so a
        /// saver must be fetched from it again after every Setup.
        /// </summary>
        public static GameObject Container;

        public static void Setup(params ContentTableBase[] otherTables)
        {
            // The friendship tables and any extra ones, such as the emoticon table Run passes,
            // become the content database together, so the extras must be passed on every Setup
            // call.
            Rows.Database(Tables().Concat(otherTables).ToArray());
            // Clears the stored keys of the level 1 to 3 NPC friendship achievements before the
            // scene is built, so no key left from an earlier run is present.
            foreach (var level in new[] { 1, 2, 3 }) PlayerPrefs.DeleteKey("Achievement_ACH_GAIN_FRIENDSHIP_NPC_LV" + level);
            Scene();
        }

        /// <summary>The villagers' (Anna, Bob) and cats' (Plump_Momo) friendship tables and actions.</summary>
        public static ContentTableBase[] Tables()
        {
            // Point is what one perform of the action gives, and MaxPerformAllowance is its daily
            // allowance. Talk allows 2 and Ignore 0, while Gift, Scold and Pet hold -1.
            object Action(string id, string name, int point, int allowance) => Rows.Make<FriendshipAction>("_id", id, "Name", name, "Point", point, "MaxPerformAllowance", allowance);
            // A character row with no per-level point overrides, plus one override of 15 points
            // for each action id passed. The override type is looked up by its full name through
            // Boot.Game.
            object Character(string id, params object[] overrides) => Rows.Make<CharacterFriendshipDataField>("_id", id, "_pointsToNextLevelOverrides", new object[0],
                "_friendshipActionOverrides", Array.ConvertAll(overrides, o => Rows.Make(Boot.Game.GetType("TalviNex.Friendship.FriendshipActionOverride"), "_id", o, "_overridePoint", 15)));
            // Villagers need 10, 20 and 30 points for their three level steps, and cats 5 and 5.
            // Bob's gift override gives 15 where the table's Gift gives 10. Action ids are lower
            // case while their Names are capitalised.
            return new ContentTableBase[] {
                Rows.Asset<NPCFriendshipActionTable>("NPCFriendshipActionTable", "_actions", new[] { Action("talk", "Talk", 4, 2), Action("gift", "Gift", 10, -1), Action("scold", "Scold", -20, -1), Action("ignore", "Ignore", 5, 0) }),
                Rows.Asset<NPCFriendshipTable>("NPCFriendshipTable", "_pointsToNextLevel", new object[] { 10, 20, 30 }, "_characters", new[] { Character("Anna"), Character("Bob", "gift") }),
                Rows.Asset<CatFriendshipActionTable>("CatFriendshipActionTable", "_actions", new[] { Action("pet", "Pet", 3, -1) }),
                Rows.Asset<CatFriendshipTable>("CatFriendshipTable", "_pointsToNextLevel", new object[] { 5, 5 }, "_characters", new[] { Character("Plump_Momo") }) };
        }

        /// <summary>The scene: the data container with its saver, and the villager and cat injectors pointed at it.</summary>
        public static void Scene()
        {
            // The container is created with its saver, and both injectors below get this same
            // object through their container field.
            Container = new GameObject("FriendshipData", typeof(FriendshipDataContainerSaver));
            Rows.Set(new GameObject("NPCFriendship").AddComponent<NPCFriendshipDataInjector>(), "_dataContainerGameObject", Container);
            Rows.Set(new GameObject("CatFriendship").AddComponent<CatFriendshipDataInjector>(), "_dataContainerGameObject", Container);
            // One frame lets the new components run their start-up before any action is performed.
            PlayerLoopRunner.RunFrames(1);
        }

        /// <summary>
        /// Drains a coroutine synchronously by calling MoveNext until it ends. Yielded values are
        /// ignored, so any wait inside Save or Load is skipped rather than waited for.
        /// </summary>
        public static void Run(IEnumerator routine) { while (routine.MoveNext()) { } }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            // The emoticon table joins the database here, so Emoticons can find it at the end.
            Setup(EmoticonTable());
            // Level and points, plus how many uses of one action are left today: Talk by default,
            // Pet for the cat.
            void State(string id, string action = "Talk") => output.WriteLine($"  {id}: level {FriendshipHandler.GetFriendshipLevel(id)}, points {Points(id)}, {action} left {FriendshipHandler.GetFriendshipActionAllowance(id, action)}");
            // The format "+0;-0;0" prints a gain of 10 as "+10", Scold's -20 as "-20" and no
            // change as "0".
            FriendshipHandler.OnFriendshipActionPerformed += (id, action, delta) => output.WriteLine($"{id} {action}: {delta:+0;-0;0} points");
            FriendshipHandler.OnFriendshipActionPerformFailed += (id, action) => output.WriteLine($"{id} {action}: refused");
            FriendshipHandler.OnFriendshipLevelUp += (id, level) => output.WriteLine($"{id} level up to {level}");
            // A Sequencer plays the dialogue's FriendshipLevelUp command from a sequence string.
            var sequencer = new GameObject("Dialogue").AddComponent<Sequencer>();
            // Tries the lower-case id and the Name spelling, three talks against an allowance of
            // 2, Ignore with an allowance of 0, and then Gift. The hooked events show which of
            // these are refused.
            foreach (var action in new[] { "talk", "Talk", "Talk", "Ignore", "Gift" }) FriendshipHandler.PerformFriendshipAction("Anna", action);
            sequencer.PlaySequence("FriendshipLevelUp(Anna)");
            State("Anna");
            FriendshipHandler.PerformFriendshipAction("Bob", "Gift");
            sequencer.PlaySequence("FriendshipLevelUp(Bob)");
            // Scold's -20 is taken first, and then a level-up is called directly instead of
            // through the dialogue command.
            FriendshipHandler.PerformFriendshipAction("Anna", "Scold");
            FriendshipHandler.FriendshipLevelUp("Anna");
            // Level 3 is the last of the three villager steps. Setting 4, past the table, prints
            // whatever level the handler keeps.
            FriendshipHandler.SetFriendshipLevel("Anna", 3);
            output.Write($"Anna set to level 3 (max): {FriendshipHandler.GetFriendshipLevel("Anna")}");
            FriendshipHandler.SetFriendshipLevel("Anna", 4);
            output.WriteLine($"; then to 4: {FriendshipHandler.GetFriendshipLevel("Anna")}");
            // Two pets at 3 points each give 6, past the cat's first step of 5, before the
            // level-up is asked for.
            for (int i = 0; i < 2; i++) FriendshipHandler.PerformFriendshipAction("Plump_Momo", "Pet");
            FriendshipHandler.FriendshipLevelUp("Plump_Momo");
            var stats = GameplayIngredients.Manager.Get<StatsAndAchievementManager>();
            output.WriteLine($"achievements: LV1 {stats.IsAchieved("ACH_GAIN_FRIENDSHIP_NPC_LV1")}, LV2 {stats.IsAchieved("ACH_GAIN_FRIENDSHIP_NPC_LV2")}");
            // The daily reset comes before the State line, so Anna's Talk count shows the restored
            // allowance.
            FriendshipHandler.ResetAllFriendshipActionPerformAllowances();
            output.WriteLine("after the daily reset:");
            State("Anna");
            // One more Talk after the reset, so the saved data holds an allowance already partly
            // used.
            FriendshipHandler.PerformFriendshipAction("Anna", "Talk");
            // Setup builds a new Container, so the saver used for Load is taken from that new
            // object. The State lines after it show only what the save carried over.
            Run(Container.GetComponent<FriendshipDataContainerSaver>().Save());
            Setup(EmoticonTable());
            Run(Container.GetComponent<FriendshipDataContainerSaver>().Load());
            output.WriteLine("loaded from the save:");
            State("Anna");
            State("Bob");
            State("Plump_Momo", "Pet");
            output.WriteLine(ChitChat());
            output.WriteLine(Emoticons());
            return 0;
        }

        /// <summary>Anna's emoticon indicator (the emoticon table: Hate to -10, Dislike to -1, Like to 9, Love above) as actions on her and on
        /// Bob are performed.</summary>
        static ContentTableBase EmoticonTable()
        {
            // Each grade covers MinValue to MaxValue. The bounds -10 and 9 each appear in two
            // rows.
            FriendshipEmoticonInfo Grade(FriendshipGrade grade, int min, int max) => Rows.Make<FriendshipEmoticonInfo>("Grade", grade, "MinValue", min, "MaxValue", max);
            // Worked against these ranges: Gift's 10 falls only in Love, Scold's -20 only in Hate,
            // and Talk's 4 only in Like.
            return Rows.Asset<NPCFriendshipEmoticonDataTable>("NPCFriendshipEmoticonDataTable", "_emoticonInfos", new List<FriendshipEmoticonInfo> {
                Grade(FriendshipGrade.Hate, -100, -10), Grade(FriendshipGrade.Dislike, -10, -1), Grade(FriendshipGrade.Like, 0, 9), Grade(FriendshipGrade.Love, 9, 100) });
        }

        /// <summary>
        /// Builds Anna with an emoticon bubble. After each action it reports which grade's
        /// animation state plays and whether the icon object is active.
        /// </summary>
        public static string Emoticons()
        {
            // Anna starts this part at 0 points, whatever the load left her.
            FriendshipHandler.SetFriendshipPoint("Anna", 0);
            // Built as the scene loads (each indicator's view bound before its group's Awake).
            NPCFriendshipEmoticonIndicatorUIViewModel emoticon = null;
            Animator animator = null;
            GameObject icon = null;
            PlayerLoopRunner.Build(() =>
            {
                var anna = new GameObject("Anna");
                var root = UIJobs.Child(anna, "Indicators");
                var bubble = UIJobs.Child(root, "Emoticon");
                icon = UIJobs.Child(bubble, "Icon");
                bubble.AddComponent<EntityIndicatorUIView>();
                var indicator = bubble.AddComponent<EntityIndicatorUIViewModel>();
                var face = UIJobs.Child(anna, "Face");
                animator = face.AddComponent<Animator>();
                // One 0.5 s clip for each FriendshipGrade name, so Shown can match the current
                // state by grade name.
                animator.runtimeAnimatorController = new RuntimeAnimatorController { clips = Enum.GetNames(typeof(FriendshipGrade)).Select(g => new AnimationClip { name = g, length = 0.5f }).ToArray() };
                emoticon = UIJobs.Add<NPCFriendshipEmoticonIndicatorUIViewModel>(face, "_emoticonAnimator", animator);
                // The rule names the actor "Anna", so Bob's action is expected to leave her
                // emoticon as it was.
                indicator.Rules = new List<EntityIndicationRule> { Rows.Make<NPCFriendshipEmoticonIndicationRule>("_npcActorName", "Anna", "_npcFriendshipEmoticonIndicatorViewModel", emoticon) };
                UIJobs.Add<EntityIndicatorGroupUIViewModel>(root, "Indicators", new object[] { indicator });
            });
            // Two frames let the scene's Awake and Start calls finish before the first reading.
            PlayerLoopRunner.RunFrames(2);
            // Gives the grade whose animator state is current when the emoticon is activated, or
            // "none" otherwise, followed by whether the Icon object is active.
            string Shown() => (emoticon.IsActivated ? Enum.GetNames(typeof(FriendshipGrade)).First(g => animator.GetCurrentAnimatorStateInfo(0).IsName(g)) : "none") + $", shown {icon.activeSelf}";
            var line = $"emoticons: at first {Shown()};";
            // An empty pair means waiting 2.6 s, just past the 2.5 s display, between Anna's Gift
            // and Bob's Gift.
            foreach (var (who, action) in new[] { ("Anna", "Gift"), ("", ""), ("Bob", "Gift"), ("Anna", "Scold"), ("Anna", "Talk") })
            {
                if (who == "") { PlayerLoopRunner.RunSeconds(2.6f); line += $" 2.5 s later: {Shown()};"; continue; }
                FriendshipHandler.PerformFriendshipAction(who, action);
                // Two frames after each perform give the indicator time to react before it is
                // read.
                PlayerLoopRunner.RunFrames(2);
                line += $" {who} {action}: {Shown()};";
            }
            // Only the final separator is trimmed, because every step appends "; ".
            return line.TrimEnd(';');
        }

        /// <summary>Today's chit-chat: picked by the selector, saved, cleared and loaded; then a save holding none is loaded.</summary>
        public static string ChitChat()
        {
            // A fixed seed makes the random pick the same on every run.
            UnityEngine.Random.InitState(11);
            var go = new GameObject("ChitChat");
            // The object stays inactive while components are added, so _actorSelectors is set
            // before they wake up when the object is activated.
            go.SetActive(false);
            var selector = go.AddComponent<ChitChatSelector>();
            // Anna has three candidate entries (3, 5, 8) and Bob only one (2), so Bob's pick is
            // always entry 2.
            Rows.Set(selector, "_actorSelectors", new[] {
                new ChitChatSelector.ActorSelector { ActorID = "Anna", ConversationTitle = "Anna_ChitChat", EntryIDs = new[] { 3, 5, 8 } },
                new ChitChatSelector.ActorSelector { ActorID = "Bob", ConversationTitle = "Bob_ChitChat", EntryIDs = new[] { 2 } } });
            var saver = go.AddComponent<SelectedChitChatSaver>();
            go.SetActive(true);
            // Reads and writes the private static dictionary of ChitChatSelectManager through
            // reflection.
            var field = typeof(ChitChatSelectManager).GetField("_selectedDialogueEntryInfoDictionary", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            string Today() => string.Join(", ", ((Dictionary<string, ChitChatSelectManager.SelectedDialogueEntryInfo>)field.GetValue(null)).Values.Select(e => $"{e.ConversationTitle} {e.DialogueEntryID}"));
            void Today_(Dictionary<string, ChitChatSelectManager.SelectedDialogueEntryInfo> value) => field.SetValue(null, value);
            // Starts from an empty dictionary so that only this selector's picks are shown.
            Today_(new Dictionary<string, ChitChatSelectManager.SelectedDialogueEntryInfo>());
            Run(selector.SetTodayChitChatWithActorSelectors());
            var line = $"chit-chat picked: {Today()}";
            Run(saver.Save());
            // Clearing between Save and Load means the next line shows only what the save
            // restored.
            Today_(new Dictionary<string, ChitChatSelectManager.SelectedDialogueEntryInfo>());
            Run(saver.Load());
            line += $"; saved, cleared and loaded: {Today()}";
            // A null dictionary is saved, giving a save that holds no chit-chat.
            Today_(null);
            Run(saver.Save());
            // Load runs on an empty dictionary, and the three frames after it let the fresh pick
            // happen before it is read.
            Today_(new Dictionary<string, ChitChatSelectManager.SelectedDialogueEntryInfo>());
            Run(saver.Load());
            PlayerLoopRunner.RunFrames(3);
            return line + $"; a save holding none loaded: picked anew {Today()}";
        }

        static int Points(string id)
        {
            // Scans all character data for the id and returns -1 when the character is not found.
            foreach (var (key, data) in FriendshipHandler.GetAllCharacterData()) if (key == id) return data.Point;
            return -1;
        }
    }
}
