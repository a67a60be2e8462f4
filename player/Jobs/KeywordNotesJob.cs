// The keyword notes: the journal (QuestPageUIViewModel) opened on its keyword page lists the acquired
// general keywords, oldest first (newest first after the sort toggle), new ones marked; the selected one fills the
// information panel, and the cursor leaving a keyword marks it read. With no keyword acquired the "no keyword" mark
// shows instead of the list.
using System.IO;
using System.Linq;
using GameplayIngredients;
using PixelCrushers.DialogueSystem;
using TalviNex.Time;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.FancyScrollView;
using TalviNex.UI.Quest.ViewModels;
using TalviNex.UI.Quest.Views;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex.Player
{
    public static class KeywordNotesJob
    {
        /// <summary>
        /// These statics are shared by Setup, State and Run, so Setup must run before the others.
        /// </summary>
        public static QuestPageUIViewModel Journal;
        public static KeywordListUIViewModel List;
        public static NoteKeywordUIViewModel Notes;
        public static KeywordInformationView Info;
        public static GameObject NoKeyword;

        public static void Setup()
        {
            // Here all three keywords are General and replace KeywordJob's categories under the
            // same names.
            KeywordJob.Data(1, "Moonstone", KeywordCategory.General);
            KeywordJob.Data(2, "OldMap", KeywordCategory.General, 5);
            KeywordJob.Data(3, "Festival", KeywordCategory.General);
            GlobalVariablesJob.Setup(GlobalVariablesJob.Variable(GlobalVariableData.Type.Boolean, true));
            UIJobs.InputMaps("Gameplay", "UI", "UI.Keyword");
            var database = ScriptableObject.CreateInstance<DialogueDatabase>();
            database.keywords.AddRange(new[] { new Keyword(1, "Moonstone"), new Keyword(2, "OldMap"), new Keyword(3, "Festival") });
            DialogueManager.databaseManager.defaultDatabase = database;
            DialogueManager.ResetDatabase();
            Manager.Get<KeywordManager>().InitializeKeywordMetadata();

            // The journal is built while inactive and only switched on at the end of Setup, after
            // every field is wired.
            var root = new GameObject("Journal", typeof(RectTransform));
            root.SetActive(false);
            var page = TalviNex.Player.Setup.Obj("KeywordPage", root.transform, typeof(PageUIView), typeof(CanvasGroup));
            var notes = TalviNex.Player.Setup.Obj("Notes", page.transform);
            Info = TalviNex.Player.Setup.Add<KeywordInformationView>(notes.transform, "Information");
            var listObject = TalviNex.Player.Setup.Obj("List", notes.transform, typeof(FancyScrollUIView));
            // Each list item is 200 by 20 inside a 200 by 100 list, and carries its scroll-item
            // view plus a KeywordListItemUIViewModel pointing at it.
            Rows.Set(listObject.GetComponent<FancyScrollUIView>(), "_itemPrefab", TalviNex.Player.Setup.Prefab("UI/KeywordListItem", cell =>
            {
                ((RectTransform)cell.transform).sizeDelta = new Vector2(200, 20);
                TalviNex.Player.Setup.Fill(cell.AddComponent<FancyScrollItemUIView>(), 3);
                TalviNex.Player.Setup.Fill(UIJobs.Add<KeywordListItemUIViewModel>(cell, "_view", cell.GetComponent<FancyScrollItemUIView>()), 3);
            }).GetComponent<FancyScrollItemUIView>());
            ((RectTransform)listObject.transform).sizeDelta = new Vector2(200, 100);
            Rows.Set(listObject.GetComponent<FancyScrollUIView>(), "cellContainer", listObject.transform);
            Rows.Set(listObject.GetComponent<FancyScrollView.Scroller>() ?? listObject.AddComponent<FancyScrollView.Scroller>(), "viewport", listObject.transform);
            Journal = UIJobs.Add<QuestPageUIViewModel>(root, "_view", root.AddComponent<QuestPageUIView>());
            // The list's view model is tied to the information view and the journal, which is how
            // a selection reaches the information panel.
            List = UIJobs.Add<KeywordListUIViewModel>(listObject, "_view", listObject.GetComponent<FancyScrollUIView>(), "_informationView", Info, "_questPageViewModel", Journal);
            NoKeyword = TalviNex.Player.Setup.Add<SelectableUiElement>(notes.transform, "NoKeyword").gameObject;
            // Notes own the list, the "no keyword" indicator and the information view, and they
            // are what SortToggle acts on.
            Notes = (NoteKeywordUIViewModel)TalviNex.Player.Setup.Fill(UIJobs.Add<NoteKeywordUIViewModel>(notes, "_keywordListUIViewModel", List, "_noKeywordIndicator", NoKeyword.GetComponent<SelectableUiElement>(),
                "_informationView", Info, "_ascendingKeyGuideText", new LocalizedString(), "_descendingKeyGuideText", new LocalizedString()), 2);
            // The keyword page reads global variable 4 as its feature-unlock flag, and is set
            // below as the journal's only page.
            var keywordPage = UIJobs.Add<KeywordPageUIViewModel>(page, "_view", page.GetComponent<PageUIView>(), "_canvasGroupView", page.GetComponent<CanvasGroup>(),
                "_featureUnlockGlobalVariableID", 4, "_titleText", new LocalizedString(), "_noteKeywordViewModel", Notes);
            Rows.Set(Journal, "_pages", new object[] { keywordPage });
            root.SetActive(true);
        }

        /// <summary>
        /// Sets the clock to the given day of month 3 before acquiring, so each keyword gets its
        /// own acquisition date. OldMap on day 7 is older than Moonstone on day 8.
        /// </summary>
        public static void Acquire(string keyword, int day)
        {
            TimeManager.SetCurrentTime(new GameDateTime(1000, 3, day, 9, 0));
            Manager.Get<KeywordManager>().Acquire(keyword);
        }

        public static string State()
        {
            // Keeps active cells with non-empty text, orders them by item index, and marks the
            // selected one with ">" and a new one with "(new)".
            var cells = List.GetComponentsInChildren<KeywordListItemUIViewModel>().Where(c => c.gameObject.activeSelf && c.GetComponentInChildren<TextMeshProUGUI>(true)?.text is string t && t.Length > 0)
                .OrderBy(c => c.GetComponent<FancyScrollItemUIView>().Index).Select(c => (List.SelectedIndex == c.GetComponent<FancyScrollItemUIView>().Index ? ">" : "") + c.GetComponentInChildren<TextMeshProUGUI>(true).text
                    + (((GameObject)TalviNex.Player.Setup.Get(c, "_newIndicatorView")).activeSelf ? " (new)" : ""));
            var info = ((UnityEngine.Localization.Components.LocalizeStringEvent)TalviNex.Player.Setup.Get(Info, "_name")).GetComponent<TextMeshProUGUI>().text;
            // The information name is shown only while its content object is active; otherwise
            // "hidden" is printed.
            return $"list [{string.Join(", ", cells)}], information {(((GameObject)TalviNex.Player.Setup.Get(Info, "_contentObject")).activeSelf ? info : "hidden")}, no keyword mark {NoKeyword.activeSelf}";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            Journal.SetCurrentPage(ConsolidateQuestPageUIViewModel.CategoryPageType.Keyword);
            PlayerLoopRunner.RunSeconds(0.5f);
            output.WriteLine("nothing acquired: " + State());
            // The journal is closed before the acquisitions, so reopening the keyword page lists
            // the new keywords.
            Journal.GetComponent<QuestPageUIView>().Close();
            Acquire("OldMap", 7);
            Acquire("Moonstone", 8);
            Journal.SetCurrentPage(ConsolidateQuestPageUIViewModel.CategoryPageType.Keyword);
            PlayerLoopRunner.RunSeconds(0.5f);
            output.WriteLine("two acquired: " + State());
            // Index 1 is Moonstone in oldest-first order; moving there is the cursor leaving
            // OldMap.
            List.SelectedIndex = 1;
            PlayerLoopRunner.RunSeconds(0.5f);
            output.WriteLine("second selected: " + State());
            // SortToggle flips the order, so the list is expected newest first, Moonstone before
            // OldMap.
            Notes.SortToggle();
            PlayerLoopRunner.RunSeconds(0.5f);
            output.WriteLine("newest first: " + State());
            return 0;
        }
    }
}
