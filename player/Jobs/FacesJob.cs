// Portrait faces set from a conversation. Anna talks with Ellie in the standard dialogue UI: panel 0 is the
// player's (a PlayerFaceController with face and hat images), panel 1 the others' (a FaceController). Anna's first line
// runs SetFace(Anna, Smile), Ellie's reply SetPlayerFace(Sad, Straw), Anna's last line SetFace(Anna, Angry), a face Anna
// has none of (the portrait stays, the face controller warns). The player picks Ellie's reply and continues after each
// line; each line prints the speaker, the line and its sequence, the panels' face and hat sprites and the warnings
// logged. After the talk a sequence runs SetFace(Nobody, Smile): no actor has that name (and no
// speaker stands in for it), so the command logs its error, printed.
using System.Collections.Generic;
using System.IO;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.Player
{
    public static class FacesJob
    {
        public static Image AnnaFace, EllieFace, EllieHat;

        static Sprite Picture(string name) { var s = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero); s.name = name; return s; }

        static Image Portrait(GameObject panel, string name) => UIJobs.Child(panel, name).AddComponent<Image>();

        static void Actor(string name, string actor, string[] faces, string[] hats)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            var da = go.AddComponent<DialogueActor>();
            da.actor = actor;
            da.standardDialogueUISettings.faceInfo = new FaceInfo { faces = System.Array.ConvertAll(faces, Picture), hats = System.Array.ConvertAll(hats, Picture) };
            go.SetActive(true);
        }

        public static void Setup()
        {
            Boot.Start(null, null);
            var database = ScriptableObject.CreateInstance<DialogueDatabase>();
            database.actors.Add(new PixelCrushers.DialogueSystem.Actor(71, "Ellie", true));
            database.actors.Add(new PixelCrushers.DialogueSystem.Actor(72, "Anna"));
            var talk = new Conversation(71, "Anna_Faces", 71, 72);
            talk.dialogueEntries.Add(new DialogueEntry(71, 0, 71, 72, "") { Title = "START" });
            talk.dialogueEntries.Add(new DialogueEntry(71, 1, 72, 71, "I baked a pie for you!", "SetFace(Anna, Smile)"));
            talk.dialogueEntries.Add(new DialogueEntry(71, 2, 71, 72, "I can't eat pie...", "SetPlayerFace(Sad, Straw)"));
            talk.dialogueEntries.Add(new DialogueEntry(71, 3, 72, 71, "Oh. More for me, then.", "SetFace(Anna, Angry)"));
            for (int i = 0; i < 3; i++)
                talk.dialogueEntries[i].outgoingLinks.Add(new Link { originConversationID = 71, originDialogueID = i, destinationConversationID = 71, destinationDialogueID = i + 1 });
            database.conversations.Add(talk);

            var dialogue = new GameObject("Dialogue Manager");
            dialogue.SetActive(false);
            var controller = dialogue.AddComponent<DialogueSystemController>();
            var ui = UIJobs.Child(dialogue, "Dialogue UI").AddComponent<StandardDialogueUI>();
            controller.dialogueUIComponent = ui;
            var playerPanel = UIJobs.Child(ui.gameObject, "Subtitle Panel 0");
            EllieFace = Portrait(playerPanel, "Face");
            EllieHat = Portrait(playerPanel, "Hat");
            UIJobs.Add<PlayerFaceController>(playerPanel, "_faceImage", EllieFace, "_hatImage", EllieHat);
            var npcPanel = UIJobs.Child(ui.gameObject, "Subtitle Panel 1");
            AnnaFace = Portrait(npcPanel, "Face");
            UIJobs.Add<FaceController>(npcPanel, "_faceImage", AnnaFace);
            ui.conversationUIElements.subtitlePanels = new[] { playerPanel.AddComponent<StandardUISubtitlePanel>(), npcPanel.AddComponent<StandardUISubtitlePanel>() };
            dialogue.SetActive(true);
            DialogueManager.databaseManager.defaultDatabase = null;
            DialogueManager.ResetDatabase();
            DialogueManager.AddDatabase(database);

            Actor("Ellie", "Player", new[] { "Calm", "Sad" }, new[] { "Straw", "Witch" });
            Actor("Anna", "Anna", new[] { "Calm", "Smile" }, new string[0]);
        }

        public static string State()
        {
            string Name(Image image) => image.sprite ? image.sprite.name : "none";
            return $"Anna's face {Name(AnnaFace)}; Ellie's face {Name(EllieFace)}, hat {(EllieHat.enabled ? Name(EllieHat) : "none")}";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var errors = new List<string>();
            var warnings = new List<string>();
            void OnLog(string message, string stack, LogType type) { if (type == LogType.Error) errors.Add(message); else if (type == LogType.Warning) warnings.Add(message); }
            Application.logMessageReceived += OnLog;
            try
            {
                DialogueManager.StartConversation("Anna_Faces", GameObject.Find("Ellie").transform, GameObject.Find("Anna").transform);
                var ui = DialogueManager.standardDialogueUI;
                for (int i = 0; i < 6 && DialogueManager.isConversationActive; i++)
                {
                    PlayerLoopRunner.RunSeconds(0.5f);
                    // Ellie's reply is the player's pick.
                    if (ui.currentResponses != null) { ui.SelectResponse(0); continue; }
                    var line = DialogueManager.currentConversationState?.subtitle;
                    output.WriteLine($"{line?.speakerInfo?.Name}: \"{line?.formattedText.text}\" [{line?.sequence}]: {State()}" +
                        (warnings.Count > 0 ? $"; warnings: {string.Join(", ", warnings)}" : ""));
                    warnings.Clear();
                    DialogueManager.instance.OnConversationContinue(null);
                }
                errors.Clear();
                SequencerJobs.Play("SetFace(Nobody, Smile)");
                output.WriteLine($"SetFace(Nobody, Smile): {State()}; errors: {string.Join(", ", errors)}");
            }
            finally { Application.logMessageReceived -= OnLog; }
            return 0;
        }
    }
}
