// Conversation tasks: a villager's graph starts its greeting with a tag (the graph's conversation tag set while
// it runs) and waits until the conversation ends; the player reads the lines and continues; a conversation started
// without waiting lets the graph on at once.
using System.IO;
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using PixelCrushers.DialogueSystem;
using TalviNex.NodeCanvas;
using UnityEngine;
using static TalviNex.Player.Graphs;

namespace TalviNex.Player
{
    public static class ConversationTasksJob
    {
        public static GameObject Baker;

        /// <summary>
        /// Builds one node of conversation 1, spoken by actor 1 to actor 2, with the given text as
        /// both title and line; each id in links becomes an outgoing link inside the same
        /// conversation, so a node with no links ends it.
        /// </summary>
        static DialogueEntry Entry(int id, string text, params int[] links)
        {
            var entry = new DialogueEntry(1, id, 1, 2, text) { Title = text, DialogueText = text };
            foreach (var link in links) entry.outgoingLinks.Add(new Link { originConversationID = 1, originDialogueID = id, destinationConversationID = 1, destinationDialogueID = link });
            return entry;
        }

        /// <summary>
        /// Boots the game, then makes a database with the single conversation "Baker_Greeting",
        /// chained START (0) to 1 to 2.
        /// </summary>
        public static void Setup()
        {
            Boot.Start(null, null);
            var database = ScriptableObject.CreateInstance<DialogueDatabase>();
            var greeting = new Conversation(1, "Baker_Greeting");
            greeting.dialogueEntries.Add(Entry(0, "START", 1));
            greeting.dialogueEntries.Add(Entry(1, "Morning! Fresh bread today.", 2));
            greeting.dialogueEntries.Add(Entry(2, "Come again."));
            database.conversations.Add(greeting);
            var dialogue = new GameObject("Dialogue Manager");
            // The manager stays inactive until its controller has a dialogue UI, so the
            // controller's startup on activation already has that UI assigned.
            dialogue.SetActive(false);
            var controller = dialogue.AddComponent<DialogueSystemController>();
            var panel = new GameObject("Dialogue UI");
            panel.transform.SetParent(dialogue.transform);
            controller.dialogueUIComponent = panel.AddComponent<StandardDialogueUI>();
            dialogue.SetActive(true);
            // The default database is cleared before the reset, and the new database is added
            // after it, so "Baker_Greeting" is looked up in the database built here.
            DialogueManager.databaseManager.defaultDatabase = null;
            DialogueManager.ResetDatabase();
            DialogueManager.AddDatabase(database);
            Baker = new GameObject("Baker");
        }

        /// <summary>
        /// The tag shows as empty quotes when the blackboard has no _currentConversationTag
        /// variable or its value is null.
        /// </summary>
        public static string State(FSMOwner owner) => $"graph {(owner.isRunning ? "waits" : "done")}, tag '{(owner.blackboard.GetVariable("_currentConversationTag")?.value ?? "")}', " +
            $"conversation {(DialogueManager.isConversationActive ? "active" : "over")}";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var owner = Start(Baker, new object[0], Fsm(new StartConversationWithTag { ConversationTitle = "Baker_Greeting", ConversationTag = "Morning" }));
            PlayerLoopRunner.RunSeconds(1);
            output.WriteLine("started: " + State(owner));
            // Continues at most four times and stops as soon as the conversation is over, so a
            // conversation that never ends cannot hold the loop.
            for (int i = 1; DialogueManager.isConversationActive && i < 5; i++)
            {
                DialogueManager.instance.OnConversationContinue(null);
                PlayerLoopRunner.RunSeconds(1);
                output.WriteLine($"continue {i}: " + State(owner));
            }
            // Another object starts the same conversation with WaitUntilFinish off; only two
            // frames pass before the check, so a graph already done shows it did not wait for the
            // conversation.
            var quick = Start(new GameObject("Shopkeeper"), new object[0], Fsm(new StartConversation { Title = "Baker_Greeting", WaitUntilFinish = false }));
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"not waiting: graph {(quick.isRunning ? "waits" : "done")}, conversation {(DialogueManager.isConversationActive ? "active" : "over")}");
            return 0;
        }
    }
}
