// Pick a story chapter. Selecting a chapter shows its title and summary; submitting one without a save
// file leaves the popup open; submitting one with a save closes the popup and loads that save (the game's clock
// comes back to the chapter's time).
using System;
using System.IO;
using TalviNex.Time;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.Localization.Settings;

namespace TalviNex.Player
{
    /// <summary>
    /// Builds a chapter-select popup scene and drives it with UI events to show what selecting and
    /// submitting chapters does. Setup registers the localized chapter strings and makes a real
    /// save at ChapterTime. It attaches that save's bytes to the first chapter, builds the canvas
    /// and popup prefabs, then boots a title scene with the clock set to an earlier day. Run shows
    /// the popup with Set and a callback that records the chosen chapter. It then sends select and
    /// submit events to the generated chapter elements by name, printing the popup state and the
    /// current day after each step, so Setup must have filled Set and the prefabs first.
    /// </summary>
    public static class ChapterSelectJob
    {
        /// <summary>
        /// The time stored in the first chapter's save; Setup later resets the clock to 1000/1/1,
        /// so a day of 1000/4/12 printed at the end shows that the save was loaded.
        /// </summary>
        public static readonly GameDateTime ChapterTime = new GameDateTime(1000, 4, 12, 8, 0, 0);
        /// <summary>
        /// Filled by Setup and passed to the popup in Run.
        /// </summary>
        public static ChapterSet Set;

        /// <summary>
        /// Creates a named child with a TextMeshPro text and a LocalizeStringEvent whose updated
        /// string is written to the text's "text" property by a persistent listener, so the label
        /// follows the localized value; the event is returned so callers can place it in a view's
        /// field.
        /// </summary>
        static LocalizeStringEvent Text(GameObject parent, string name)
        {
            var go = UIJobs.Child(parent, name);
            go.AddComponent<TextMeshProUGUI>();
            var text = go.AddComponent<LocalizeStringEvent>();
            text.OnUpdateString.AddPersistentListener(go.GetComponent<TextMeshProUGUI>(), "text");
            return text;
        }

        /// <summary>
        /// Boots a bare session and saves it; the returned string is read as a file path in Setup.
        /// </summary>
        static string MakeSave(GameDateTime time)
        {
            TitleScene.Assets();
            Boot.Start(null, null);
            // The clock is set before saving so the saved session carries this time.
            TimeManager.SetCurrentTime(time);
            return SaveJob.SaveSession();
        }

        public static void Setup()
        {
            // These keys in the "UI" table are the ones the chapters' LocalizedStrings refer to
            // below.
            foreach (var (key, text) in new[] { ("Ch1", "Chapter 1: The Old Forest"), ("Ch1.Summary", "Help the cats find the lost bell."),
                ("Ch2", "Chapter 2: Starsea Cave"), ("Ch2.Summary", "Coming soon.") })
                LocalizationSettings.RegisterString("UI", key, text);
            // The first chapter's save: a session saved at the chapter's time.
            var save = MakeSave(ChapterTime);
            // The save's bytes go into a fresh TextAsset's m_Bytes, so the chapter carries the
            // save's contents as an asset rather than a path.
            var saveFile = new TextAsset();
            Rows.Set(saveFile, "m_Bytes", File.ReadAllBytes(save));
            // Only the first chapter gets a _chapterSaveFile, so the second is the chapter
            // submitted without a save.
            Set = Rows.Asset<ChapterSet>("Chapters", "_chapters", new[] {
                Rows.Make<Chapter>("_title", new LocalizedString("UI", "Ch1"), "_description", new LocalizedString("UI", "Ch1.Summary"), "_chapterSaveFile", saveFile),
                Rows.Make<Chapter>("_title", new LocalizedString("UI", "Ch2"), "_description", new LocalizedString("UI", "Ch2.Summary")) });

            TalviNex.Player.Setup.Prefab("PopupCanvas/PopupCanvas", go => go.AddComponent<ViewportBorder>());
            TalviNex.Player.Setup.Prefab("DefaultPopupPrefabs/ChapterSelectPopup", go =>
            {
                var list = TalviNex.Player.Setup.Obj("Chapters", go.transform);
                list.AddComponent<ScrollRectEnsureVisible>();
                ChapterElementView first = null;
                // Three element views are built although Set has two chapters; they are named
                // Chapter0 to Chapter2, and Run addresses Chapter0 and Chapter1, so element i
                // stands for chapter i+1 in the output labels.
                for (int i = 0; i < 3; i++)
                {
                    var element = TalviNex.Player.Setup.Obj("Chapter" + i, list.transform);
                    var view = UIJobs.Add<ChapterElementView>(element, "_chapterNameText", Text(element, "Name"), "_chapterSummaryText", Text(element, "Summary"));
                    // Keeps the first view built, which becomes the popup's _firstSelection.
                    first ??= view;
                }
                var info = UIJobs.Child(go, "Information");
                var animator = go.AddComponent<Animator>();
                // The window animator gets an empty controller.
                animator.runtimeAnimatorController = new RuntimeAnimatorController();
                UIJobs.Add<ChapterSelectPopup>(go, "_id", "ChapterSelectPopup", "_windowAnimator", animator, "_onCloseStarted", new UnityEvent(),
                    "_onCompletelyClosed", new UnityEvent(), "_chapterViewParent", list.transform, "_firstSelection", first,
                    "_selectedChapterInformationView", UIJobs.Add<ChapterInformationView>(info, "_chapterNameText", Text(info, "Title"),
                        "_chapterDescriptionText", Text(info, "Description")));
            });
            // After the save exists, the title scene is booted again with a selected Start element
            // and the Gameplay and UI input maps, and the clock moves to 1000/1/1 6:00 so a later
            // load back to ChapterTime changes the printed day.
            TitleScene.Assets();
            Boot.Start("Title", _ => new GameObject("Start").AddComponent<SelectableUiElement>());
            UIJobs.InputMaps("Gameplay", "UI");
            EventSystem.current.SetSelectedGameObject(GameObject.Find("Start"));
            TimeManager.SetCurrentTime(new GameDateTime(1000, 1, 1, 6, 0, 0));
        }

        /// <summary>
        /// Selects the named object, delivers one event to it through ExecuteEvents, then runs 1.5
        /// s of the player loop so the popup's reaction has played out before the caller reads
        /// state.
        /// </summary>
        static void Send<T>(string target, ExecuteEvents.EventFunction<T> handler) where T : IEventSystemHandler
        {
            var go = GameObject.Find(target);
            EventSystem.current.SetSelectedGameObject(go);
            ExecuteEvents.Execute(go, new BaseEventData(EventSystem.current), handler);
            PlayerLoopRunner.RunSeconds(1.5f);
        }

        /// <summary>
        /// "popup closed" when no ChapterSelectPopup exists, otherwise the on-screen texts joined
        /// with " | ".
        /// </summary>
        public static string State() => UnityEngine.Object.FindObjectOfType<ChapterSelectPopup>() == null ? "popup closed" : "popup open: " + string.Join(" | ", Program.ScreenTexts());

        static string Day() => $"{TimeManager.CurrentTime.Year}/{TimeManager.CurrentTime.Month}/{TimeManager.CurrentTime.Day}";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            Chapter picked = null;
            // picked is set only by the popup's callback; if no chapter is ever chosen it stays
            // null and prints as "none".
            ChapterSelectPopup.Show(true, Set, chapter => picked = chapter);
            PlayerLoopRunner.RunSeconds(1.5f);
            output.WriteLine($"shown: {State()}; day {Day()}");
            // Chapter1 is the second element, hence the "chapter 2" labels.
            Send<ISelectHandler>("Chapter1", ExecuteEvents.selectHandler);
            output.WriteLine("chapter 2 selected: " + State());
            Send<ISubmitHandler>("Chapter1", ExecuteEvents.submitHandler);
            output.WriteLine("chapter 2 submitted: " + State());
            // Chapter0 is the chapter with the save; the extra 3 s give the load time to finish
            // before the day is read.
            Send<ISubmitHandler>("Chapter0", ExecuteEvents.submitHandler);
            PlayerLoopRunner.RunSeconds(3);
            output.WriteLine($"chapter 1 submitted: {State()}; picked {picked?.Title.GetLocalizedString() ?? "none"}; day {Day()}");
            return 0;
        }
    }
}
