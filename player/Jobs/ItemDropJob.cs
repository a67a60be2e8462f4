// Drop items from the legacy inventory window. Opening a slot's tooltip runs the drop entry's checks
// (DropToolTipMenuItem: the item's "Droppable" attribute first, then dropping allowed, set from Lua); a refused drop
// entry shows its localized refusal as a system message; else a stack of more than one opens the amount counter, whose
// drop sends the global "DropItem" event: the drop action set takes the amount out of the bag and leaves it at the
// player's feet, and raises the invoker's drop event.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.ItemActions;
using PixelCrushers.DialogueSystem;
using TalviNex.UI.Core.UVMP.Components;
using UnityEngine;
using UnityEngine.Localization.Settings;

namespace TalviNex.Player
{
    public static class ItemDropJob
    {
        public static List<string> Run()
        {
            LegacyInventoryJob.Setup();
            var bag = LegacyInventoryJob.Bag.MainItemCollection;
            Setup.Notifications();
            LocalizationSettings.RegisterString(PlayerItemDropUtility.TABLE_UI, PlayerItemDropUtility.NOT_ALLOWED_MESSAGE_KEY, "You can't drop items here.");
            LocalizationSettings.RegisterString(PlayerItemDropUtility.TABLE_UI, PlayerItemDropUtility.NOT_DROPPABLE_MESSAGE_KEY, "This item can't be dropped.");
            ItemsJob.Apple.Attributes.SetAttribute(new Attribute<bool>("Droppable", true));
            new GameObject("Dialogue Manager").AddComponent<CustomDialogueLuaFunctions>();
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

            // The window's drop entry with its menu item and the amount counter; the tooltip's open event runs the entry's checks.
            var ui = LegacyInventoryJob.UI;
            var entry = ui.transform.parent.Find("Tooltip/Items/Drop");
            var counter = (DropItemCounterUI)Setup.Fill(UIJobs.Add<DropItemCounterUI>(UIJobs.Child(ui.gameObject, "DropCounter"), "_inventoryUI", ui), 3);
            var counterAmount = (AdjustCounterUIViewModel)Setup.Get(counter, "_adjustCounterUIViewModel");
            Rows.Set(counterAmount, "_view", Setup.Fill(counterAmount.GetComponent<AdjustCounterUIView>(), 1));
            var dropItem = UIJobs.Add<DropToolTipMenuItem>(entry.gameObject, "_inventoryUI", ui, "_inventoryTooltipMenuItem", entry.GetComponent<InventoryTooltipMenuItem>(), "_dropItemCounterUI", counter);
            ((UnityEngine.Events.UnityEvent<ItemInfo>)Setup.Get(entry.parent.parent.GetComponent<InventoryTooltipMenu>(), "_onOpened")).AddListener(dropItem.CheckTooltipIsDisable);

            var lines = new List<string>();
            string Bag() => string.Join(", ", bag.GetAllItemStacks().Where(s => s.Item != null).Select(s => $"{s.Item.name} x{s.Amount}"));
            // The player opens the window, submits the item's slot, then the drop entry, and picks the amount on the counter.
            void Drop(ItemDefinition definition, int amount)
            {
                ((IUIController)LegacyInventoryJob.Controller).Open(new InventoryUIData());
                PlayerLoopRunner.RunFrames(2);
                var slot = ui.InventoryItemSlotMenu.transform.Find("Slots").Cast<Transform>()
                    .First(t => t.GetComponent<InventoryItemSlot>().GetSlotDataDirectly() is ItemInfo i && i.Item.ItemDefinition == definition);
                StorageBoxJob.Submit(slot.gameObject);
                StorageBoxJob.Submit(entry.gameObject);
                if (counter.IsOpened)
                {
                    counterAmount.SetAmountWithoutNotify(amount);
                    counter.DropItem();
                }
                PlayerLoopRunner.RunFrames(2);
                var refusals = new List<string>();
                for (string m; (m = DeliveryPageJob.NotificationsLine()) != "none";) refusals.Add(m);
                for (int i = 0; i < 3 && LegacyInventoryJob.Controller.IsOpened; i++) LegacyInventoryJob.Controller.Cancel();
                var left = Object.FindObjectsOfType<Transform>().Where(t => t.name.Contains(" x")).Select(t => t.name);
                lines.Add($"drop {amount} {definition.name}: {(refusals.Count == 0 ? "dropped" : string.Join(" | ", refusals.Distinct()))}; bag {Bag()}; on the ground [{string.Join(", ", left)}]; drop events {drops}");
            }

            Drop(ItemsJob.Apple, 2);
            Drop(ItemsJob.Gem, 1);
            Lua.Run("SetDropAllowed(false)");
            Drop(ItemsJob.Apple, 1);
            Drop(ItemsJob.Gem, 1);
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
