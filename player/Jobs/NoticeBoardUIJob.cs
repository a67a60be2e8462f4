// Accept a quest from the notice board. The board in the world opens the default UI's
// 'NoticeBoard' page with a snapshot of the posts: each post is pinned to its slot, selecting one shows its author,
// title or quest title and, for a quest, the reward icons from the quest table; accepting a quest post runs the Lua
// GiveQuest(giver, quest), empties the slot and takes the post off the board's data. A reopening without a refill
// keeps the page as it was.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PixelCrushers.DialogueSystem;
using PixelCrushers.QuestMachine;
using PixelCrushers.QuestMachine.DialogueSystemSupport;
using TalviNex.Core;
using TalviNex.UI.Core;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.U2D.Animation;
using UnityEngine.UI;

namespace TalviNex.Player
{
    public static class NoticeBoardUIJob
    {
        /// <summary>
        /// Open fills Slots and Info from the opened page, and Board and Shown read them
        /// afterwards.
        /// </summary>
        public static PostSlot[] Slots;
        public static PostInfoView Info;

        static Sprite Blank(string name)
        {
            var sprite = Sprite.Create(null, new Rect(0, 0, 8, 8), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        /// <summary>The notice board job's data and board after a sleep at level 1 with the herb quest open (given by the mayor),
        /// the quest table (gold and food rewards) and the page: six slots and the info panel.</summary>
        public static void Setup()
        {
            // The quest table's row names the herb quest by its ID.
            var library = ScriptableObject.CreateInstance<SpriteLibraryAsset>();
            // The sprite names end in "Icon" and "Portrait", so the icon names that Shown prints
            // tell which library entry each image took.
            foreach (var reward in new[] { "Gold", "Food" }) library.AddCategoryLabel(Blank(reward + "Icon"), "Reward", reward);
            foreach (var npc in new[] { "Mayor", "Anna" }) library.AddCategoryLabel(Blank(npc + "Portrait"), "NPC", npc);
            var row = ScriptableObject.CreateInstance<PixelCrushers.QuestMachine.Quest>();
            row.id = new PixelCrushers.StringField("Q_Herbs");
            // The table row is a separate quest object that shares only the ID Q_Herbs with the
            // posted quest, and it lists two rewards, Gold and Food.
            var info = new QuestInfoTable.QuestInfo(row);
            Rows.Set(info, "_rewardTypes", new[] { QuestInfoTable.RewardType.Gold, QuestInfoTable.RewardType.Food });
            Rows.Database(Rows.Asset<QuestInfoTable>("QuestInfoTable", "_spriteLibrary", library, "_questInfos", new[] { info }));
            // NoticeBoardJob.Setup rebuilds the posts, the Lua functions, the journal and the data
            // objects that the rest of this setup uses.
            NoticeBoardJob.Setup();
            var herbs = Resources.Load<Post>("Post/HerbRequest").Quest;
            herbs.title = new PixelCrushers.StringField("Gather herbs");
            herbs.questGiverID = new PixelCrushers.StringField("Mayor");
            // The herb quest is taken out of the journal that NoticeBoardJob.Setup filled and
            // given to the Mayor's QuestGiver. The player therefore holds it only after accepting
            // it, which Run checks through FindQuest.
            Object.FindObjectOfType<QuestJournal>().questList.Remove(herbs);
            var mayor = new GameObject("Mayor").AddComponent<QuestGiver>();
            mayor.id = new PixelCrushers.StringField("Mayor");
            mayor.questList.Add(herbs);
            new GameObject("QuestMachineBridge").AddComponent<DialogueSystemQuestMachineBridge>();
            foreach (var post in Resources.LoadAll<Post>("Post"))
            {
                // Quest posts are credited to the Mayor and the other posts to Anna. Title and
                // content share one localized entry, for example "Bakery notice".
                post.Author = post.Type == Post.PostType.Quest ? "Mayor" : "Anna";
                LocalizationSettings.RegisterString("Post", post.ID, post.ID + " notice");
                post.Title = post.Content = new LocalizedString("Post", post.ID);
            }

            // The scene's event system and the game's input maps.
            if (!UnityEngine.EventSystems.EventSystem.current) UnityEngine.EventSystems.EventSystem.current = new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            UIJobs.InputMaps("Playing", "UI");
            var page = Player.Setup.Prefab("UI/NoticeBoard", go => BuildPage(go, library));
            var root = new GameObject("DefaultUI");
            // The root is built inactive so that RootUI's template list, which maps the id
            // "NoticeBoard" to the page prefab, is in place before it activates. The frame that
            // follows lets its startup run.
            root.SetActive(false);
            UIJobs.Add<RootUI>(root, "_id", "DefaultUI", "_uiTemplates", new[] { Rows.Make(Rows.Nested(typeof(RootUI), "UITemplate"), "Id", "NoticeBoard", "Prefab", page) });
            root.SetActive(true);
            PlayerLoopRunner.RunFrames(1);

            // These steps repeat NoticeBoardJob's first day with seed 3: load, place the board,
            // open the herb quest, level up and sleep. The page therefore opens on a level-1 draw.
            Random.InitState(3);
            Run(NoticeBoardJob.Data.GetComponent<NoticeBoardDataSaver>().Load());
            NoticeBoardJob.PlaceBoard();
            DialogueLua.SetVariable("HerbQuestOpen", true);
            NoticeBoardDataManager.Instance.LevelUp();
            Run(SleepCoroutineEvent.Coroutine_OnBeginFadeIn.Invoke());
        }

        /// <summary>
        /// Unlike NoticeBoardJob's synchronous stepper, this starts the routine as a real coroutine
        /// on the data manager and advances frames until it ends or 100 frames pass. It needs
        /// NoticeBoardJob.Data, which is created by Setup.
        /// </summary>
        static void Run(System.Collections.IEnumerator routine)
        {
            var done = false;
            System.Collections.IEnumerator Wrap() { yield return routine; done = true; }
            NoticeBoardJob.Data.GetComponent<NoticeBoardDataManager>().StartCoroutine(Wrap());
            PlayerLoopRunner.RunUntil(() => done, 100);
        }

        static void BuildPage(GameObject page, SpriteLibraryAsset library)
        {
            var board = UIJobs.Child(page, "Board");
            var info = (PostInfoView)Player.Setup.Fill(UIJobs.Child(board, "Info").AddComponent<PostInfoView>(), 1);
            Rows.Set(info, "_spriteLibrary", library);
            // The localized title, author and text write into the panel's own labels; two reward icon slots.
            foreach (var (localized, label) in new[] { ("_title", "_titleText"), ("_authorName", "_authorText"), ("_content", "_contentText") })
                Rows.Set(info, label, ((Component)Player.Setup.Get(info, localized)).GetComponent<TMPro.TextMeshProUGUI>());
            var rewards = (RewardIconSetter)Player.Setup.Get(info, "_rewardIconSetter");
            // There are two reward slots, Reward0 and Reward1, one for each reward type in the
            // quest table row.
            Rows.Set(rewards, "_slots", Enumerable.Range(0, 2).Select(i => (TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem.ItemSlotUIView)Player.Setup.Fill(
                UIJobs.Child(rewards.gameObject, "Reward" + i).AddComponent<TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem.ItemSlotUIView>(), 1)).ToArray());
            // "Mayor" resolves to "Mayor Holt" and "Anna" to itself, so the author line shows
            // which NPC entry was used.
            foreach (var npc in new[] { "Mayor", "Anna" }) LocalizationSettings.RegisterString("NPC", npc, npc == "Mayor" ? "Mayor Holt" : "Anna");
            var row = UIJobs.Child(board, "Slots").AddComponent<HorizontalLayoutGroup>();
            // Each of the six slots gets a Button before its PostSlot, under the layout group that
            // the navigation auto-configure reads.
            var slots = Enumerable.Range(0, 6).Select(i =>
            {
                var slot = UIJobs.Child(row.gameObject, "Slot" + i);
                slot.AddComponent<Button>();
                return (PostSlot)Player.Setup.Fill(slot.AddComponent<PostSlot>(), 1);
            }).ToArray();
            var publisher = UIJobs.Add<PostPublisher>(board, "_slots", slots, "_postSprites", new[] { Blank("Paper") }, "_view", info);
            var navigation = UIJobs.Add<HorizontalNavigationAutoConfigure>(board, "_horizontalLayoutGroup", row);
            var ui = (NoticeBoardUI)Player.Setup.Fill(UIJobs.Add<NoticeBoardUI>(board, "_publisher", publisher, "_autoConfigure", navigation), 1);
            UIJobs.Add<NoticeBoardUIController>(page, "_ui", ui);
        }

        /// <summary>
        /// Page is resolved through UIManager on every access, so it always finds the controller
        /// under the DefaultUI root.
        /// </summary>
        static NoticeBoardUIController Page => UIManager.GetRootUI("DefaultUI").GetUIController<NoticeBoardUIController>();

        public static void Open()
        {
            NoticeBoardJob.Board.GetComponent<NoticeBoard>().OpenNoticeBoardUI();
            PlayerLoopRunner.RunFrames(2);
            // Inactive objects are included, so Board lists all six slots even when some are
            // hidden.
            Slots = Page.GetComponentsInChildren<PostSlot>(true);
            Info = Page.GetComponentInChildren<PostInfoView>(true);
            // The portrait names as the inspector's dictionary holds them.
            var names = new StringToLocalizedStringDictionary();
            // The name dictionary is replaced on every Open, after the page exists, with one entry
            // per NPC portrait.
            foreach (var npc in new[] { "Mayor", "Anna" }) names[npc] = new LocalizedString("NPC", npc);
            Rows.Set(Info, "_npcNameDictionary", names);
        }

        /// <summary>
        /// An empty slot prints as "-", and the index is the slot's position on the page.
        /// </summary>
        public static string Board() => string.Join(", ", Slots.Select((s, i) => $"{i}:{(s.Post ? s.Post.ID : "-")}"));

        public static string Shown(PostSlot slot)
        {
            // Only active objects with non-empty text or a sprite are collected, so hidden or
            // blank labels and icons do not appear in the line.
            Page.GetComponentInChildren<PostPublisher>(true).UpdateInfoPanel(slot);
            var texts = Info.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true).Where(t => t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.text)).Select(t => t.text);
            var icons = Info.GetComponentsInChildren<Image>(true).Where(i => i.gameObject.activeInHierarchy && i.sprite).Select(i => i.sprite.name);
            return $"[{string.Join(" | ", texts)}] icons [{string.Join(", ", icons)}]";
        }

        public static List<string> Run()
        {
            Setup();
            var lines = new List<string>();
            Open();
            lines.Add($"opened: {Page.IsOpened}; slots {Board()}");
            // First throws if no quest post was pinned. The level-1 sleep with the herb quest open
            // in Setup is what places HerbRequest on the board.
            var quest = Slots.First(s => s.Post && s.Post.Type == Post.PostType.Quest);
            lines.Add($"a notice selected: {Shown(Slots.First(s => s.Post && s.Post.Type == Post.PostType.Normal))}");
            lines.Add($"the quest post selected: {Shown(quest)}");
            // Accepting goes through the slot. The next line checks the quest state, the journal
            // and the board data, all three of which the acceptance is meant to change.
            quest.GiveQuest();
            lines.Add($"accepted: slots {Board()}; herb quest {QuestMachine.GetQuestState("Q_Herbs")} in the journal {QuestMachine.GetQuestJournal().FindQuest("Q_Herbs") != null}; board data {NoticeBoardJob.State()}");
            Page.Close();
            // No sleep happens between close and reopen, so the page opens on the posts left after
            // the acceptance.
            Open();
            lines.Add($"closed and reopened (no refill): slots {Board()}");
            Page.Close();
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
