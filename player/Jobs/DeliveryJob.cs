// Job 5 (041): fulfil a delivery request. The client Mira registers with the delivery manager by her key; an order kept
// at the client gets a stash collection, the player's hand-ins leave the bag and build up in the stash, completion pays
// the reward (money) and empties the stash; an instant order takes the items without keeping them.
// `delivery viewer`: DeliveryManager.OpenDeliveryViewer(AppleOrder) opens the default UI's 'DeliveryViewer' (112
// DeliveryViewerUI: the order's title, what it asks for and what it pays, its condition hidden as the viewer's data is
// instant); then keys, `wait` or `dump` from standard input; CloseDeliveryViewer closes it.
using System.Collections.Generic;
using System.IO;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Exchange;
using UnityEngine.Localization;
using UnityEngine;

namespace TalviNex.Player
{
    public static class DeliveryJob
    {
        public static Inventory Player, Stashes;
        public static DeliveryClient Client;

        /// <summary>The player with 8 apples, the client Mira (key "Mira", her stashes), the order AppleOrder (5 apples for 100 money).</summary>
        public static DeliveryData Setup()
        {
            var order = Rows.Asset<NormalDeliveryData>("AppleOrder", "Key", "AppleOrder");
            Resources.Unregister("DeliveryData/AppleOrder");
            Resources.Register("DeliveryData/AppleOrder", order);
            var inventory = ItemsJob.Setup(4);
            var bag = inventory.MainItemCollection;
            bag.AddItem(ItemsJob.Info(ItemsJob.Apple, 8));
            Rows.Set(order, "_offeringList", new ISlotItem[] { new SlotItemAmount { ItemDefinition = ItemsJob.Apple, Amount = 5 } });
            Rows.Set(order, "_rewardList", new IDeliveryReward[] { new RewardCurrencyAmount { CurrencyAmount = new CurrencyAmount(InventorySystemManager.GetCurrency(InventoryUtility.CURRENCY_NAME_MONEY), 100) } });

            var mira = new GameObject("Mira");
            mira.SetActive(false);
            var stashes = mira.AddComponent<Inventory>();
            Rows.Set(stashes, "m_ItemCollections", new List<ItemCollection> { new ItemCollection { Name = "Default", Purpose = ItemCollectionPurpose.Main } });
            var client = mira.AddComponent<DeliveryClient>();
            Rows.Set(client, "Key", "Mira");
            Rows.Set(client, "_useSaver", false);
            mira.SetActive(true);
            (Player, Stashes, Client) = (inventory, stashes, client);
            DeliveryManager.TryGetDeliveryData("AppleOrder", out var data);
            return data;
        }

        public static List<string> Run()
        {
            var data = Setup();
            var (inventory, stashes, client) = (Player, Stashes, Client);
            var bag = inventory.MainItemCollection;
            var lines = new List<string>();
            string State()
            {
                var stash = stashes.GetItemCollection("AppleOrder");
                return $"bag Apple x{bag.GetItemAmount(ItemsJob.Apple)}, stash {(stash == null ? "none" : "Apple x" + stash.GetItemAmount(ItemsJob.Apple))}, money {InventoryUtility.GetMoney()}";
            }
            var found = DeliveryManager.TryGetDeliveryClient("Mira", out var registered) && registered == client;
            client.RegisterDelivery(data);
            lines.Add($"client Mira registered {found}; order {data.Key} kept at Mira: {State()}");
#pragma warning disable CS0618
            foreach (var amount in new[] { 3, 2 })
            {
                client.DeliverySubmit(new DeliveryUIData(client, data, data.OfferingList, inventory, stashes, false), new[] { amount });
                lines.Add($"hand in {amount}: {State()}");
            }
            client.DeliveryComplete(data);
            lines.Add($"completed: {State()}");
            client.DeliverySubmit(new DeliveryUIData(client, data, data.OfferingList, inventory, null, true), new[] { 2 });
            lines.Add($"instant hand-in of 2: {State()}");
#pragma warning restore CS0618
            lines.Add($"unknown client: {DeliveryManager.TryGetDeliveryClient("Nobody", out _)}; unknown order: {DeliveryManager.TryGetDeliveryData("PearOrder", out _)}");
            return lines;
        }

        public static void Viewer(TextReader input, TextWriter output)
        {
            Viewers("DeliveryViewer");
            DeliveryManager.OpenDeliveryViewer("AppleOrder");
            output.WriteLine($"OpenDeliveryViewer(AppleOrder): open {UIManager.GetRootUI("DefaultUI").IsOpened("DeliveryViewer")}");
            Program.Play(input, output);
            DeliveryManager.CloseDeliveryViewer();
            output.WriteLine($"CloseDeliveryViewer: open {UIManager.GetRootUI("DefaultUI").IsOpened("DeliveryViewer")}");
        }

        /// <summary>The order (titled) and client of <see cref="Setup"/>, and the default UI holding the delivery viewer under each page id.</summary>
        public static DeliveryData Viewers(params string[] pages)
        {
            var data = Setup();
            Rows.Set(data, "DeliveryName", Text("Delivery.AppleOrder", "Apples for the pie"));
            var viewer = Setup_Prefab();
            var root = new GameObject("DefaultUI");
            root.SetActive(false);
            UIJobs.Add<RootUI>(root, "_id", "DefaultUI", "_uiTemplates", System.Array.ConvertAll(pages, page => Rows.Make(Rows.Nested(typeof(RootUI), "UITemplate"), "Id", page, "Prefab", viewer)));
            root.SetActive(true);
            PlayerLoopRunner.RunFrames(1);
            return data;
        }

        static LocalizedString Text(string key, string text)
        {
            UnityEngine.Localization.Settings.LocalizationSettings.RegisterString("UI", key, text);
            return new LocalizedString("UI", key);
        }

        static GameObject Setup_Prefab() => TalviNex.Player.Setup.Prefab("UI/DeliveryViewer", go =>
        {
            var viewer = TalviNex.Player.Setup.Fill(go.AddComponent<DeliveryViewerUI>(), 2);
            Rows.Set(TalviNex.Player.Setup.Get(viewer, "_offeringView"), "_itemTemplate", Text("Delivery.Item", "{0} x{1}"));
            Rows.Set(TalviNex.Player.Setup.Get(viewer, "_rewardView"), "_rewardTemplate", Text("Delivery.Reward", "{1} {0}"));
        });

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            if (args.Length > 0 && args[0] == "viewer") { Viewer(input, output); return 0; }
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
