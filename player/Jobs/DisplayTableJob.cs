// Display tables. A gallery table that shows paintings and dolls opens on the inventory page under its
// title, with plants refused; each item placed puts a copy of its display prefab on the slot it lies in, taking one out
// clears that slot; the item filter runs the events of the category placed. The gallery keeper's line asks (Lua
// OpenDisplayTableUI) for the table to open once the player has read on to the conversation's end.
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;

namespace TalviNex.Player
{
    public static class DisplayTableJob
    {
        public static ItemDefinition Painting, Doll, Plant;

        /// <summary>
        /// Creates a definition under StorageJob's Stone category, marks it Storable and tags its
        /// DisplayableCategory, then registers it with the inventory system manager. When prefab is
        /// true it also attaches a DisplayPrefab built at Display/{name}Model; for example,
        /// Define("Doll", DisplayableCategory.Doll, true) asks for Display/DollModel.
        /// </summary>
        static ItemDefinition Define(string name, DisplayableCategory category, bool prefab)
        {
            // Relies on StorageJob.Stone, and Setup calls StorageJob.Setup before the first
            // Define.
            var definition = ItemDefinition.Create(name, StorageJob.Stone.Category);
            definition.Attributes.SetAttribute(new Attribute<bool>("Storable", true));
            definition.Attributes.SetAttribute(new Attribute<DisplayableCategory>("DisplayableCategory", category));
            if (prefab) definition.Attributes.SetAttribute(new Attribute<GameObject>("DisplayPrefab", TalviNex.Player.Setup.Prefab($"Display/{name}Model", go => { })));
            InventorySystemManager.RegisterItemDefinition(definition);
            return definition;
        }

        // The gallery: a storage box of one page of two slots holding the table, its two display slots and its bin.
        public static DisplayTable Setup()
        {
            StorageJob.Setup();
            Painting = Define("Painting", DisplayableCategory.Painting, true);
            Doll = Define("Doll", DisplayableCategory.Doll, true);
            // Plant gets a prefab too, but the table's allowed categories leave it out, so the
            // page refuses it.
            Plant = Define("Plant", DisplayableCategory.Plant, true);
            // The storage box's fields are passed as name/value pairs: a slot limit of 2, 2 slots
            // unlocked per level and a maximum unlock level of 1.
            var go = StorageJob.Box("Gallery", "_itemCollectionSlotCountLimit", 2, "_slotCountUnlockedPerLevel", 2, "_maxUnlockLevel", 1).gameObject;
            // The object stays inactive while its children and components are added, so their
            // enable-time setup sees every field already set. It is switched back on once the
            // caller is in place.
            go.SetActive(false);
            // Slots holds Slot0 and Slot1 in that order; it is the display object parent, and
            // Shown walks its children in the same order.
            var slots = UIJobs.Child(go, "Slots");
            UIJobs.Child(slots, "Slot0");
            UIJobs.Child(slots, "Slot1");
            // The allowed categories are a flag combination of Painting and Doll. The Bin child's
            // SafeDestroy is handed to the table as its _safeDestroy.
            var table = UIJobs.Add<DisplayTable>(go, "_allowedCategories", DisplayableCategory.Painting | DisplayableCategory.Doll, "_displayObjectParent", slots.transform,
                "_safeDestroy", UIJobs.Child(go, "Bin").AddComponent<SafeDestroy>());
            // The storage ID "Gallery" is the name that the Lua calls OpenDisplayTableUI and
            // GetDisplayTableItemCategory pass.
            UIJobs.Add<DisplayTableUICaller>(go, "_storageID", "Gallery", "_uiTitleString", new LocalizedString("UI", "Gallery"));
            go.SetActive(true);
            // One frame lets the newly enabled components run their Start before the table is
            // used.
            PlayerLoopRunner.RunFrames(1);
            return table;
        }

        // The keeper's conversation (added to the loaded ones): its first line runs
        // OpenDisplayTableUI("Gallery"), its second line nothing.
        public static DialogueSystemController Keeper()
        {
            var database = ScriptableObject.CreateInstance<DialogueDatabase>();
            // Conversation 68 is titled "Gallery Keeper", which is the title Run starts it by;
            // both entries carry the same conversation ID 68.
            var talk = new Conversation(68, "Gallery Keeper");
            // Entry 0 is the root and carries the Lua user script; entry 1 has no script.
            talk.dialogueEntries.Add(new DialogueEntry(68, 0, 0, 0, "Have a look at the gallery.") { isRoot = true, userScript = "OpenDisplayTableUI(\"Gallery\")" });
            talk.dialogueEntries.Add(new DialogueEntry(68, 1, 0, 0, "Nice weather."));
            database.conversations.Add(talk);
            // Adds to the loaded databases; Run calls ResetDatabase at its end so the keeper's
            // conversation does not linger.
            DialogueManager.AddDatabase(database);
            return new GameObject("Dialogue System").AddComponent<DialogueSystemController>();
        }

        /// <summary>
        /// Lists one word per child of Slots, in hierarchy order: the name of the slot's first
        /// child, or "empty" when it has none. For example, with only the first slot filled it
        /// gives "&lt;name&gt;, empty".
        /// </summary>
        public static string Shown(DisplayTable table) => string.Join(", ", table.transform.Find("Slots").Cast<Transform>()
            .Select(slot => slot.childCount == 0 ? "empty" : slot.GetChild(0).name));

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            var table = Setup();
            var box = table.GetComponent<ItemStorageBox>();
            // Opening goes through the caller; the page it opens is read back from
            // StorageJob.Opened and cast, and the cast throws if that page is of another type.
            table.GetComponent<DisplayTableUICaller>().Open();
            var page = (UI.NewInventory.Contents.BasicItemReceiverInventoryPageOptions)StorageJob.Opened;
            // Asks the open page's item predicate about a fresh one-item stack of each definition,
            // with a default first argument. Painting and Doll are allowed by the table's flags;
            // Plant is not.
            string Available(ItemDefinition d) => $"{d.name} {page.OnPredicateAvailableItem(default, new ItemStack(new ItemAmount(InventorySystemManager.CreateItem(d), 1)))}";
            output.WriteLine($"opened: title {page.TableTitle.GetLocalizedString()}, available: {string.Join(", ", new[] { Painting, Doll, Plant }.Select(Available))}");
            // The page is closed before items are added directly to the box's inventory.
            page.OnClose();

            // The painting instance is kept so that the same item can be removed from the box
            // later.
            var painting = InventorySystemManager.CreateItem(Painting);
            InventoryUtility.AddItem(box.Inventory, new ItemInfo(painting, 1));
            output.WriteLine($"painting placed: {Shown(table)}");
            InventoryUtility.AddItem(box.Inventory, new ItemInfo(InventorySystemManager.CreateItem(Doll), 1));
            // The Lua query reports the category of the first displayed item in the "Gallery"
            // table.
            output.WriteLine($"doll placed: {Shown(table)}; Lua category of the first {StorageJob.Lua("return GetDisplayTableItemCategory(\"Gallery\")")}");
            // Removing the painting clears only its own slot; the doll's display object stays.
            InventoryUtility.RemoveItem(box.Inventory, new ItemInfo(painting, 1));
            output.WriteLine($"painting taken: {Shown(table)}");

            var reactions = UIJobs.Child(table.gameObject, "Reactions");
            var heard = "";
            // Each event appends its word and a space to heard; the trailing space is trimmed when
            // printed.
            UnityEvent On(string what) { var e = new UnityEvent(); e.AddListener(() => heard += what + " "); return e; }
            // Invoking the filter with Doll runs only the row whose category is Doll, so heard
            // should read "doll waves".
            UIJobs.Add<InvokeUnityEventWithItemFiltering>(reactions, "_filters", new object[]
            {
                Rows.Make<UnityEventItemUnityEventDisplayableCategoryFilter>("_category", DisplayableCategory.Painting, "_onExecute", On("frame lit")),
                Rows.Make<UnityEventItemUnityEventDisplayableCategoryFilter>("_category", DisplayableCategory.Doll, "_onExecute", On("doll waves")),
            }).Invoke(Doll);
            output.WriteLine($"doll filtered: {heard.Trim()}");

            var keeper = Keeper();
            // Cleared, so that "table open" reflects only what the conversation opens.
            StorageJob.Opened = null;
            keeper.StartConversation("Gallery Keeper");
            // During the first second the conversation still shows its root line, and the table is
            // not yet open.
            PlayerLoopRunner.RunSeconds(1);
            output.WriteLine($"the keeper talking: conversation active {keeper.isConversationActive}, table open {StorageJob.Opened != null}");
            // Advances through every remaining line to the conversation's end, where the open
            // request takes effect.
            keeper.OnConversationContinueAll();
            // Two frames let the end of the conversation and the table's opening settle.
            PlayerLoopRunner.RunFrames(2);
            // The "as" cast with ?. prints "no" when nothing was opened or the opened page is of
            // another type.
            output.WriteLine($"the keeper done: conversation active {keeper.isConversationActive}, table open {(StorageJob.Opened as UI.NewInventory.Contents.BasicItemReceiverInventoryPageOptions)?.TableTitle.GetLocalizedString() ?? "no"}");
            // The table is closed and the reference cleared before the next conversation, so a
            // stale page is not counted.
            StorageJob.Opened?.OnClose();
            StorageJob.Opened = null;
            PlayerLoopRunner.RunSeconds(0.1f);
            // Starts at entry 1 (actor and conversant null), which skips the scripted root, so the
            // table should stay closed at the end.
            keeper.StartConversation("Gallery Keeper", null, null, 1);
            keeper.OnConversationContinueAll();
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"another conversation ended: table open {StorageJob.Opened != null}");
            // Restores the dialogue database so the added conversation does not carry into later
            // runs.
            DialogueManager.ResetDatabase();
            return 0;
        }
    }
}
