// A storage chest placed as a furniture prop in grid build mode. The chest's box is dynamic: it
// is saved under its prop instance, so its level (set from Lua) and contents go with it when it is picked up and placed
// elsewhere and come back when the room is saved and loaded; a chest with something in it cannot go back into the
// furniture catalogue, an empty one can.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.GridBuildingSystem;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.Player
{
    public static class PlacedStorageJob
    {
        public static ItemDefinition Herb;

        // The chest prefab: the prop, its box (2 slots a level, 4 a page, levels 1 to 4), the box's inventory and saver.
        static void Chest(GameObject prefab)
        {
            UIJobs.Add<Inventory>(prefab, "m_ItemCollections", new List<ItemCollection> { new FixedSizeItemCollection { Name = "Page", Purpose = ItemCollectionPurpose.Main } });
            UIJobs.Add<ItemStorageBox>(prefab, "_storageID", "Chest", "_isDynamic", true, "_propObject", prefab.GetComponent<PropObject>(),
                "_itemCollectionSlotCountLimit", 4, "_slotCountUnlockedPerLevel", 2, "_maxUnlockLevel", 4,
                "_blacklistCategories", new ItemCategory[0], "_whitelistCategories", new ItemCategory[0], "_blacklistItemDefinitions", new ItemDefinition[0],
                "_whitelistItemDefinitions", new ItemDefinition[0], "_onOpen", new UnityEvent(), "_onPutIn", new UnityEvent(), "_onPutOut", new UnityEvent(), "_onClose", new UnityEvent());
            prefab.AddComponent<ItemStorageBoxSaver>();
        }

        public static void Setup()
        {
            GridBuildingJob.Setup(() => GridBuildingJob.Prop("Chest", GridRegion.Ground, PropData.Attribute.None, GridBuildingJob.Tile("Chest", PropRotation.Front, Vector2Int.one, Chest)));
            GridBuildingJob.Inventory.Add("Chest");
            Herb = ItemDefinition.Create("Herb", ItemCategory.Create("Herbs"));
            InventorySystemManager.RegisterItemDefinition(Herb);
            new GameObject("Dialogue Manager").AddComponent<CustomDialogueLuaFunctions>();
            UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.AddEntry("GridBuilding", "CannotPutInCatalog", "Empty it first.");
        }

        public static string Chest()
        {
            if (!ItemStorageBoxCache.TryGetValue("Chest", out var box)) return "no chest";
            var prop = box.GetComponent<PropObject>();
            return $"chest level {StorageJob.Lua("return GetStorageLevel(\"Chest\")")}, pages {StorageJob.Pages(box)}, " +
                $"holds {(StorageJob.Contents(box).Length > 0 ? StorageJob.Contents(box) : "nothing")}, saved as {box.GetComponent<ItemStorageBoxSaver>().FullKey == prop.InstanceID + ItemStorageBoxSaver.SAVE_KEY_POSTFIX}";
        }

        // Where the chest stands or that the cursor holds it, and the catalogue's chests (in use / owned).
        static string Room()
        {
            var placed = GridBuildingJob.Space.PropTilemaps.SelectMany(t => t.cellBounds.allPositionsWithin.Select(p => t.GetTile<PropTile>(p)))
                .Where(p => p != null && p.PropID == "Chest").Select(p => $"{p.Position.x},{p.Position.y}").ToList();
            var held = GridBuildingJob.Cursor.HoldingPropData.PropData?.ID == "Chest";
            var chests = GridBuildingJob.Inventory.ItemCollection.FirstOrDefault(i => i.GridBuildingAsset.ID == "Chest");
            return $"{(placed.Count > 0 ? "placed at " + string.Join(" ", placed) : "not placed")}, {(held ? "held" : "not held")}, catalogue chests {(chests == null ? "none" : $"{chests.AmountOfUses}/{chests.TotalAmount}")}";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            void Do(params string[] lines)
            {
                foreach (var line in lines) GridBuildingJob.Do(line);
                var told = DeliveryPageJob.NotificationsLine();
                output.WriteLine($"{string.Join(", ", lines)}: {Chest()}; {Room()}{(told == "none" ? "" : $"; told '{told}'")}");
            }
            Do("select Chest", "enter");
            StorageJob.Lua("SetStorageLevel(\"Chest\", 3)");
            ItemStorageBoxCache.AddItem("Chest", Herb, 3);
            output.WriteLine($"level 3 set from Lua, 3 herbs put in: {Chest()}");
            Do("enter", "x");
            Do("right", "enter");
            Do("save", "clear");
            Do("load");
            ItemStorageBoxCache.TryGetValue("Chest", out var box);
            InventoryUtility.RemoveItem(box.Inventory, new ItemInfo(Herb, 3));
            Do("enter", "x");
            UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.GetTable("GridBuilding").RemoveEntry("CannotPutInCatalog");
            return 0;
        }
    }
}
