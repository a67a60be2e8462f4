// Job 7 (042): collect keywords and ask NPCs about them. A keyword given from dialogue through its popup is acquired once
// the popup is confirmed (Lua Keyword[name].Acquired, acquisition date); the keyword list shows the acquired ones of a
// category; a conversation line's Lua gives keywords (GiveKeyword, once each) and takes one back (RemoveKeyword); asking
// a related NPC records the contact (others are not recorded); the metadata is saved and loaded back.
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
            SequencerJobs.PopupPrefab<KeywordPopup>(null);
            Data(1, "Moonstone", KeywordCategory.Keyword);
            Data(2, "OldMap", KeywordCategory.Keyword, 5);
            Data(3, "Festival", KeywordCategory.Content);
            Boot.Start(null, null);
            UIJobs.InputMaps("Gameplay", "UI");
            TimeManager.SetCurrentTime(new GameDateTime(1000, 3, 7, 9, 0));
            var database = ScriptableObject.CreateInstance<DialogueDatabase>();
            database.keywords.AddRange(new[] { new Keyword(1, "Moonstone"), new Keyword(2, "OldMap"), new Keyword(3, "Festival") });
            DialogueManager.databaseManager.defaultDatabase = database;
            DialogueManager.ResetDatabase();
            var keywords = Manager.Get<KeywordManager>();
            keywords.InitializeKeywordMetadata();
            int acquiredEvents = 0;
            keywords.OnAcquired += _ => acquiredEvents++;
            var lines = new List<string>();
            string List(KeywordCategory category) => $"{category} list [{string.Join(", ", keywords.GetKeywordViewDataList(category).Select(v => v.Name))}]";

            var sequencer = new GameObject("Sequencer").AddComponent<Sequencer>();
            sequencer.PlaySequence("GiveKeywordWithPopup(OldMap)");
            PlayerLoopRunner.RunSeconds(1.5f);
            lines.Add($"GiveKeywordWithPopup(OldMap): popup shows '{string.Join(" | ", Program.ScreenTexts())}', {(sequencer.isPlaying ? "still running" : "done")}; acquired {keywords.IsAcquired("OldMap")}");
            SequencerJobs.Submit();
            PlayerLoopRunner.RunSeconds(1.5f);
            lines.Add($"confirmed: {(sequencer.isPlaying ? "still running" : "done")}; acquired {keywords.IsAcquired(2)} (Lua {Lua.Run("return Keyword[\"OldMap\"].Acquired").AsBool}) " +
                $"on {new GameDateTime(keywords.GetKeywordMetadata(2).AcquiredDate)}; events {acquiredEvents}");
            // The dialogue's Lua gives Moonstone twice and Festival.
            DialogueCommandsJob.Manager();
            DialogueCommandsJob.Say("", "GiveKeyword('Moonstone'); GiveKeyword('Moonstone'); GiveKeyword('Festival')");
            lines.Add($"Lua GiveKeyword Moonstone twice, Festival: events {acquiredEvents}; {List(KeywordCategory.Keyword)}; {List(KeywordCategory.Content)}");
            lines.Add($"ask actor 5 about OldMap: {keywords.TryUpdateKeywordMetadata(2, 5)}, again: {keywords.TryUpdateKeywordMetadata(2, 5)}; actor 9: {keywords.TryUpdateKeywordMetadata(2, 9)}; " +
                $"contacts [{string.Join(", ", keywords.GetKeywordMetadata(2).ContactActors)}], updated {keywords.GetKeywordMetadata(2).Updated}");
            DialogueCommandsJob.Say("", "RemoveKeyword('Moonstone')");
            DialogueCommandsJob.Done(lines);
            lines.Add($"Lua RemoveKeyword Moonstone: {List(KeywordCategory.Keyword)}; removed on {new GameDateTime(keywords.GetKeywordMetadata(1).UnacquiredDate)}");

            var saver = Object.FindObjectOfType<KeywordSaver>();
            GlobalVariablesJob.Run(saver.Save());
            keywords.InitializeKeywordMetadata();
            lines.Add($"metadata reset: OldMap contacts [{string.Join(", ", keywords.GetKeywordMetadata(2).ContactActors)}]");
            GlobalVariablesJob.Run(saver.Load());
            var loaded = keywords.GetKeywordMetadata(2);
            lines.Add($"loaded: OldMap contacts [{string.Join(", ", loaded.ContactActors)}], updated {loaded.Updated}, acquired on {new GameDateTime(loaded.AcquiredDate)}");
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
