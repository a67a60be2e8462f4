// Equipment. The player's equipment (inventory ID 2) has a broomstick slot and a bait slot; items
// equipped move from the bag into their slot, a second broomstick swaps with the first, unequipping returns it; the
// Unequip item action takes the bait back into the bag when there is room.
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using UnityEngine;

namespace TalviNex.Player
{
    public static class EquipJob
    {
        public static ItemDefinition Broom, FastBroom, Worm;

        /// <summary>
        /// The stack count is passed through to ItemsJob.Setup.
        /// </summary>
        public static EquipmentInventory Setup(int stacks = 4)
        {
            ItemsJob.Setup(stacks);
            // Each slot below accepts one category: the broomstick slot takes brooms and the bait
            // slot takes baits.
            var brooms = ItemCategory.Create("Broomstick", 3204120313);
            var baits = ItemCategory.Create("Bait", 17);
            InventorySystemManager.RegisterItemCategory(brooms);
            InventorySystemManager.RegisterItemCategory(baits);
            InventorySystemManager.RegisterItemDefinition(Broom = ItemDefinition.Create("Broom", brooms));
            InventorySystemManager.RegisterItemDefinition(FastBroom = ItemDefinition.Create("FastBroom", brooms));
            InventorySystemManager.RegisterItemDefinition(Worm = ItemDefinition.Create("Worm", baits));
            var slots = ScriptableObject.CreateInstance<ItemSlotSet>();
            slots.AddSlot(new ItemSlot(InventoryUtility.EQUIPMENT_SLOT_NAME_BROOMSTICK, brooms));
            slots.AddSlot(new ItemSlot(InventoryUtility.EQUIPMENT_SLOT_NAME_BAIT, baits));
            var go = new GameObject("PlayerEquipment");
            // The object stays inactive while its item collections are assigned, so the inventory
            // starts with the single Equipment slot collection.
            go.SetActive(false);
            var equipment = go.AddComponent<EquipmentInventory>();
            Rows.Set(equipment, "m_ItemCollections", new System.Collections.Generic.List<ItemCollection> { new ItemSlotCollection { Name = "Equipment", ItemSlotSet = slots } });
            // The player-equipment ID is what lets InventoryUtility.PlayerEquipment find this
            // inventory, which Run checks first.
            go.AddComponent<InventoryIdentifier>().ID = InventoryUtility.INVENTORY_ID_PLAYER_EQUIPMENT;
            go.SetActive(true);
            return equipment;
        }

        /// <summary>
        /// Returns the first stack in the player's main collection that holds the definition. First
        /// throws when there is none, so it is only called while that item is in the bag.
        /// </summary>
        static ItemInfo InBag(ItemDefinition definition) =>
            InventoryUtility.PlayerInventory.MainItemCollection.GetAllItemStacks().First(s => s.Item != null && s.Item.ItemDefinition == definition).ItemInfo;

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            var equipment = Setup();
            var player = InventoryUtility.PlayerInventory;
            // Puts one Broom, one FastBroom and five Worms in the bag.
            foreach (var (definition, amount) in new[] { (Broom, 1), (FastBroom, 1), (Worm, 5) })
                InventoryUtility.AddItem(player, ItemsJob.Info(definition, amount));
            string State() => $"broomstick {InventoryUtility.GetBroomstickEquipmentInfo().Item?.name ?? "none"}, bait {InventoryUtility.GetBaitEquipmentInfo().Amount}; bag: " +
                string.Join(", ", new[] { Broom, FastBroom, Worm }.Select(d => $"{d.name} {InventoryUtility.GetItemCount(null, d)}"));
            output.WriteLine($"found: {InventoryUtility.PlayerEquipment == equipment}; is broomstick: {InventoryUtility.IsBroomstick(InBag(Broom))}");
            // Equipping moves Broom from the bag into the broomstick slot.
            output.WriteLine($"equip Broom {equipment.TryEquip(InBag(Broom))}: {State()}");
            // All five worms go to the bait slot.
            output.WriteLine($"equip Worm {equipment.TryEquip(InBag(Worm))}: {State()}");
            // FastBroom takes the broomstick slot and Broom returns to the bag.
            output.WriteLine($"equip FastBroom {equipment.TryEquip(InBag(FastBroom))}: {State()}");
            // Unequipping returns FastBroom to the main collection, leaving the broomstick slot
            // empty.
            output.WriteLine($"unequip broomstick {InventoryUtility.TryUnequipBroomstick(null, player.MainItemCollection)}: {State()}");
            // The Unequip item action: a broomstick only from a dismounted driver, bait whenever the bag has room.
            player.gameObject.tag = "Player";
            var unequip = new UnequipAction();
            // Broom is equipped again, so the action has a broomstick to judge.
            equipment.TryEquip(InBag(Broom));
            var bait = InventoryUtility.GetBaitEquipmentInfo();
            // Checked before any VehicleDriver exists; the second check follows after adding one
            // that has never mounted.
            var broomAllowed = unequip.CanInvoke(InventoryUtility.GetBroomstickEquipmentInfo(), null);
            player.gameObject.AddComponent<VehicleDriver>();
            output.WriteLine($"unequip action: broomstick allowed with no driver {broomAllowed}, from a dismounted driver {unequip.CanInvoke(InventoryUtility.GetBroomstickEquipmentInfo(), null)}; bait allowed {unequip.CanInvoke(bait, null)}");
            // Twenty apples and three gems fill the bag, so the bait has nowhere to go and stays
            // equipped.
            InventoryUtility.AddItem(player, ItemsJob.Info(ItemsJob.Apple, 20));
            InventoryUtility.AddItem(player, ItemsJob.Info(ItemsJob.Gem, 3));
            unequip.InvokeAction(bait, null);
            output.WriteLine($"bait unequipped with the bag full: {State()}");
            // Removing the gems frees room, and the same action then takes the bait back.
            InventoryUtility.RemoveItem(player, ItemsJob.Info(ItemsJob.Gem, 3));
            unequip.InvokeAction(bait, null);
            output.WriteLine($"with room: {State()}");
            return 0;
        }
    }
}
