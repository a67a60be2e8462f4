// Hand in items for an order on the delivery page. DeliveryClient.OpenDeliveryUI
// opens the default UI's 'NewDelivery' page with the delivery bridge: a kept (stashed) order caps each row at what the
// stash still lacks, down/up move between the rows, a held submit moves the chosen items from the bag into the
// client's stash for that order, auto-fill tops every row up, and the hand-in that completes the order closes the page
// reporting true; an instant order must be covered in one go (else a system message and nothing taken) and keeps
// nothing. Then a delivery quest carrying the order (the potion-delivery data container) is completed from dialogue: a conversation line's
// OpenDeliveryUIWithQuest opens the page, and the hand-in that covers it marks the quest successful and counts the stat.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Exchange;
using TalviNex.UI.NewDelivery.ViewModels;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex.Player
{
    public static class DeliveryPageJob
    {
        public static DeliveryClient Client;
        public static NormalDeliveryData Order;

        /// <summary>The page of the repair job, a bag of 5 twigs and 2 oil, the client Mira and her order (4 twigs, 2 oil for 100 money).</summary>
        public static void Setup()
        {
            // The order among the game's delivery data (Resources), which the delivery manager reads as the game boots.
            Order = Rows.Asset<NormalDeliveryData>("FenceOrder", "<Key>k__BackingField", "FenceOrder");
            Resources.Unregister("DeliveryData/FenceOrder");
            Resources.Register("DeliveryData/FenceOrder", Order);
            RepairJob.Setup();
            InventorySystemManager.RegisterCurrency(Currency.Create(InventoryUtility.CURRENCY_NAME_MONEY));
            UnityEngine.Localization.Settings.LocalizationSettings.RegisterString("UI", "Fence", "Fence repair");
            Rows.Set(Order, "<DeliveryName>k__BackingField", new LocalizedString("UI", "Fence"));
            Rows.Set(Order, "_offeringList", new ISlotItem[] { new SlotItemAmount { ItemDefinition = RepairJob.Twig, Amount = 4 }, new SlotItemAmount { ItemDefinition = RepairJob.Oil, Amount = 2 } });
            Rows.Set(Order, "_rewardList", new IDeliveryReward[] { new RewardCurrencyAmount { CurrencyAmount = new CurrencyAmount(InventorySystemManager.GetCurrency(InventoryUtility.CURRENCY_NAME_MONEY), 100) } });
            var mira = new GameObject("Mira");
            mira.SetActive(false);
            Rows.Set(mira.AddComponent<Inventory>(), "m_ItemCollections", new List<ItemCollection> { new ItemCollection { Name = "Default", Purpose = ItemCollectionPurpose.Main } });
            Client = UIJobs.Add<DeliveryClient>(mira, "<Key>k__BackingField", "Mira", "_useSaver", false);
            mira.SetActive(true);
        }

        public static void Open(bool instant)
        {
            Client.OpenDeliveryUI(Order, Order.OfferingList, instant, complete => RepairJob.Events.Add($"exit {complete}"));
            RepairJob.Focus();
        }

        public static string RowsText() => string.Join(", ", RepairJob.Page.GetComponent<NewDeliveryPageUIViewModel>().InputFormPresenter.ListPresenter.ItemModelList
            .Select(r => $"{r.Text} {r.InputAmount} (bag {r.InventoryAmount}, stash {r.StashedAmount}/{r.TotalAmount})"));

        public static string Stash()
        {
            var stash = Client.GetComponent<Inventory>().GetItemCollection("FenceOrder");
            return stash == null ? "none" : $"twig {stash.GetItemAmount(RepairJob.Twig)}, oil {stash.GetItemAmount(RepairJob.Oil)}";
        }

        public static List<string> Run()
        {
            Setup();
            var lines = new List<string>();
            Open(instant: false);
            lines.Add($"kept order opened: rows {RowsText()}");
            for (var i = 0; i < 5; i++) RepairJob.Press("rightArrow");
            lines.Add($"right x5 on twigs (cap 4, then wraps): rows {RowsText()}");
            RepairJob.Press("downArrow");
            RepairJob.Press("rightArrow");
            lines.Add($"down, right (the oil row): rows {RowsText()}");
            RepairJob.Press("leftArrow");
            RepairJob.Press("upArrow");
            for (var i = 0; i < 3; i++) RepairJob.Press("rightArrow");
            RepairJob.Press("enter", 1.2f);
            PlayerLoopRunner.RunSeconds(1);
            lines.Add($"3 twigs handed in: bag {RepairJob.Bag()}, stash {Stash()}; rows {RowsText()}; page open {RepairJob.Page.IsOpened}");
            RepairJob.Press("f");
            lines.Add($"auto-fill: rows {RowsText()}");
            RepairJob.Press("enter", 1.2f);
            PlayerLoopRunner.RunSeconds(1);
            lines.Add($"completed: bag {RepairJob.Bag()}, stash {Stash()}; page open {RepairJob.Page.IsOpened}; events [{string.Join(", ", RepairJob.Events)}]");
            Client.UnregisterDelivery(Order);
            InventoryUtility.AddItem(InventoryUtility.PlayerInventory, new Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo(InventorySystemManager.CreateItem(RepairJob.Twig), 3));
            RepairJob.Events.Clear();
            Open(instant: true);
            lines.Add($"instant order opened: rows {RowsText()}");
            RepairJob.Press("enter", 1.2f);
            PlayerLoopRunner.RunSeconds(1);
            lines.Add($"held submit short of the order: bag {RepairJob.Bag()}, message '{NotificationsLine()}', page open {RepairJob.Page.IsOpened}");
            RepairJob.Press("escape");
            PlayerLoopRunner.RunSeconds(1);
            lines.Add($"closed: stash {Stash()}; events [{string.Join(", ", RepairJob.Events)}]");
            lines.AddRange(QuestDelivery());
            return lines;
        }

        /// <summary>A delivery quest completed from dialogue: the player's quest carries Mira's order in the potion-delivery
        /// quest's data container; a conversation line's OpenDeliveryUIWithQuest(quest, client) opens the page with it (the
        /// dialogue panel hidden) and holds the line; the hand-in that covers it marks the quest successful, counts the
        /// delivery stat, and the conversation goes on.</summary>
        static List<string> QuestDelivery()
        {
            var manager = DialogueCommandsJob.Manager();
            manager.dialogueUIComponent = UIJobs.Child(manager.gameObject, "Dialogue UI").AddComponent<PixelCrushers.DialogueSystem.StandardDialogueUI>();
            var journal = new GameObject("Journal").AddComponent<PixelCrushers.QuestMachine.QuestJournal>();
            journal.id = new PixelCrushers.StringField("Player");
            var quest = ScriptableObject.CreateInstance<PixelCrushers.QuestMachine.Quest>();
            quest.id = new PixelCrushers.StringField("Mira_Fence_0");
            quest.SetRuntimeReferences();
            TalviNex.Core.Delivery.Potion.DeliveryQuestUtility.SetDeliveryData(quest, Order, "Daily");
            quest = journal.AddQuest(quest);
            quest.SetState(PixelCrushers.QuestMachine.QuestState.Active);
            InventoryUtility.AddItem(InventoryUtility.PlayerInventory, new Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo(InventorySystemManager.CreateItem(RepairJob.Oil), 2));
            var stats = GameplayIngredients.Manager.Get<TalviNex.StatsAndAchievement.StatsAndAchievementManager>();
            var count = stats.GetIntStat("STAT_CANDY_DELIVERY_COUNT");
            var lines = new List<string>();
            var said = DialogueCommandsJob.Say("OpenDeliveryUIWithQuest(Mira_Fence_0, Mira)", "", 0.5f);
            RepairJob.Focus();
            lines.Add($"OpenDeliveryUIWithQuest(Mira_Fence_0, Mira): {said}; rows {RowsText()}; dialogue panel alpha {manager.dialogueUIComponent.GetComponent<CanvasGroup>().alpha}, quest {quest.GetState()}");
            RepairJob.Press("f");
            RepairJob.Press("enter", 1.2f);
            PlayerLoopRunner.RunSeconds(2);
            lines.Add($"handed in: bag {RepairJob.Bag()}; page open {RepairJob.Page.IsOpened}; quest {quest.GetState()}, delivery stat +{stats.GetIntStat("STAT_CANDY_DELIVERY_COUNT") - count}, " +
                $"dialogue panel alpha {manager.dialogueUIComponent.GetComponent<CanvasGroup>().alpha}, conversation {(PixelCrushers.DialogueSystem.DialogueManager.isConversationActive ? "held" : "over")}");
            Object.Destroy(journal.gameObject);
            return DialogueCommandsJob.Done(lines);
        }

        public static string NotificationsLine()
        {
            var queue = Player.Setup.Get(Player.Setup.Get(Object.FindObjectOfType<NotificationCenter>(), "_systemNotificationPresenter"), "<Queue>k__BackingField");
            return queue is INotificationQueue<SystemMessageFormat> q && q.HasAny() ? q.Pull().Message : "none";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
