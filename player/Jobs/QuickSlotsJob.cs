// The quick slots over the bag's potions: stacks of one definition merge into one slot, next/previous wrap
// around the filled slots, use hands on the selected item, equip jumps to an item, and a shrinking list keeps the
// selection on a filled slot.
using System.Collections.Generic;
using System.IO;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using UnityEngine;

namespace TalviNex.Player
{
    public static class QuickSlotsJob
    {
        /// <summary>
        /// Set by Setup; Slots and Bag are shared with QuickSlotHudJob, which calls Setup and then
        /// drives the same controller.
        /// </summary>
        public static ItemDefinition Heal, Speed, Jump;
        public static QuickSlotController Slots;
        public static Inventory Bag;
        /// <summary>
        /// Collects the controller's three events as text in the order they fire; Run prints them
        /// and clears them after each line.
        /// </summary>
        public static List<string> Events = new List<string>();

        /// <summary>
        /// Every potion has a stack size of 3 and is registered with the inventory system, so Run
        /// can find it by name through GetItemDefinition.
        /// </summary>
        static ItemDefinition Potion(string name, ItemCategory category)
        {
            var definition = ItemDefinition.Create(name, category);
            definition.Attributes.SetAttribute(new Attribute<int>("StackSize", 3));
            InventorySystemManager.RegisterItemDefinition(definition);
            return definition;
        }

        /// <summary>
        /// Formats an item as "&lt;definition name&gt; x&lt;amount&gt;", for example "HealPotion
        /// x5", or "none" when there is no item.
        /// </summary>
        public static string Name(ItemInfo? info) => info.HasValue ? $"{info.Value.Item.ItemDefinition.name} x{info.Value.Amount}" : "none";

        public static void Setup()
        {
            Bag = ItemsJob.Setup(8);
            var potions = ItemCategory.Create("Potion");
            Heal = Potion("HealPotion", potions);
            Speed = Potion("SpeedPotion", potions);
            Jump = Potion("JumpPotion", potions);
            // Five heal potions go in with a stack size of 3, across two AddItem calls of 3 and 2;
            // the header says stacks of one definition merge into one slot.
            Bag.AddItem(Heal, 3);
            Bag.AddItem(Heal, 2);
            // The apples belong to no selected category, so only the three potion kinds can fill
            // the quick slots.
            Bag.AddItem(ItemsJob.Apple, 4);
            Bag.AddItem(Speed, 1);
            Bag.AddItem(Jump, 2);
            var go = new GameObject("QuickSlot");
            // The controller is added while its object is inactive, so its inventory and
            // categories are set before it starts.
            go.SetActive(false);
            Slots = go.AddComponent<QuickSlotController>();
            Rows.Set(Slots, "_inventory", Bag);
            Rows.Set(Slots, "_selectedCategories", new[] { potions });
            Events.Clear();
            // The handlers are attached before the object is activated, so the "start" line shows
            // the events raised as the controller first fills its slots.
            Slots.OnChangedQuickSlotIndex += (before, after, dir) => Events.Add($"changed {Name(before)} -> {Name(after)} ({dir})");
            Slots.OnUpdateQuickSlotData += current => Events.Add($"slots updated, current {Name(current)}");
            Slots.OnUseQuickSlot += used => Events.Add($"use {Name(used)}");
            go.SetActive(true);
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // Lists only stacks that hold an item, each as "<name> x<amount>".
            output.WriteLine("bag: " + string.Join(", ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(Bag.MainItemCollection.GetAllItemStacks(), s => s.Item != null), s => $"{s.Item.ItemDefinition.name} x{s.Amount}")));
            output.WriteLine($"start: {string.Join("; ", Events)}; current {Name(Slots.CurrentSlotItem)}");
            Events.Clear();
            Jobs.Lines(input, output, new[] { "next", "next", "use", "next", "previous", "remove JumpPotion 2", "remove SpeedPotion 1", "use", "equip HealPotion" }, line =>
            {
                var word = line.Split(' ');
                // Looks up the definition named in the line's second word, passed through
                // Jobs.Known together with that name.
                ItemDefinition Def() => Jobs.Known(InventorySystemManager.GetItemDefinition(word[1]), word[1]);
                switch (word[0])
                {
                    case "next": Slots.MoveNextSlot(); break;
                    case "previous": Slots.MovePreviousSlot(); break;
                    case "use": Slots.UseQuickSlot(); break;
                    // The value EquipDesignatedItem returns is added to Events, so it is printed
                    // with the events of the same line.
                    case "equip": Events.Add("equipped " + Slots.EquipDesignatedItem(Def())); break;
                    // The line's second word names the potion and its third gives the count;
                    // int.Parse throws if the count is not a number.
                    case "remove": InventoryUtility.RemoveItem(Bag, ItemsJob.Info(Def(), int.Parse(word[2]))); break;
                }
                output.WriteLine($"> {line}: {string.Join("; ", Events)}; current {Name(Slots.CurrentSlotItem)}");
                Events.Clear();
            });
            return 0;
        }
    }
}
