// The quest HUD's tracking limit. The quest HUD is a template of the HUD root; the quest machine's
// configuration gets it from its injector (QuestMachineConfigurationQuestHUDInjector). The player's journal takes quests; the HUD counts the active quests
// tracked on it and, over its limit of three, takes the newest accepted or toggled quest off the HUD again (with the
// system message); switching tracking off is never checked. The HUD shows a block per tracked quest, with its category
// (main quests before side ones under the category order), newest first; the sort key cycles the order (oldest first,
// category order, category order reversed, newest first again) with a toast. The journal repaints its HUD after each
// change. A conversation line's Lua NotifyQuestHeaderMessage shows a quest's header (category and title) through the
// notification hub. The moss errand's block shows its HUD body text from the quest table
// (LocalizedBodyTextQuestContent) and its order's offerings and reward (DeliveryDataTextQuestContent). Input lines:
// "accept <quest>", "track <quest>", "untrack <quest>", "finish <quest>", "sort", "header <quest>".
// `questhud submit`: the quest view opens the HUD on its newest block; the player's keys (down, enter) submit a block,
// which turns the default UI's journal (QuestPageUIViewModel) to the quest's category page (Main here; the journal holds
// no Main page in this code, so it stays shut), closes the HUD and asks for the consolidated screen on its "Quest" page.
using System.IO;
using System.Linq;
using PixelCrushers;
using PixelCrushers.QuestMachine;
using UnityEngine;
using UnityEngine.Localization;
using TalviNex.UI.Core.UVMP.Components;

namespace TalviNex.Player
{
    public static class QuestHudJob
    {
        public static QuestJournal Journal;
        public static QuestHUDController Hud;
        static Transform _blocks;
        static ToastMessageUIView _toast;
        static readonly string[] MainQuests = { "Fish", "Stars" };

        public static void Setup()
        {
            Boot.Start(null, null);
            TalviNex.Player.Setup.Notifications();
            QuestMachine.UnregisterAllQuestAssets();
            foreach (var id in new[] { "Bread", "Fish", "Moss", "Stars", "Tea" })
            {
                var quest = ScriptableObject.CreateInstance<PixelCrushers.QuestMachine.Quest>();
                quest.name = id;
                quest.id.value = id;
                quest.group = new StringField(MainQuests.Contains(id) ? "Story" : "Errand");
                quest.title = new StringField(id + " quest");
                if (id == "Moss") MossContents(quest);
                quest.SetRuntimeReferences();
                QuestMachine.RegisterQuestAsset(quest);
            }
            foreach (var (key, text) in new[] { ("Main", "Main"), ("Side", "Side"), ("SortNew", "Newest first"), ("SortOld", "Oldest first"), ("SortUp", "Main quests first"), ("SortDown", "Side quests first") })
                UnityEngine.Localization.Settings.LocalizationSettings.RegisterString("Quest", key, text);
            var category = Rows.Nested(typeof(TalviNex.Quest.QuestGroupConverter), "Category");
            object Category(string field, string group, int priority) => Rows.Make(category, "FieldName", field, "Groups", new[] { group }, "Text", new LocalizedString("Quest", field), "Priority", priority);
            var categories = (System.Collections.IList)System.Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(category));
            categories.Add(Category("Main", "Story", 0));
            categories.Add(Category("Side", "Errand", 1));
            var converter = Rows.Asset<TalviNex.Quest.QuestGroupConverter>("QuestGroups", "_categories", categories);
            // The notification hub's quest header shows a quest's category through the same converter.
            Rows.Set(TalviNex.Player.Setup.Get(Object.FindObjectOfType<NotificationCenter>(), "_questHeaderNotificationPresenter"), "_questGroupConverter", converter);
            var block = TalviNex.Player.Setup.Prefab("QuestBlock", go =>
            {
                var label = UIJobs.Child(go, "Category");
                label.AddComponent<TMPro.TextMeshProUGUI>();
                label.SetActive(false);
                var model = go.AddComponent<UI.HUD.ViewModels.QuestBlockUIViewModel>();
                Rows.Set(model, "_selectableUiElementView", go.AddComponent<SelectableUiElement>());
                Rows.Set(model, "_questGroupConverter", converter);
                Rows.Set(model, "_questCategoryTemplate", label);
                TalviNex.Player.Setup.Fill(model, 2);
            });
            var ellie = new GameObject("Ellie");
            Journal = ellie.AddComponent<QuestJournal>();
            Journal.id.value = "Player";
            // The quest HUD is a template of the HUD root; the quest machine's injector hands it to the configuration.
            var body = TalviNex.Player.Setup.Prefab("QuestBody", go => UIJobs.Child(go, "Text").AddComponent<UnityUITextTemplate>());
            var hud = TalviNex.Player.Setup.Prefab("QuestHUD", go => TalviNex.Player.Setup.Fill(UIJobs.Add<QuestHUDController>(go, "_maxTrackingSize", 3, "_questBlockPoolCount", 0,
                "_cannotAcceptQuestMessage", new LocalizedString("Quest", "CannotAccept"), "_cannotToggleQuestMessage", new LocalizedString("Quest", "CannotToggle"),
                "_questRegisteredMessage", new LocalizedString("Quest", "Registered"), "_questGroupConverter", converter, "_questBlockTemplate", block, "_questBodyTemplate", body, "_contentContainer", UIJobs.Child(go, "Blocks").AddComponent<RectTransform>(),
                "_dateAscendingSortMessage", new LocalizedString("Quest", "SortNew"), "_dateDescendingSortMessage", new LocalizedString("Quest", "SortOld"),
                "_categoryPriorityAscendingSortMessage", new LocalizedString("Quest", "SortUp"), "_categoryPriorityDescendingSortMessage", new LocalizedString("Quest", "SortDown")), 2));
            var root = new GameObject("HUD");
            root.SetActive(false);
            UIJobs.Add<RootUI>(root, "_id", "HUD", "_uiTemplates", new[] { Rows.Make(Rows.Nested(typeof(RootUI), "UITemplate"), "Id", "QuestHUD", "Prefab", hud) });
            root.SetActive(true);
            Hud = UIManager.GetRootUI("HUD").GetUIController<QuestHUDController>();
            _blocks = (RectTransform)TalviNex.Player.Setup.Get(Hud, "_contentContainer");
            _toast = (ToastMessageUIView)TalviNex.Player.Setup.Get(Hud, "_toastMessageView");
            new GameObject("QuestMachine").AddComponent<QuestMachineConfigurationQuestHUDInjector>();
            // The journal (the consolidated screen's quest page) on the default UI, which a submitted block turns to.
            var journal = TalviNex.Player.Setup.Prefab("UI/QuestPage", go => UIJobs.Add<UI.Quest.ViewModels.QuestPageUIViewModel>(go, "<_view>k__BackingField", go.AddComponent<UI.Quest.Views.QuestPageUIView>()));
            var defaultUI = new GameObject("DefaultUI");
            defaultUI.SetActive(false);
            UIJobs.Add<RootUI>(defaultUI, "_id", "DefaultUI", "_uiTemplates", new[] { Rows.Make(Rows.Nested(typeof(RootUI), "UITemplate"), "Id", "QuestPage", "Prefab", journal) });
            defaultUI.SetActive(true);
        }

        /// <summary>`questhud submit`: Fish and Moss accepted; the quest view opens the HUD (its newest block selected), then keys
        /// from standard input (down, enter submits the selected block).</summary>
        static int Submit(TextReader input, TextWriter output)
        {
            Setup();
            Do("accept Fish");
            Do("accept Moss");
            Journal.RepaintUIs();
            var opened = new System.Collections.Generic.List<string>();
            System.Action<string> record = causer => opened.Add(causer);
            UIJobs.InputMaps("Playing", "UI.QuestView");
            UIInputControlForwardingObserver.OnDelayOpenInput += record;
            UIManager.GetRootUI("HUD").Open("QuestHUD");
            PlayerLoopRunner.RunSeconds(0.5f);
            output.WriteLine($"quest view: HUD {Blocks()}, selected {UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject?.GetComponent<UI.HUD.ViewModels.QuestBlockUIViewModel>()?.QuestInstance.id.value}");
            Program.Play(input, output);
            UIInputControlForwardingObserver.OnDelayOpenInput -= record;
            output.WriteLine($"HUD open {Hud.IsOpened}; consolidated page '{ConsolidateUIManager.CurrentUI}'; opening [{string.Join(", ", opened)}]; " +
                $"journal open {UIManager.GetRootUI("DefaultUI").GetUIController<UI.Quest.Views.QuestPageUIView>().IsOpened}");
            return 0;
        }

        /// <summary>The notification hub's quest header: shown or not, its category and title.</summary>
        public static string Header()
        {
            var viewer = (QuestHeaderNotificationViewer)TalviNex.Player.Setup.Get(TalviNex.Player.Setup.Get(Object.FindObjectOfType<NotificationCenter>(), "_questHeaderNotificationPresenter"), "_viewer");
            return $"quest header shown {viewer.gameObject.activeSelf}: [{((TMPro.TMP_Text)TalviNex.Player.Setup.Get(viewer, "_categoryTextView")).text}] '{((TMPro.TMP_Text)TalviNex.Player.Setup.Get(viewer, "_titleTextView")).text}'";
        }

        /// <summary>The moss errand's HUD text: a body line from the quest table and its order's list (3 glowing moss for 50 coins).</summary>
        static void MossContents(PixelCrushers.QuestMachine.Quest quest)
        {
            foreach (var (key, text) in new[] { ("MossHud_Body", "Bring moss from the cave."), ("MossHud_Offering", "{0} x{1}"), ("MossHud_Reward", "{1} {0}"), ("MossHud_Order", "Needs: {0}. Pays: {1}.") })
                UnityEngine.Localization.Settings.LocalizationSettings.RegisterString("Quest", key, text);
            UnityEngine.Localization.Settings.LocalizationSettings.RegisterString("Common", "NormalCoin", "coins");
            UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.AddEntry("Item", "HudGlowMoss_Name", "Glow Moss");
            var order = Rows.Asset<NormalDeliveryData>("MossOrder", "Key", "MossOrder");
            var moss = Opsive.UltimateInventorySystem.Core.ItemDefinition.Create("HudGlowMoss", Opsive.UltimateInventorySystem.Core.ItemCategory.Create("Herb"));
            Opsive.UltimateInventorySystem.Core.InventorySystemManager.RegisterItemDefinition(moss);
            Rows.Set(order, "_offeringList", new ISlotItem[] { new SlotItemAmount { ItemDefinition = moss, Amount = 3 } });
            Rows.Set(order, "_rewardList", new IDeliveryReward[] { Rows.Make<RewardCurrencyAmount>("CurrencyAmount", new Opsive.UltimateInventorySystem.Exchange.CurrencyAmount(Opsive.UltimateInventorySystem.Exchange.Currency.Create("Money"), 50)) });
            var body = ScriptableObject.CreateInstance<TalviNex.LocalizedBodyTextQuestContent>();
            Rows.Set(body, "_bodyText", new LocalizedString("Quest", "MossHud_Body"));
            var list = ScriptableObject.CreateInstance<DeliveryDataTextQuestContent>();
            foreach (var (field, key) in new[] { ("_offeringListTemplate", "Offering"), ("_rewardListTemplate", "Reward"), ("_resultTextTemplate", "Order") }) Rows.Set(list, field, new LocalizedString("Quest", "MossHud_" + key));
            Rows.Set(list, "_deliveryData", order);
            quest.GetStateInfo(QuestState.Active).GetContentList(QuestContentCategory.HUD).AddRange(new QuestContent[] { body, list });
        }

        /// <summary>The texts of a quest's HUD block.</summary>
        public static string BlockText(string id) => string.Join(" | ", _blocks.Cast<Transform>().Where(b => b.gameObject.activeSelf && b.GetComponent<UI.HUD.ViewModels.QuestBlockUIViewModel>().QuestInstance.id.value == id)
            .SelectMany(b => b.GetComponentsInChildren<UnityUITextTemplate>()).Select(t => t.text));

        public static string Blocks() => string.Join(" ", _blocks.Cast<Transform>().Where(b => b.gameObject.activeSelf)
            .Select(b => b.GetComponent<UI.HUD.ViewModels.QuestBlockUIViewModel>()).Select(b => $"{b.QuestInstance.id.value}({b.GetComponentInChildren<TMPro.TextMeshProUGUI>().text})"));

        public static string State() => "tracked: " + string.Join(" ", Journal.questList.Where(q => q.GetState() == QuestState.Active && q.showInTrackHUD).Select(q => q.id.value)) +
            "; untracked: " + string.Join(" ", Journal.questList.Where(q => q.GetState() == QuestState.Active && !q.showInTrackHUD).Select(q => q.id.value));

        public static void Do(string line)
        {
            var w = line.Split(' ');
            var quest = w.Length > 1 ? Journal.FindQuest(w[1]) : null;
            if (w[0] == "accept") QuestMachine.GiveQuest(w[1]);
            else if (w[0] == "track" || w[0] == "untrack")
            {
                Jobs.Known(quest, w[1]).showInTrackHUD = w[0] == "track";
                MessageSystem.SendMessage(quest, QuestMachineMessages.QuestTrackToggleChangedMessage, w[1], quest.showInTrackHUD);
            }
            else if (w[0] == "finish") Jobs.Known(quest, w[1]).SetState(QuestState.Successful);
            else if (w[0] == "header") DialogueCommandsJob.Say("", $"NotifyQuestHeaderMessage('{w[1]}')");
            else if (w[0] == "sort") _blocks.GetComponentInChildren<UI.HUD.ViewModels.QuestBlockUIViewModel>().OnSortPerformed(null);
            else throw new System.ArgumentException($"no '{w[0]}'");
            // The journal repaints its HUD after a change to its quests.
            if (w[0] != "sort" && w[0] != "header") Journal.RepaintUIs();
            PlayerLoopRunner.RunFrames(1);
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            if (args.Length > 0 && args[0] == "submit") return Submit(input, output);
            Setup();
            output.WriteLine("start: " + State());
            Jobs.Lines(input, output, new[] { "accept Bread", "accept Fish", "accept Moss", "accept Stars", "track Stars", "untrack Fish", "track Stars",
                "finish Bread", "accept Tea", "track Fish", "sort", "sort", "sort", "sort", "header Stars" }, line =>
            {
                Do(line);
                output.WriteLine($"{line}: {State()}; HUD: {Blocks()}" + (line == "sort" ? $"; toast '{_toast.GetComponentInChildren<TMPro.TMP_Text>(true)?.text}'" : "") + (line.StartsWith("header") ? "; " + Header() : ""));
            });
            output.WriteLine($"Moss's block: {BlockText("Moss")}");
            DialogueCommandsJob.Done(new System.Collections.Generic.List<string>());
            return 0;
        }
    }
}
