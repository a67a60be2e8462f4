// The save browser and the save progress panel. Each save opens "SaveProgress" on the default root
// (the icon shows, the game pauses) and closes it when done; the loader then reads the saves newest first, the first
// batch before its callback and the next batch in the background, behind a loading panel.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameplayIngredients;
using TalviNex.Save.Utility;
using TalviNex.Time;
using TMPro;
using UnityEngine;

namespace TalviNex.Player
{
    public static class SaveBrowserJob
    {
        /// <summary>
        /// Stays null until the boot callback in Setup has run, and Load uses it without a check.
        /// </summary>
        public static SaveSlotDataLoader Loader;

        /// <summary>
        /// Builds the SaveProgressPanel prefab first, because the boot callback registers it under
        /// the id "SaveProgress". The boot callback also creates the loader that Load drives.
        /// </summary>
        public static void Setup()
        {
            TitleScene.Assets();
            var panel = TalviNex.Player.Setup.Prefab("SaveProgressPanel", go =>
            {
                var animator = go.AddComponent<Animator>();
                animator.runtimeAnimatorController = new RuntimeAnimatorController();
                var ui = UIJobs.Add<SaveProgressUI>(go, "_canvasGroup", go.AddComponent<CanvasGroup>(), "_iconAnimator", animator,
                    "_text", UIJobs.Child(go, "Saving").AddComponent<TextMeshProUGUI>());
                UIJobs.Add<SaveProgressUIController>(go, "_saveProgressUI", ui);
            });
            Boot.Start("Village", _ =>
            {
                var root = new GameObject("DefaultUI");
                // The root is kept inactive while its fields are set. This way RootUI's
                // Awake/OnEnable only runs once _id and _uiTemplates are filled.
                root.SetActive(false);
                var template = Rows.Make(Rows.Nested(typeof(RootUI), "UITemplate"), "Id", "SaveProgress", "Prefab", panel);
                // UITemplate is reached only by reflection, so the list is made as List<> of the
                // template's runtime type. The field then receives a list of its exact element
                // type.
                var templates = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(template.GetType()));
                templates.Add(template);
                UIJobs.Add<RootUI>(root, "_id", "DefaultUI", "_uiTemplates", templates);
                root.SetActive(true);
                var loader = new GameObject("SaveSlotDataLoader");
                // _initialCount 2 limits the first batch to two saves. The "Loading" child is the
                // panel that Load watches.
                Loader = UIJobs.Add<SaveSlotDataLoader>(loader, "_initialCount", 2, "_loadingPanel", UIJobs.Child(loader, "Loading"));
            });
        }

        public static string Save(int day)
        {
            // Day is used as the day of month 3 in year 1000 at 9:30, so each save carries a
            // different in-game time. For example, day 2 gives 1000-3-2 9:30.
            TimeManager.SetCurrentTime(new GameDateTime(1000, 3, day, 9, 30, 0));
            var saving = "";
            System.Action record = () => saving = $"progress open {UIManager.GetRootUI("DefaultUI").IsOpened("SaveProgress")}, paused {PauseController.IsInputPaused}";
            // Subscribed only around this one SaveSession call and removed with the same delegate
            // instance, so later saves leave the recorded text alone. The handler captures the
            // panel and pause state at the moment the save begins.
            CurrentGameSessionSaver.OnBeforeSaveSession += record;
            Manager.Get<CurrentGameSessionSaver>().SaveSession(SaveFileNameCreator.GetFullSaveFilePathAsNew(), out _);
            CurrentGameSessionSaver.OnBeforeSaveSession -= record;
            // Two seconds of frames let the save finish its work before the "after it" state is
            // read.
            PlayerLoopRunner.RunSeconds(2);
            System.Threading.Thread.Sleep(5);
            return $"save of day {day}: while saving {saving}; after it {UIManager.GetRootUI("DefaultUI").IsOpened("SaveProgress")}, paused {PauseController.IsInputPaused}";
        }

        /// <summary>Runs the loader; returns the callback's answer and the slot lines, with the loading panel's state.</summary>
        public static List<string> Load()
        {
            // Null means the callback has not yet been called, which is different from a callback
            // answer of false.
            bool? found = null;
            var lines = new List<string>();
            Loader.StartCoroutine(Loader.LoadSaveSlotData(ok =>
            {
                found = ok;
                if (ok) lines.Add("first batch: " + Slots());
            }));
            // Waits for both the callback and the loading panel going inactive, with 600 as the
            // limit of the wait.
            PlayerLoopRunner.RunUntil(() => found != null && !Loader.transform.Find("Loading").gameObject.activeSelf, 600);
            // Inserted at index 0 so the summary comes before the "first batch" line, which the
            // callback may already have added.
            lines.Insert(0, $"saves found {found}, loading panel {Loader.transform.Find("Loading").gameObject.activeSelf}");
            if (found == true) lines.Add("after the preload: " + Slots());
            return lines;
        }

        /// <summary>
        /// Reports each slot in one of three states. A slot with no SaveFilePath prints as "not
        /// read", a slot without metadata prints as "no metadata", and any other slot prints its
        /// in-game time and version.
        /// </summary>
        static string Slots() => string.Join(" | ", Loader.SlotData.Select((s, i) => s.SaveFilePath == null ? $"{i}: not read"
            : s.IsMetadataUnavailable ? $"{i}: no metadata" : $"{i}: {s.InGameTime}, version {s.Version}"));

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // Loads once before any save exists, then saves on days 1 to 3 and loads again.
            foreach (var line in Load()) output.WriteLine("no saves: " + line);
            for (int day = 1; day <= 3; day++) output.WriteLine(Save(day));
            foreach (var line in Load()) output.WriteLine(line);
            return 0;
        }
    }
}
