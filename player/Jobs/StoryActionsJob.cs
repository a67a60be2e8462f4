// Story hooks wired as callables around a festival. A dialogue-variable watch ("FestivalStarted", checked
// every half second, acting on changes only) brings Anna out, starts her greeting conversation, counts a talk towards
// her friendship and the festival hours stat, and on a beta build levels Bob up too; when the variable turns false Anna
// goes away. A level-up wants more points than a talk gives; a gift and a level-up then raise Anna a level.
using System.IO;
using GameplayIngredients;
using PixelCrushers.DialogueSystem;
using TalviNex.Friendship;
using TalviNex.StatsAndAchievement;
using UnityEngine;

namespace TalviNex.Player
{
    public static class StoryActionsJob
    {
        public static GameObject Anna;
        /// <summary>
        /// Raises Anna's friendship level when called; it is called alone and also as the last step
        /// of Gift.
        /// </summary>
        public static Callable LevelUp;
        /// <summary>
        /// Callable.Call runs the array in order: the gift is counted first, then the level-up is
        /// tried.
        /// </summary>
        public static Callable[] Gift;

        static T Wired<T>(params object[] fields) where T : MonoBehaviour => EffectActionsJob.Wired<T>(fields);

        public static void Setup()
        {
            FriendshipJob.Setup();
            // Clears the festival-hours value stored under this key, so the stat does not carry
            // over from an earlier run.
            PlayerPrefs.DeleteKey("Stat_STAT_FESTIVAL_HOURS");
            var database = ScriptableObject.CreateInstance<DialogueDatabase>();
            var greeting = new Conversation(1, "Festival Greeting");
            // The root entry's script sets Greeted to true, so the "greeted" part of State shows
            // whether the conversation started; its title matches the one StartConversationAction
            // asks for.
            greeting.dialogueEntries.Add(new DialogueEntry(1, 0, 0, 0, "Welcome to the festival!") { isRoot = true, userScript = "Variable[\"Greeted\"] = true" });
            database.conversations.Add(greeting);
            DialogueManager.databaseManager.defaultDatabase = database;
            DialogueManager.ResetDatabase();
            new GameObject("Dialogue Manager").AddComponent<DialogueSystemController>();
            // Both variables start false, so the watch finds no change during the first second.
            DialogueLua.SetVariable("FestivalStarted", false);
            DialogueLua.SetVariable("Greeted", false);
            Manager.Get<StatsAndAchievementManager>();
            Anna = new GameObject("NPC_Anna");

            // Bob's level-up is built on its own so it can be nested under the beta check and not
            // in the main list.
            var bobLevelUp = Wired<NPCFriendshipLevelUpAction>("_characterID", "Bob");
            // When FestivalStarted changes to true, the OnIdentical actions run in order: show
            // Anna, greet, count a talk, add 1.5 festival hours, then the beta check. When it
            // changes away from true, the OnDifferent action deactivates Anna.
            Wired<OnCheckBooleanDialogueVariable>("_variableName", "FestivalStarted", "_targetValue", true,
                "OnIdentical", new Callable[] {
                    Wired<SetNPCActivationAction>("NPCNameToFind", "NPC_Anna", "State", ActivationSetter.State.Activate),
                    Wired<StartConversationAction>("ConversationTitle", "Festival Greeting"),
                    Wired<PerformNPCFriendshipActionAction>("_characterID", "Anna", "_friendshipActionID", "talk"),
                    Wired<AdjustUserFloatStatAction>("_statID", "STAT_FESTIVAL_HOURS", "_deltaValue", 1.5f),
                    Wired<CheckBetaVersionLogic>("OnBeta", new Callable[] { bobLevelUp }) },
                "OnDifferent", new Callable[] { Wired<SetNPCActivationAction>("NPCNameToFind", "NPC_Anna", "State", ActivationSetter.State.Deactivate) });
            LevelUp = Wired<NPCFriendshipLevelUpAction>("_characterID", "Anna");
            Gift = new Callable[] { Wired<PerformNPCFriendshipActionAction>("_characterID", "Anna", "_friendshipActionID", "gift"), LevelUp };
        }

        static string State() => $"Anna out {Anna.activeSelf}, greeted {DialogueLua.GetVariable("Greeted").AsBool} (last conversation '{DialogueManager.lastConversationStarted}'), " +
            $"Anna level {FriendshipHandler.GetFriendshipLevel("Anna")} talks left {FriendshipHandler.GetFriendshipActionAllowance("Anna", "Talk")}, Bob level {FriendshipHandler.GetFriendshipLevel("Bob")}, " +
            $"festival hours {Manager.Get<StatsAndAchievementManager>().GetFloatStat("STAT_FESTIVAL_HOURS")}";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // One second with the variable still false, as the baseline; the build version is
            // printed because the beta branch depends on it.
            PlayerLoopRunner.RunSeconds(1);
            output.WriteLine($"before the festival (build {Application.version}): " + State());
            DialogueLua.SetVariable("FestivalStarted", true);
            // One second covers at least one of the watch's half-second checks after the change.
            PlayerLoopRunner.RunSeconds(1);
            output.WriteLine("festival started: " + State());
            // With no further change the watch stays quiet, so neither the talk count nor the
            // hours should move.
            PlayerLoopRunner.RunSeconds(2);
            output.WriteLine("2 s later: " + State());
            // Changing the variable to false takes the OnDifferent branch.
            DialogueLua.SetVariable("FestivalStarted", false);
            PlayerLoopRunner.RunSeconds(1);
            output.WriteLine("festival over: " + State());
            Callable.Call(LevelUp);
            output.WriteLine("level up on 4 points: " + State());
            Callable.Call(Gift);
            output.WriteLine("gift, then level up: " + State());
            return 0;
        }
    }
}
