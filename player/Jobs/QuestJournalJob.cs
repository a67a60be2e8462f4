// The quest journal: the chapter list (MainQuestListContainerUIViewModel) shows each chapter as an
// accordion with its quests numbered "chapter-n." (content quests unnumbered, an empty content chapter with its empty
// label), a new mark while a quest's news is unread and the unread dot for quests with unread steps; the detail page
// (QuestDetailPageUIViewModel) shows a quest's title, synopsis and reward icons from the quest table (hidden until the
// quest succeeds), the HUD goal text of its active steps and its started steps numbered, the active one red, and opens
// scrolled to the top; the lock page (QuestLockPageUIViewModel) lists the unlock conditions, its image all-met or not.
// The journal's main/side category page that would feed these is not in the code; the job hands them the quests as
// their callers' models name them.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PixelCrushers;
using PixelCrushers.QuestMachine;
using TalviNex.Quest;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using TalviNex.UI.Quest.ViewModels;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

namespace TalviNex.Player
{
    /// <summary>
    /// Holds the three journal view models that Setup builds and Run drives, plus the bread quest
    /// asset they display; all four stay null until Setup has run.
    /// </summary>
    public static class QuestJournalJob
    {
        public static MainQuestListContainerUIViewModel Chapters;
        public static QuestDetailPageUIViewModel Detail;
        public static QuestLockPageUIViewModel Lock;
        public static PixelCrushers.QuestMachine.Quest Bread;

        /// <summary>
        /// Builds an object carrying a ListContainerUIView, gives that view an item template made
        /// from the named prefab path and shaped by the build callback, then adds the view model
        /// TViewModel wired to the view through its "_view" field. The model comes back through
        /// out, and the object is returned so callers can parent further children under it.
        /// </summary>
        static GameObject List<TViewModel>(Transform parent, string name, string template, System.Action<GameObject> build, out TViewModel model) where TViewModel : Component
        {
            var go = Player.Setup.Obj(name, parent, typeof(ListContainerUIView));
            Rows.Set(go.GetComponent<ListContainerUIView>(), "_listContainerItemTemplate", Player.Setup.Prefab(template, build));
            model = UIJobs.Add<TViewModel>(go, "_view", go.GetComponent<ListContainerUIView>());
            return go;
        }

        /// <summary>
        /// Creates a quest content asset of type T, fills in its body text only when it is a
        /// BodyTextQuestContent, and appends it to the node's content list for the given category
        /// in the Active state. The text therefore belongs to the node's active content, which is
        /// what the journal title and HUD goal lines draw on.
        /// </summary>
        static T Text<T>(string text, QuestNode node, QuestContentCategory category) where T : QuestContent
        {
            var content = ScriptableObject.CreateInstance<T>();
            if (content is BodyTextQuestContent body) body.bodyText = new StringField(text);
            node.GetStateInfo(QuestNodeState.Active).GetContentList(category).Add(content);
            return content;
        }

        public static void Setup()
        {
            // The quest table's row for the bread quest: its synopsis and gold and food rewards.
            var library = ScriptableObject.CreateInstance<UnityEngine.U2D.Animation.SpriteLibraryAsset>();
            // The pattern binds the new sprite to s, the assignment inside the condition names it,
            // and both branches of the conditional yield s. Each reward label therefore gets a
            // sprite named "GoldIcon" or "FoodIcon" under the "Reward" category.
            foreach (var reward in new[] { "Gold", "Food" }) library.AddCategoryLabel(Sprite.Create(null, new Rect(0, 0, 8, 8), Vector2.zero) is var s && (s.name = reward + "Icon") != null ? s : s, "Reward", reward);
            var row = ScriptableObject.CreateInstance<PixelCrushers.QuestMachine.Quest>();
            row.id = new StringField("Bread");
            var info = new QuestInfoTable.QuestInfo(row);
            LocalizationSettings.RegisterString("Quest", "Bread.Synopsis", "The baker needs flour");
            Rows.Set(info, "_synopsysText", new LocalizedString("Quest", "Bread.Synopsis"));
            Rows.Set(info, "_rewardTypes", new[] { QuestInfoTable.RewardType.Gold, QuestInfoTable.RewardType.Food });
            // Only the bread row goes into the quest table, so the detail page's synopsis and
            // reward icons can come from this one entry.
            Rows.Database(Rows.Asset<QuestInfoTable>("QuestInfoTable", "_spriteLibrary", library, "_questInfos", new[] { info }));
            // QuestReadJob.Setup runs only after the quest table is registered, and the bread
            // asset is fetched from QuestMachine only after that call.
            QuestReadJob.Setup();
            Bread = QuestMachine.GetQuestAsset("Bread");
            Bread.title = new StringField("Fresh bread");
            foreach (var (id, title, goal) in new[] { ("Buy", "Buy flour", "Buy 2 flour at Anna's"), ("Bake", "Bake the bread", "Bake at the oven") })
            {
                // First throws if no node has this id, so the quest asset must already hold "Buy"
                // and "Bake" nodes.
                var node = Bread.nodeList.First(n => n.id.value == id);
                Text<BodyTextQuestContent>(title, node, QuestContentCategory.Journal);
                Text<BodyTextQuestContent>(goal, node, QuestContentCategory.HUD);
                // The step holds until its Lua condition (Variable["Bread_<step>"]) is true.
                var condition = ScriptableObject.CreateInstance<PixelCrushers.QuestMachine.DialogueSystemSupport.LuaQuestCondition>();
                // For "Buy" this becomes Variable["Bread_Buy"] == true. The variable starts false
                // on the next line and Step sets it to true.
                condition.conditions = $"Variable[\"Bread_{id}\"] == true";
                node.conditionSet.conditionList.Add(condition);
                PixelCrushers.DialogueSystem.DialogueLua.SetVariable("Bread_" + id, false);
            }
            // Start leads to Buy, Buy to Bake, Bake to Success.
            for (var i = 0; i < Bread.nodeList.Count - 1; i++) Bread.nodeList[i].childIndexList = new List<int> { i + 1 };
            // Runs only once the nodes' content, conditions and links are all in place.
            Bread.SetRuntimeReferences();

            // Adds an EventSystem only when none is current, so an existing one is kept.
            if (!UnityEngine.EventSystems.EventSystem.current) UnityEngine.EventSystems.EventSystem.current = new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            var journal = new GameObject("Journal", typeof(RectTransform));
            journal.SetActive(false);
            // Each chapter row's template gets an item view model, a child
            // QuestItemContainerUIViewModel for the chapter's flags, and a nested quest list whose
            // rows are QuestSubListContainerItemUIViewModels; both are stored on the item before
            // it is filled.
            List(journal.transform, "Chapters", "UI/QuestChapter", chapter =>
            {
                var item = chapter.AddComponent<MainQuestListContainerItemUIViewModel>();
                var container = (QuestItemContainerUIViewModel)Player.Setup.Fill(Player.Setup.Obj("Chapter", chapter.transform).AddComponent<QuestItemContainerUIViewModel>(), 2);
                Rows.Set(item, "_questItemContainerViewModel", container);
                List(chapter.transform, "Quests", "UI/QuestChapterQuest", quest => Player.Setup.Fill(quest.AddComponent<QuestSubListContainerItemUIViewModel>(), 2), out QuestSubListContainerUIViewModel quests);
                Rows.Set(item, "_questSubListContainerViewModel", quests);
                Player.Setup.Fill(item, 1);
            }, out Chapters);
            var detail = Player.Setup.Obj("Detail", journal.transform, typeof(PageUIView));
            List(detail.transform, "Steps", "UI/QuestStep", step => Player.Setup.Fill(step.AddComponent<QuestNodeListContainerItemUIViewModel>(), 2), out QuestNodeListContainerUIViewModel steps);
            // Three reward slots are built, so at most three reward icons can appear on the detail
            // page.
            var rewards = new[] { "Reward1", "Reward2", "Reward3" }.Select(n => (ItemSlotUIView)Player.Setup.Fill(Player.Setup.Obj(n, detail.transform).AddComponent<ItemSlotUIView>(), 2)).ToArray();
            // The detail page's view model gets the step list and the reward slots through its
            // named fields.
            Detail = (QuestDetailPageUIViewModel)Player.Setup.Fill(UIJobs.Add<QuestDetailPageUIViewModel>(detail, "_view", detail.GetComponent<PageUIView>(),
                "_storyProgressionListContainerViewModel", steps, "_rewardItemSlotUIViews", rewards), 2);
            var lockPage = Player.Setup.Obj("Locked", journal.transform, typeof(PageUIView));
            List(lockPage.transform, "Conditions", "UI/QuestCondition", c => Player.Setup.Fill(c.AddComponent<QuestUnlockConditionListContainerItemUIViewModel>(), 2), out QuestUnlockConditionListContainerUIViewModel conditions);
            // The lock page's view model is wired to its condition list the same way.
            Lock = (QuestLockPageUIViewModel)Player.Setup.Fill(UIJobs.Add<QuestLockPageUIViewModel>(lockPage, "_view", lockPage.GetComponent<PageUIView>(), "_listContainerUIViewModel", conditions), 2);
            journal.SetActive(true);
        }

        static string On(GameObject go) => go.activeSelf ? "on" : "off";

        /// <summary>
        /// Produces one entry per chapter row, joined with "; ". Each entry is the chapter label,
        /// then " (new)", " (unread)" and " (empty)" for each flag set on the chapter's container,
        /// then the quest titles in brackets. A chapter with only IsNew set and two quests prints
        /// as "&lt;chapter&gt; (new) [&lt;title1&gt;, &lt;title2&gt;]".
        /// </summary>
        public static string ChapterList() => string.Join("; ", Chapters.GetComponentsInChildren<MainQuestListContainerItemUIViewModel>().Select(c =>
        {
            var container = (QuestItemContainerUIViewModel)Player.Setup.Get(c, "_questItemContainerViewModel");
            var quests = c.GetComponentsInChildren<QuestSubListContainerItemUIViewModel>().Select(q => ((TMP_Text)Player.Setup.Get(q, "_titleTextView")).text);
            return $"{((TMP_Text)Player.Setup.Get(c, "_chapterView")).text}{(container.IsNew ? " (new)" : "")}{(container.IsUnread ? " (unread)" : "")}" +
                $"{(container.UseEmptyLabel ? " (empty)" : "")} [{string.Join(", ", quests)}]";
        }));

        /// <summary>
        /// Each tuple becomes a chapter model that starts folded, with its own fresh
        /// ItemSelectedArgs. An empty quest array with content set to true is the empty content
        /// chapter of the first listing.
        /// </summary>
        public static void ShowChapters(params (string chapter, string index, bool content, PixelCrushers.QuestMachine.Quest[] quests)[] chapters) =>
            Chapters.SetData(chapters.Select(c => new MainQuestListContainerItemModel
            {
                Index = c.index, Chapter = c.chapter, Quests = c.quests.ToList(), IsContentQuest = c.content, IsFolded = true,
                ItemSelectedArgs = new ItemSelectedArgs(),
            }));

        /// <summary>
        /// Sets the step's Lua variable to true, then calls QuestCondition.CheckAll so the step's
        /// condition is evaluated at once instead of on a later check. "Buy" then "Bake" drives the
        /// quest through its steps.
        /// </summary>
        static void Step(string id)
        {
            PixelCrushers.DialogueSystem.DialogueLua.SetVariable("Bread_" + id, true);
            QuestCondition.CheckAll();
        }

        /// <summary>
        /// Reads the detail page back as text. It takes the name, synopsis and goal texts (the goal
        /// trimmed), the state of each reward slot that is still active, the title of each step
        /// row, and the vertical scroll position of the step list.
        /// </summary>
        public static string DetailPage()
        {
            string Text(string field) => ((TMP_Text)Player.Setup.Get(Detail, field)).text;
            var rewards = ((ItemSlotUIView[])Player.Setup.Get(Detail, "_rewardItemSlotUIViews")).Where(r => r.gameObject.activeSelf).Select(r => $"{r.State}");
            var steps = Detail.GetComponentsInChildren<QuestNodeListContainerItemUIViewModel>().Select(s => ((TMP_Text)Player.Setup.Get(s, "_titleTextLabelView")).text);
            // The goal text is trimmed before it is quoted, so padding around the HUD text doesn't
            // show up in the output.
            return $"'{Text("_nameTextView")}': '{Text("_descriptionTextView")}', rewards [{string.Join(", ", rewards)}], goal '{Text("_goalTextView").Trim()}', " +
                $"steps [{string.Join(", ", steps)}], scroll {((ScrollRect)Player.Setup.Get(Detail, "_storyProgressionScrollRectView")).verticalNormalizedPosition}";
        }

        public static List<string> Run()
        {
            Setup();
            var lines = new List<string>();
            // The quest is given before the chapter list is set, so the first listing sees it as
            // new.
            QuestMachine.GiveQuest("Bread");
            ShowChapters(("Chapter 1", "1", false, new[] { Bread }), ("Requests", "", true, new PixelCrushers.QuestMachine.Quest[0]));
            // One frame lets the list build its rows before they are read.
            PlayerLoopRunner.RunFrames(1);
            lines.Add("given: chapters " + ChapterList());
            // The journal's saver writes the active quest of the lowest category for the save browser's title.
            var journalSaver = Object.FindObjectOfType<QuestJournal>().gameObject.AddComponent<CurrentTopPriorityQuestTitleSaver>();
            Rows.Set(journalSaver, "_questJournal", Object.FindObjectOfType<QuestJournal>());
            FriendshipJob.Run(journalSaver.Save());
            // Reads back, under the key the saver writes, the title and category that were just
            // saved.
            TalviNex.Save.SaveFunction.Load("Player_Quest_Current_TopPriority_Title", out CurrentTopPriorityQuestData top);
            lines.Add($"saved top-priority quest: '{top.Title}' (category {top.QuestCategory})");
            // Clears the bread quest's flags before its first step completes, so the following
            // listing is the one labelled "read".
            QuestMetaDataManager.GetData("Bread").ClearFlags(Bread);
            Step("Buy");
            // Listed again without the empty content chapter, so this listing shows the bread
            // chapter alone.
            ShowChapters(("Chapter 1", "1", false, new[] { Bread }));
            PlayerLoopRunner.RunFrames(1);
            lines.Add("read, flour bought: chapters " + ChapterList());
            Detail.Open(new QuestDetailPageItemModel { QuestId = "Bread" });
            // Two frames pass before the page is read, so the opened page has been filled and
            // scrolled.
            PlayerLoopRunner.RunFrames(2);
            lines.Add("detail: " + DetailPage());
            // The page is closed before the last step and then opened again, so the second reading
            // shows the quest after it ends, with its state printed.
            Detail.Close();
            Step("Bake");
            Detail.Open(new QuestDetailPageItemModel { QuestId = "Bread" });
            PlayerLoopRunner.RunFrames(2);
            lines.Add($"finished ({QuestMachine.GetQuestState("Bread")}): " + DetailPage());
            Detail.Close();
            // The two unlock strings are registered before the condition models that refer to them
            // are opened.
            LocalizationSettings.RegisterString("Quest", "Unlock.Chapter1", "Finish chapter 1");
            LocalizationSettings.RegisterString("Quest", "Unlock.Bell", "Ring the bell");
            // The first condition is always met and the second follows met. The two passes differ
            // only in that second condition, so the printed image index can be compared between
            // "not all met" and "all met".
            foreach (var met in new[] { false, true })
            {
                Lock.Open(new List<QuestUnlockConditionListContainerItemModel> {
                    new QuestUnlockConditionListContainerItemModel { ConditionText = new LocalizedString("Quest", "Unlock.Chapter1"), IsUnlock = true },
                    new QuestUnlockConditionListContainerItemModel { ConditionText = new LocalizedString("Quest", "Unlock.Bell"), IsUnlock = met } });
                var rows = Lock.GetComponentsInChildren<QuestUnlockConditionListContainerItemUIViewModel>().Select(r =>
                    $"{((TMP_Text)Player.Setup.Get(r, "_conditionTextView")).text} {(((GameObject)Player.Setup.Get(r, "_unlockedMarkView")).activeSelf ? "met" : "not met")}");
                lines.Add($"lock page: [{string.Join(", ", rows)}], image {((IndexedImageUIViewModel)Player.Setup.Get(Lock, "_indexedImageViewModel")).Index}");
                Lock.Close();
                // One frame after Close lets the page settle before the next pass opens it again.
                PlayerLoopRunner.RunFrames(1);
            }
            return lines;
        }

        /// <summary>
        /// Ignores args and input, writes each line from Run, and always returns 0.
        /// </summary>
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
