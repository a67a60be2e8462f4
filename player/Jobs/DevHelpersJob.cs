// Developer and debug helpers. A beta build is told by its version (CheckBetaVersionLogic calls its
// OnBeta chain only then); the conversation checker tells whether any quest branch behind a conversation's "In" entry
// may start, re-reading the Lua conditions on each check (the same check ConversationCheckDebugger's inspector button runs).
// FPSDisplay draws with IMGUI, which the stand-in does not run, so it is not shown here.
using System.IO;
using GameplayIngredients;
using GameplayIngredients.Actions;
using PixelCrushers.DialogueSystem;
using TalviNex.Utility;
using UnityEngine;

namespace TalviNex.Player
{
    public static class DevHelpersJob
    {
        static DialogueEntry Entry(int id, string title, string conditions, params int[] links)
        {
            var entry = new DialogueEntry(1, id, 0, 0, title) { Title = title, conditionsString = conditions };
            foreach (var link in links) entry.outgoingLinks.Add(new Link { originConversationID = 1, originDialogueID = id, destinationConversationID = 1, destinationDialogueID = link });
            return entry;
        }

        public static void Setup()
        {
            Boot.Start(null, null);
            Conversations();
        }

        /// <summary>Bakery_Talk (its "In" entry leads to a quest-complete check, the bread order, a chat) and Greeting.</summary>
        public static void Conversations()
        {
            var database = ScriptableObject.CreateInstance<DialogueDatabase>();
            var bakery = new Conversation(1, "Bakery_Talk");
            bakery.dialogueEntries.Add(Entry(0, "START", "", 1));
            bakery.dialogueEntries.Add(Entry(1, "In", "", 2, 3, 4));
            bakery.dialogueEntries.Add(Entry(2, "Check_Quest_Complete", "true"));
            bakery.dialogueEntries.Add(Entry(3, "Q_Bread", "Variable[\"BreadOrder\"] == true"));
            bakery.dialogueEntries.Add(Entry(4, "Q_Chat", ""));
            database.conversations.Add(bakery);
            var greeting = new Conversation(2, "Greeting");
            greeting.dialogueEntries.Add(Entry(0, "START", "true"));
            database.conversations.Add(greeting);
            DialogueManager.databaseManager.defaultDatabase = null;
            DialogueManager.ResetDatabase();
            DialogueManager.AddDatabase(database);
            DialogueLua.SetVariable("BreadOrder", false);
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var current = Application.version;
            var watermark = 0;
            Messager.Message onBeta = (instigator) => watermark++;
            Messager.RegisterMessage("ShowBetaWatermark", onBeta);
            var logic = new GameObject("BetaCheck").AddComponent<CheckBetaVersionLogic>();
            var send = logic.gameObject.AddComponent<SendMessageAction>();
            send.MessageToSend = "ShowBetaWatermark";
            logic.OnBeta = new Callable[] { send };
            foreach (var version in new[] { current, "4.30.0b2" })
            {
                Application.version = version;
                logic.Execute();
                output.WriteLine($"version {version}: beta {BuildVersionDistinguisher.CheckIfVersionIsBeta()}, watermark shown {watermark}");
            }
            Application.version = current;
            Messager.RemoveMessage("ShowBetaWatermark", onBeta);

            output.WriteLine($"Bakery_Talk, no bread order: {ConversationConditionChecker.CheckAnySuccessQuestConversationCondition("Bakery_Talk")}");
            DialogueLua.SetVariable("BreadOrder", true);
            output.WriteLine($"Bakery_Talk, bread ordered: {ConversationConditionChecker.CheckAnySuccessQuestConversationCondition("Bakery_Talk")}");
            output.WriteLine($"Greeting (no In entry): {ConversationConditionChecker.CheckAnySuccessQuestConversationCondition("Greeting")}");
            output.WriteLine($"Unknown conversation: {ConversationConditionChecker.CheckAnySuccessQuestConversationCondition("Nobody_Talk")}");
            DialogueManager.ResetDatabase();
            return 0;
        }
    }
}
