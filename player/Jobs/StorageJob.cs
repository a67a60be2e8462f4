// Storage boxes. A shed box unlocks slot pages by level (set from Lua), opens on the inventory page
// from its caller under a popup pause with only storable, unlisted items available, takes the overflow of a gift that
// does not fit in the bag, is saved under its storage ID and loaded back into a new box; the static storages' contents
// are mailed to the player in one mail and the boxes emptied.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using PixelCrushers.DialogueSystem;
using TalviNex.MailSystem;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.NewInventory.Contents;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;

namespace TalviNex.Player
{
    public static class StorageJob
    {
        public static ItemDefinition Herb, Cookie, Ribbon, Stone;
        public static StorageInventoryPageOptions Opened;

        // The mail job's player (a bag of 4 stacks) and mail system; herbs (stacks of 5) and stones may be stored, cookies
        // are marked not storable and ribbons have no such mark; the inventory page under the default UI root.
        public static void Setup()
        {
            MailJob.Setup();
            Herb = InventorySystemManager.GetItemDefinition("Herb");
            Cookie = InventorySystemManager.GetItemDefinition("Cookie");
            Ribbon = InventorySystemManager.GetItemDefinition("Ribbon");
            Stone = ItemDefinition.Create("Stone", ItemCategory.Create("Materials"));
            InventorySystemManager.RegisterItemCategory(Herb.Category);
            InventorySystemManager.RegisterItemCategory(Stone.Category);
            InventorySystemManager.RegisterItemDefinition(Stone);
            Herb.Attributes.SetAttribute(new Attribute<int>("StackSize", 5));
            Herb.Attributes.SetAttribute(new Attribute<bool>("Storable", true));
            Stone.Attributes.SetAttribute(new Attribute<bool>("Storable", true));
            Cookie.Attributes.SetAttribute(new Attribute<bool>("Storable", false));
            Resources.Unregister("MailCatalogContainer/MailCatalogContainer");
            Resources.Register("MailCatalogContainer/MailCatalogContainer", Rows.Asset<MailCatalogContainer>("MailCatalogContainer", "_catalogs", new object[] { new MailCatalog("StorageItems") }));
            Addressables.Register("Mails/StorageItems.asset", Rows.Asset<MailAsset>("StorageItems", "_type", MailAsset.MailType.BoxMail, "_author", "Storage"));
            var page = TalviNex.Player.Setup.Prefab("UI/NewInventory", go => TalviNex.Player.Setup.Fill(go.AddComponent<PageUIView>(), 1));
            var root = new GameObject("DefaultUI");
            root.SetActive(false);
            UIJobs.Add<RootUI>(root, "_id", "DefaultUI", "_uiTemplates", new[] { Rows.Make(Rows.Nested(typeof(RootUI), "UITemplate"), "Id", "NewInventory", "Prefab", page) });
            root.SetActive(true);
            Opened = null;
            UIManager.GetRootUI("DefaultUI").GetUIController<PageUIView>().OnOpenEvent += data => Opened = data as StorageInventoryPageOptions;
            new GameObject("Dialogue Manager").AddComponent<CustomDialogueLuaFunctions>();
        }

        // A box as its prefab holds it: the box, its inventory (the first page a fixed-size collection, one stack a slot up
        // to the item's stack size) and its saver; 8 slots a level, 24 a page, levels 1 to 9 unless fields say otherwise.
        public static ItemStorageBox Box(string id, params object[] fields)
        {
            var box = Unstarted(id, fields);
            PlayerLoopRunner.RunFrames(1);
            return box;
        }

        // The box awake but not yet started (its Start runs on the next frame).
        public static ItemStorageBox Unstarted(string id, params object[] fields)
        {
            var go = new GameObject(id);
            go.SetActive(false);
            UIJobs.Add<Inventory>(go, "m_ItemCollections", new List<ItemCollection> { new FixedSizeItemCollection { Name = "Page", Purpose = ItemCollectionPurpose.Main } });
            var box = UIJobs.Add<ItemStorageBox>(go, "_storageID", id, "_blacklistCategories", new ItemCategory[0], "_whitelistCategories", new ItemCategory[0],
                "_blacklistItemDefinitions", new ItemDefinition[0], "_whitelistItemDefinitions", new ItemDefinition[0],
                "_onOpen", new UnityEvent(), "_onPutIn", new UnityEvent(), "_onPutOut", new UnityEvent(), "_onClose", new UnityEvent());
            for (int i = 0; i < fields.Length; i += 2) Rows.Set(box, (string)fields[i], fields[i + 1]);
            go.GetComponent<Inventory>().AddRestriction(new FixedSizeItemCollectionStackSizeRestriction());
            go.AddComponent<ItemStorageBoxSaver>();
            go.SetActive(true);
            return box;
        }

        public static string Pages(ItemStorageBox box) => string.Join("/", box.Inventory.ItemCollectionsReadOnly.Select(c => c.GetAllItemStacks().Count));

        public static string Contents(ItemStorageBox box) => string.Join(", ", box.Inventory.ItemCollectionsReadOnly.SelectMany(c => c.GetAllItemStacks())
            .Where(s => s.Item != null && s.Amount > 0).GroupBy(s => s.Item.name).Select(g => $"{g.Key} x{g.Sum(s => s.Amount)}"));

        public static string Lua(string code) => PixelCrushers.DialogueSystem.Lua.Run(code).AsString;

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var shed = Box("Shed", "_blacklistCategories", new[] { Stone.Category });
            output.WriteLine($"shed: level {shed.UnlockLevel}, pages {Pages(shed)}");
            Lua("SetStorageLevel(\"Shed\", 4)");
            output.WriteLine($"set to level 4: pages {Pages(shed)}");
            Lua("AddStorageLevel(\"Shed\")");
            output.WriteLine($"one level more: Lua level {Lua("return GetStorageLevel(\"Shed\")")} (start {Lua("return GetStorageStartLevel(\"Shed\")")}), pages {Pages(shed)}; unknown box {Lua("return GetStorageLevel(\"Attic\")")}");

            var caller = UIJobs.Add<ItemStorageBoxCaller>(new GameObject("ShedDoor"), "_storageID", "Shed");
            var closed = 0;
            caller.OnClose.AddListener(() => closed++);
            caller.Open();
            string Available(ItemDefinition d) => $"{d.name} {Opened.OnPredicateAvailableItem(default, new ItemStack(new ItemAmount(InventorySystemManager.CreateItem(d), 1)))}";
            output.WriteLine($"opened: trading the shed {Opened.TradingInventoryItemCollection == shed.Inventory.MainItemCollection}, paused {PauseController.IsGameTimePaused}; " +
                $"available: {string.Join(", ", new[] { Herb, Cookie, Ribbon, Stone }.Select(Available))}");
            Opened.OnClose();
            output.WriteLine($"closed: close events {closed}, paused {PauseController.IsGameTimePaused}");
            PlayerLoopRunner.RunSeconds(0.1f);
            output.WriteLine($"a moment later: paused {PauseController.IsGameTimePaused}");

            InventoryUtility.AddItem(InventoryUtility.PlayerInventory, new ItemInfo(InventorySystemManager.CreateItem(Herb), 12));
            Lua("GiveItemOrGoToStorageOnFail(\"Herb\", 9, \"Shed\")");
            output.WriteLine($"gift of 9 herbs with 12 in the bag: bag Herb {InventoryUtility.GetItemCount(null, Herb)}, shed {Contents(shed)}");
            Lua("GiveItemOrGoToStorageOnFail(\"Herb\", 8, \"Shed\")");
            output.WriteLine($"gift of 8 more: bag Herb {InventoryUtility.GetItemCount(null, Herb)}, shed {Contents(shed)}");

            shed.GetComponent<ItemStorageBoxSaver>().Save();
            Object.DestroyImmediate(shed.gameObject);
            shed = Box("Shed");
            output.WriteLine($"new shed before loading: level {shed.UnlockLevel}, {(Contents(shed).Length == 0 ? "empty" : Contents(shed))}");
            shed.GetComponent<ItemStorageBoxSaver>().Load();
            output.WriteLine($"loaded: level {shed.UnlockLevel}, pages {Pages(shed)}, {Contents(shed)}");

            var cellar = Box("Cellar");
            InventoryUtility.AddItem(cellar.Inventory, new ItemInfo(InventorySystemManager.CreateItem(Stone), 2));
            InventoryUtility.AddItem(cellar.Inventory, new ItemInfo(InventorySystemManager.CreateItem(Herb), 3));
            var sender = UIJobs.Add<StaticStorageItemSender>(new GameObject("StaticStorages"), "_staticStorages", new[] { shed, cellar },
                "_mailAssetToSendItems", Rows.Asset<MailAsset>("StorageItems"));
            sender.SendMail();
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"static storages mailed: {string.Join(", ", MailBoxData.NormalMails.Select(m => $"{m.CatalogID} [{m.State}]{string.Concat(m.ItemIDWithAmount.Select(p => $" {p.Object} x{p.Amount}"))}"))}; " +
                $"shed {(Contents(shed).Length == 0 ? "empty" : Contents(shed))}, cellar {(Contents(cellar).Length == 0 ? "empty" : Contents(cellar))}");
            return 0;
        }
    }
}
