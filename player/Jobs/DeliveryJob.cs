// Job 5 (041): fulfil a delivery request. The client Mira registers with the delivery manager by her key; an order kept
// at the client gets a stash collection, the player's hand-ins leave the bag and build up in the stash, completion pays
// the reward (money) and empties the stash; an instant order takes the items without keeping them.
using System.Collections.Generic;
using System.IO;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Exchange;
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

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
