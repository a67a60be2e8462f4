// Items and currency added, removed and counted through InventoryUtility, with the stack-size
// restriction of a fixed-size bag and the overflow failsafes (story item kept, dropped item split).
using System.IO;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Exchange;
using UnityEngine;

namespace TalviNex.Player
{
    public static class ItemsJob
    {
        /// <summary>
        /// Set by Setup and read by other jobs, such as ItemActionsJob and ItemUseJob.
        /// </summary>
        public static ItemDefinition Apple, Gem;

        // The player: inventory ID 1 with one fixed-size bag of `stacks` stacks (10 a stack, Gem 3), a currency owner.
        public static Inventory Setup(int stacks = 2)
        {
            // Clearing the manager and then reading Instance leaves a fresh, empty manager for the
            // definitions below.
            Boot.Start(null, null);
            InventorySystemManager.Clear();
            _ = InventorySystemManager.Instance;
            // Unregistering first replaces any earlier StaticVariables resource with a new
            // instance, whose type is looked up by name in the game assembly.
            Resources.Unregister("StaticVariables");
            Resources.Register("StaticVariables", ScriptableObject.CreateInstance(Boot.Game.GetType("TalviNex.StaticVariableAsset")));
            TalviNex.Player.Setup.Notifications();
            // All three currencies are registered, so the money calls in Run can find each of them
            // by name.
            foreach (var name in new[] { InventoryUtility.CURRENCY_NAME_MONEY, InventoryUtility.CURRENCY_NAME_WITCH_MONEY, InventoryUtility.CURRENCY_NAME_RITORING })
                InventorySystemManager.RegisterCurrency(Currency.Create(name));
            var food = ItemCategory.Create("Food");
            Apple = ItemDefinition.Create("Apple", food);
            Gem = ItemDefinition.Create("Gem", food);
            // Gem's stack size is 3, against 10 for Apple.
            Gem.Attributes.SetAttribute(new Attribute<int>("StackSize", 3));
            InventorySystemManager.RegisterItemDefinition(Apple);
            InventorySystemManager.RegisterItemDefinition(Gem);
            var player = new GameObject("Player");
            // The player stays inactive until its bag, restriction and owners are attached, so its
            // components only start with all of them in place.
            player.SetActive(false);
            var bag = new FixedSizeItemCollection { Name = "Bag", Purpose = ItemCollectionPurpose.Main };
            bag.SetNumberOfStacks(stacks);
            var inventory = player.AddComponent<Inventory>();
            Rows.Set(inventory, "m_ItemCollections", new System.Collections.Generic.List<ItemCollection> { bag });
            inventory.AddRestriction(new FixedSizeItemCollectionStackSizeRestriction());
            player.AddComponent<CurrencyOwner>();
            player.AddComponent<InventoryIdentifier>();
            player.SetActive(true);
            inventory.Initialize(true);
            return inventory;
        }

        /// <summary>
        /// Each call creates a new item instance, so two calls never share one.
        /// </summary>
        public static ItemInfo Info(ItemDefinition definition, int amount) => new ItemInfo(InventorySystemManager.CreateItem(definition), amount);

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            var inventory = Setup();
            var bag = inventory.MainItemCollection;
            output.WriteLine($"player inventory found: {InventoryUtility.PlayerInventory == inventory}");
            // 25 apples at 10 a stack need ceil(25 / 10) = 3 stacks, but the bag has 2.
            output.WriteLine($"can add 25 Apple: {InventoryUtility.CanAddItem(null, Info(Apple, 25))}");
            // 12 apples fill two stacks as 10 and 2, which takes the whole bag.
            output.WriteLine($"added 12 Apple: {InventoryUtility.AddItem(null, Info(Apple, 12), null, InventoryUtility.NotificationType.Default)}; Apple {InventoryUtility.GetItemCount(null, Apple)}");
            // With both stacks taken by apples, 5 gems, needing 3 + 2, have no room.
            output.WriteLine($"Gem fits: {InventoryUtility.CanAddItem(Info(Gem, 5), bag)}; added {InventoryUtility.AddItem(inventory, Info(Gem, 5))}; Gem {InventoryUtility.GetItemCount(null, "Gem")}");
            var pickup = new GameObject("StoryPickup");
            // The bag is full here. The pickup object is checked afterwards with Unity's null
            // test, which reports false for a destroyed object.
            InventoryUtility.AddItemWithFailsafe(null, Info(Gem, 4), new AddItemFailsafeStoryItem(pickup, null));
            output.WriteLine($"story item of 4 Gem when full: Gem {InventoryUtility.GetItemCount(null, Gem)}, pickup kept {pickup != null}");
            // Twelve apples less five leave 7, which fit one stack and free the other for the
            // second gem try.
            InventoryUtility.RemoveItem(null, Info(Apple, 5));
            // Four gems at 3 a stack need two stacks while only one is free.
            InventoryUtility.AddItemWithFailsafe(null, Info(Gem, 4), new AddItemFailsafeStoryItem(pickup, null));
            output.WriteLine($"removed 5 Apple: Apple {InventoryUtility.GetItemCount(null, Apple)}; story item of 4 Gem: Gem {InventoryUtility.GetItemCount(null, Gem)}, pickup kept {pickup != null}");
            // 6000 given less 1500 removed leaves 4500 money; witch money gets 30 and ritoring
            // gets none.
            InventoryUtility.GiveMoney(6000);
            InventoryUtility.RemoveMoney(1500);
            InventoryUtility.GiveCurrency(new CurrencyAmount(InventorySystemManager.GetCurrency(InventoryUtility.CURRENCY_NAME_WITCH_MONEY), 30));
            output.WriteLine($"money {InventoryUtility.GetMoney()}, witch money {InventoryUtility.GetWitchMoney()}, ritoring {InventoryUtility.GetRitoringMoney()}");
            // A pickup that tells the player and sends its "Add_<item>" message (what story triggers wait for).
            var heard = 0;
            // The handler only counts calls, so `heard` shows how many "Add_Apple" messages
            // arrived.
            GameplayIngredients.Messager.Message onApple = _ => heard++;
            GameplayIngredients.Messager.RegisterMessage("Add_Apple", onApple);
            // Reaches the acquire presenter's queue through its members. Draining it first means
            // any toast read below comes from this pickup.
            var toasts = (INotificationQueue<IAcquireMessageFormat>)TalviNex.Player.Setup.Get(TalviNex.Player.Setup.Get(Object.FindObjectOfType<NotificationCenter>(), "_acquireNotificationPresenter"), "<Queue>k__BackingField");
            while (toasts.HasAny()) toasts.Pull();
            // The name entry gives the toast something to show and is removed right after, since
            // the string table is shared.
            UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.AddEntry("Item", "Apple_Name", "Apple");
            InventoryUtility.AddItem(null, Info(Apple, 2), null, InventoryUtility.NotificationType.Default, sendMessage: true);
            // Removing the handler keeps later messages from reaching the counter.
            GameplayIngredients.Messager.RemoveMessage("Add_Apple", onApple);
            UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.GetTable("Item").RemoveEntry("Apple_Name");
            // Reads "none" when the pickup queued no toast.
            var toast = toasts.HasAny() ? toasts.Pull().Text : "none";
            output.WriteLine($"2 Apple picked up: Apple {InventoryUtility.GetItemCount(null, Apple)}, toast '{toast}', 'Add_Apple' heard {heard}");
            return 0;
        }
    }
}
