// Job 32 (045): drop items from the inventory. The drop menu's checks (dropping allowed, set from Lua; the item's
// "Droppable" attribute) give their localized refusals; the global "DropItem" event runs the drop action set, which takes
// the amount out of the bag and leaves it at the player's feet, and raises the invoker's drop event.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.Shared.Events;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.ItemActions;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.Localization.Settings;

namespace TalviNex.Player
{
    public static class ItemDropJob
    {
        public static List<string> Run()
        {
            var inventory = ItemsJob.Setup();
            var bag = inventory.MainItemCollection;
            LocalizationSettings.RegisterString(PlayerItemDropUtility.TABLE_UI, PlayerItemDropUtility.NOT_ALLOWED_MESSAGE_KEY, "You can't drop items here.");
            LocalizationSettings.RegisterString(PlayerItemDropUtility.TABLE_UI, PlayerItemDropUtility.NOT_DROPPABLE_MESSAGE_KEY, "This item can't be dropped.");
            ItemsJob.Apple.Attributes.SetAttribute(new Attribute<bool>("Droppable", true));
            var setter = LuaUtility.FindAllLuaFunction(false).First(f => f.key == nameof(PlayerItemDropUtility.SetDropAllowed));
            Lua.RegisterFunction(setter.key, null, setter.value);
            bag.AddItem(ItemsJob.Info(ItemsJob.Apple, 5));
            bag.AddItem(ItemsJob.Info(ItemsJob.Gem, 2));

            var set = ScriptableObject.CreateInstance<ItemActionSet>();
            set.ItemActionCollection.Add(new DropItemAction { PickUpItemPrefab = new GameObject("Pickup") });
            var invokerObject = new GameObject("ItemDropInvoker");
            invokerObject.SetActive(false);
            var invoker = invokerObject.AddComponent<PlayerItemDropActionInvoker>();
            Rows.Set(invoker, "_dropItemActionSet", set);
            int drops = 0;
            ((UnityEngine.Events.UnityEvent)Setup.Get(invoker, "_onDrop")).AddListener(() => drops++);
            invokerObject.SetActive(true);

            var lines = new List<string>();
            string Bag() => string.Join(", ", bag.GetAllItemStacks().Where(s => s.Item != null).Select(s => $"{s.Item.name} x{s.Amount}"));
            // What the inventory's drop menu does: both checks, then the event.
            void Drop(ItemDefinition definition, int amount)
            {
                var stack = bag.GetAllItemStacks().First(s => s.Item != null && s.Item.ItemDefinition == definition);
                var info = new ItemInfo(stack.Item, amount, bag, stack);
                var allowed = PlayerItemDropUtility.IsDropAllowed(out var notAllowed);
                var droppable = PlayerItemDropUtility.IsCurrentItemDroppable(info, out var notDroppable);
                if (allowed && droppable) EventHandler.ExecuteEvent("DropItem", info);
                var left = Object.FindObjectsOfType<Transform>().Where(t => t.name.Contains(" x")).Select(t => t.name);
                lines.Add($"drop {amount} {definition.name}: {(allowed ? droppable ? "dropped" : notDroppable : notAllowed)}; bag {Bag()}; on the ground [{string.Join(", ", left)}]; drop events {drops}");
            }

            Drop(ItemsJob.Apple, 2);
            Drop(ItemsJob.Gem, 1);
            Lua.Run("SetDropAllowed(false)");
            Drop(ItemsJob.Apple, 1);
            Lua.Run("SetDropAllowed(true)");
            Drop(ItemsJob.Apple, 3);
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
