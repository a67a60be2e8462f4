// Collect keywords and ask NPCs about them. A keyword given from dialogue through its popup is acquired once
// the popup is confirmed (Lua Keyword[name].Acquired, acquisition date); the keyword list shows the acquired ones of a
// category; a conversation line's Lua gives keywords (GiveKeyword, once each) and takes one back (RemoveKeyword); asking
// a related NPC records the contact (others are not recorded); the metadata is saved and loaded back. Then the dialogue
// screen's keyword panel (KeywordController, a KeywordScrollView of KeywordCells a category), opened by Anna's line
// with ShowKeyword(): the cursor and the category move, a picked keyword jumps to her conversation about it (her general
// one where she has none), and cancelling goes to her conversation's end.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameplayIngredients;
using PixelCrushers.DialogueSystem;
using TalviNex.Time;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace TalviNex.Player
{
    public static class KeywordJob
    {
        /// <summary>
        /// Registers the "name (keyword)" text under the Keyword table, builds a KeywordData asset
        /// keyed by name with an empty description and one RelatedActor per id, and registers it at
        /// "KeywordData/&lt;name&gt;". The path is unregistered first, so a second call for the
        /// same name, as KeywordNotesJob.Setup makes with other categories, starts from an empty
        /// slot.
        /// </summary>
        public static KeywordData Data(int id, string name, KeywordCategory category, params int[] relatedActors)
        {
            LocalizationSettings.RegisterString("Keyword", name, name + " (keyword)");
            var data = Rows.Asset<KeywordData>(name, "Id", id, "Category", category, "Name", new LocalizedString("Keyword", name),
                "Description", new LocalizedString(), "RelatedActors", relatedActors.Select(a => (object)new KeywordData.RelatedActor { ActorId = a }).ToArray());
            Resources.Unregister("KeywordData/" + name);
            Resources.Register("KeywordData/" + name, data);
            return data;
        }

        public static List<string> Run()
        {
            // This comes before the GiveKeywordWithPopup sequence below, which shows a
            // KeywordPopup.
            SequencerJobs.PopupPrefab<KeywordPopup>(null);
            // Ids 1 to 3 must match the dialogue database's keywords added further down. OldMap's
            // related actor 5 is the one asked about it later, and actor 9 is unrelated.
            Data(1, "Moonstone", KeywordCategory.Keyword);
            Data(2, "OldMap", KeywordCategory.Keyword, 5);
            Data(3, "Festival", KeywordCategory.Content);
            // Boot.Start runs before Manager.Get<KeywordManager> and the saver lookup, which
            // depend on what it sets up.
            Boot.Start(null, null);
            UIJobs.InputMaps("Gameplay", "UI");
            // The clock is fixed at day 7, 9:00, so acquisition and removal dates print as that
            // moment.
            TimeManager.SetCurrentTime(new GameDateTime(1000, 3, 7, 9, 0));
            var database = ScriptableObject.CreateInstance<DialogueDatabase>();
            database.keywords.AddRange(new[] { new Keyword(1, "Moonstone"), new Keyword(2, "OldMap"), new Keyword(3, "Festival") });
            DialogueManager.databaseManager.defaultDatabase = database;
            // ResetDatabase loads the database just assigned, so the Lua Keyword table and the
            // metadata below see the three keywords.
            DialogueManager.ResetDatabase();
            var keywords = Manager.Get<KeywordManager>();
            keywords.InitializeKeywordMetadata();
            int acquiredEvents = 0;
            // Counts OnAcquired firings, so the later printouts can show whether the confirm and
            // each GiveKeyword raised one.
            keywords.OnAcquired += _ => acquiredEvents++;
            var lines = new List<string>();
            // Lists the display names of the acquired keywords of one category, via
            // GetKeywordViewDataList.
            string List(KeywordCategory category) => $"{category} list [{string.Join(", ", keywords.GetKeywordViewDataList(category).Select(v => v.Name))}]";

            var sequencer = new GameObject("Sequencer").AddComponent<Sequencer>();
            sequencer.PlaySequence("GiveKeywordWithPopup(OldMap)");
            // After 1.5 seconds without a confirm, the printout records whether the sequencer
            // command is still waiting and whether OldMap already counts as acquired.
            PlayerLoopRunner.RunSeconds(1.5f);
            lines.Add($"GiveKeywordWithPopup(OldMap): popup shows '{string.Join(" | ", Program.ScreenTexts())}', {(sequencer.isPlaying ? "still running" : "done")}; acquired {keywords.IsAcquired("OldMap")}");
            // Confirms the popup; the next 1.5 seconds let the sequence finish.
            SequencerJobs.Submit();
            PlayerLoopRunner.RunSeconds(1.5f);
            // Reads acquisition by id (2) and through the Lua Keyword table, and converts the
            // stored AcquiredDate back to a GameDateTime.
            lines.Add($"confirmed: {(sequencer.isPlaying ? "still running" : "done")}; acquired {keywords.IsAcquired(2)} (Lua {Lua.Run("return Keyword[\"OldMap\"].Acquired").AsBool}) " +
                $"on {new GameDateTime(keywords.GetKeywordMetadata(2).AcquiredDate)}; events {acquiredEvents}");
            // The dialogue's Lua gives Moonstone twice and Festival.
            DialogueCommandsJob.Manager();
            DialogueCommandsJob.Say("", "GiveKeyword('Moonstone'); GiveKeyword('Moonstone'); GiveKeyword('Festival')");
            // Moonstone is a Keyword-category entry and Festival a Content one, so each shows in a
            // different list. The event count tells whether the repeated GiveKeyword fired again.
            lines.Add($"Lua GiveKeyword Moonstone twice, Festival: events {acquiredEvents}; {List(KeywordCategory.Keyword)}; {List(KeywordCategory.Content)}");
            // The three calls run in order: the related actor 5, the same actor again, then the
            // unrelated actor 9. The contact list and Updated flag printed after them show which
            // of the calls were recorded.
            lines.Add($"ask actor 5 about OldMap: {keywords.TryUpdateKeywordMetadata(2, 5)}, again: {keywords.TryUpdateKeywordMetadata(2, 5)}; actor 9: {keywords.TryUpdateKeywordMetadata(2, 9)}; " +
                $"contacts [{string.Join(", ", keywords.GetKeywordMetadata(2).ContactActors)}], updated {keywords.GetKeywordMetadata(2).Updated}");
            DialogueCommandsJob.Say("", "RemoveKeyword('Moonstone')");
            DialogueCommandsJob.Done(lines);
            // UnacquiredDate is printed as a GameDateTime under the same fixed clock.
            lines.Add($"Lua RemoveKeyword Moonstone: {List(KeywordCategory.Keyword)}; removed on {new GameDateTime(keywords.GetKeywordMetadata(1).UnacquiredDate)}");

            // The saver is looked up in the scene, and its Save and Load are run through
            // GlobalVariablesJob.Run.
            var saver = Object.FindObjectOfType<KeywordSaver>();
            GlobalVariablesJob.Run(saver.Save());
            // Metadata is wiped between save and load, so the contacts printed after Load can only
            // come from the saved data.
            keywords.InitializeKeywordMetadata();
            lines.Add($"metadata reset: OldMap contacts [{string.Join(", ", keywords.GetKeywordMetadata(2).ContactActors)}]");
            GlobalVariablesJob.Run(saver.Load());
            var loaded = keywords.GetKeywordMetadata(2);
            lines.Add($"loaded: OldMap contacts [{string.Join(", ", loaded.ContactActors)}], updated {loaded.Updated}, acquired on {new GameDateTime(loaded.AcquiredDate)}");
            // The panel scenario is appended after the metadata lines and reuses the same keyword
            // state.
            lines.AddRange(Panel());
            return DialogueCommandsJob.Done(lines);
        }

        /// <summary>The dialogue screen's keyword panel (KeywordController over a scroll view of KeywordCells a category),
        /// opened by a line of Anna's (actor 5) with ShowKeyword(); the panel's input moves the cursor and the category,
        /// then picks a keyword (her conversation about it, else her general one) or cancels (her "End" line).</summary>
        static List<string> Panel()
        {
            // The category titles get real text so Shown can find "Keywords" or "Contents" among
            // the screen texts.
            LocalizationSettings.RegisterString("UI", "Keyword.Keywords", "Keywords");
            LocalizationSettings.RegisterString("UI", "Keyword.Contents", "Contents");
            var manager = DialogueCommandsJob.Manager();
            // Moonstone was taken back in Run, so it is given again before the panel lists it.
            DialogueCommandsJob.Say("", "GiveKeyword('Moonstone')");
            var cell = Player.Setup.Prefab("UI/KeywordCell", go => Player.Setup.Fill(go.AddComponent<KeywordCell>(), 1));
            var screen = Player.Setup.Obj("Dialogue UI", manager.transform, typeof(Canvas));
            // The screen stays inactive while it is assembled, so its components only wake at the
            // SetActive(true) below, once every field is set.
            screen.SetActive(false);
            var border = Player.Setup.Obj("Border", screen.transform).GetComponent<RectTransform>();
            border.sizeDelta = new Vector2(1920, 1080);
            UIJobs.Add<TalviNex.ViewportBorder>(screen, "_borderTransform", border);
            screen.AddComponent<StandardDialogueUI>();
            var root = Player.Setup.Obj("Keywords", screen.transform);
            var panel = Player.Setup.Obj("KeywordPanel", root.transform);
            // Builds one inactive scroll view per category, using the shared cell prefab and the
            // category's localized title.
            KeywordScrollView List(KeywordCategory category, string name)
            {
                var list = Player.Setup.Obj(category.ToString(), panel.transform, typeof(CanvasGroup));
                list.SetActive(false);
                return (KeywordScrollView)Player.Setup.Fill(UIJobs.Add<KeywordScrollView>(list, "cellPrefab", cell, "_keywordCategory", category,
                    "_categoryName", new LocalizedString("UI", "Keyword." + name), "_nothingKeywordName", new LocalizedString("UI", "Keyword.Nothing")), 1);
            }
            // Two dot images, one per category list, whose sprite names Shown prints.
            var dots = new[] { Player.Setup.Add<UnityEngine.UI.Image>(root.transform, "Dot1"), Player.Setup.Add<UnityEngine.UI.Image>(root.transform, "Dot2") };
            // The list order here, Keyword then Content, is the order MoveCategory steps through.
            var controller = (KeywordController)Player.Setup.Fill(UIJobs.Add<KeywordController>(root, "_keywordCircularLists", new[] { List(KeywordCategory.Keyword, "Keywords"), List(KeywordCategory.Content, "Contents") },
                "_keywordPanel", panel, "_dotIndicators", dots, "_selectedDotSprite", new Sprite { name = "Selected" }, "_deselectedDotSprite", new Sprite { name = "Deselected" },
                "_focusAnimators", new AnimatorTriggerSetter[0], "_unfocusAnimators", new AnimatorTriggerSetter[0]), 1);
            // The DialogueController on the screen gets the keyword controller, linking the
            // dialogue to the panel.
            UIJobs.Add<DialogueController>(screen, "_keywordController", controller);
            screen.SetActive(true);
            PlayerLoopRunner.RunFrames(6);

            // Anna's lines: the question (which opens the panel), her answers, and the end.
            var database = ScriptableObject.CreateInstance<DialogueDatabase>();
            database.actors.AddRange(new[] { new Actor(1, "Ellie", true), new Actor(5, "Anna") });
            // Builds Anna's conversation (actor 5 speaking to 1): a START root linked to entry 1.
            // Only with a second text does entry 1 get ShowKeyword() and an entry 2 titled "End".
            // A nonzero keyword also sets the Target field to 5 and the Keyword field to that id.
            Conversation Talk(int id, string title, int keyword, params string[] texts)
            {
                var conversation = new Conversation(id, title, 5, 1);
                if (keyword != 0) { Field.SetValue(conversation.fields, "Target", "5", FieldType.Number); Field.SetValue(conversation.fields, "Keyword", keyword.ToString(), FieldType.Number); }
                var start = new DialogueEntry(id, 0, 5, 1, "") { isRoot = true, Title = "START" };
                start.outgoingLinks.Add(new Link(id, 0, id, 1));
                conversation.dialogueEntries.Add(start);
                conversation.dialogueEntries.Add(new DialogueEntry(id, 1, 5, 1, texts[0], texts.Length > 1 ? "ShowKeyword()" : ""));
                if (texts.Length > 1) conversation.dialogueEntries.Add(new DialogueEntry(id, 2, 5, 1, texts[1]) { Title = "End" });
                return conversation;
            }
            // Anna_Ask opens the panel. Anna_OldMap is tied to keyword 2. Anna_Keywords carries
            // Keyword -1, the conversation the header calls her general one.
            database.conversations.AddRange(new[] { Talk(7001, "Anna_Ask", 0, "What do you want to know?", "See you."),
                Talk(7002, "Anna_OldMap", 2, "The old map leads to the lake."), Talk(7003, "Anna_Keywords", -1, "I know nothing about that.") });
            DialogueManager.AddDatabase(database);
            var lines = new List<string>();
            string Line() => DialogueManager.isConversationActive ? $"Anna says '{DialogueManager.currentConversationState.subtitle.formattedText.text}'" : "conversation over";
            // Reports the panel's title, its cells' names, the selected keyword, the dot sprite
            // names and whether the left and right arrows are active.
            string Shown() => !controller.IsOpened ? "panel closed" : $"panel '{Program.ScreenTexts().FirstOrDefault(t => t == "Keywords" || t == "Contents")}' " +
                $"[{string.Join(", ", controller.CurrentKeywordList.GetComponentsInChildren<KeywordCell>().Select(c => ((TMPro.TMP_Text)Player.Setup.Get(c, "_name")).text))}], " +
                $"on {controller.CurrentKeywordList.Selected.Name}, dots {string.Join(" ", dots.Select(d => d.sprite.name))}, arrows {Player.Setup.Get(controller, "_leftArrowObject") is GameObject l && l.activeSelf}/{Player.Setup.Get(controller, "_rightArrowObject") is GameObject r && r.activeSelf}";
            // Each scenario starts Anna_Ask afresh, records the state before and after the input,
            // and stops the conversation so the next one starts clean.
            void Ask(string what, System.Action input)
            {
                DialogueManager.StartConversation("Anna_Ask");
                PlayerLoopRunner.RunFrames(3);
                lines.Add($"{Line()}: {Shown()}");
                input();
                PlayerLoopRunner.RunFrames(3);
                lines.Add($"{what}: {Shown()}; {Line()}");
                manager.StopConversation();
            }
            Ask("down, pick", () => { controller.MoveOneUnit(1); lines.Add($"down: {Shown()}"); controller.Select(); });
            // Two steps right with only two category lists; the printout records where the panel
            // lands.
            Ask("right twice, pick", () => { controller.MoveCategory(1); controller.MoveCategory(1); lines.Add($"right twice: {Shown()}"); controller.Select(); });
            Ask("cancel", () => controller.Cancel());
            // With OldMap taken back, the last scenario shows the lists as they stand after
            // removal.
            DialogueCommandsJob.Say("", "RemoveKeyword('OldMap')");
            Ask("OldMap taken back, left", () => controller.MoveCategory(-1));
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
