// The new inventory page. Opened with no data from the default UI, the page takes the
// default options (the player's bag, equipment and purse) and the default bridge sets the "default" layout: a tap on a
// bag slot opens the context menu of the item's actions (eat, equip or use, drop, cancel), drop asks for a number
// first; a held submit starts dragging a stack and a tap drops it on another slot (swapping or merging); the sort key
// puts the bag in order with a notice; the equipment key moves to the equipment view, where a tap offers unequip;
// cancel closes the page, which gives the HUD and the input map back.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.ItemActions;
using PixelCrushers.DialogueSystem;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using TalviNex.UI.NewInventory.Contents;
using TalviNex.UI.NewInventory.Shared;
using TalviNex.UI.NewInventory.ViewModels;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

namespace TalviNex.Player
{
    public static class InventoryPageJob
    {
        /// <summary>
        /// Created and registered by Setup; Run adds stacks of them to the bag.
        /// </summary>
        public static ItemDefinition Bread, Pebble, Herb;
        /// <summary>
        /// The equipment inventory returned by EquipJob.Setup. Equipped() prints its stacks.
        /// </summary>
        public static EquipmentInventory Equipment;
        /// <summary>
        /// Cached by Open after the page has run. Menu, Selected and Run read it, so Open must come
        /// first.
        /// </summary>
        public static InventoryPageUIViewModel Model;
        public static readonly List<string> Notices = new List<string>();

        /// <summary>
        /// Registers text under the "UI" table with the key "Inventory." + key, then returns a
        /// LocalizedString for that entry. Some keys, such as "BagFull", "TradingFull" and
        /// "Prompt.Close", are registered more than once, always with the same text.
        /// </summary>
        static LocalizedString Text(string key, string text)
        {
            LocalizationSettings.RegisterString("UI", "Inventory." + key, text);
            return new LocalizedString("UI", "Inventory." + key);
        }

        /// <summary>
        /// Builds an ItemActionSet asset under the given name, holding the actions in the order
        /// given.
        /// </summary>
        static ItemActionSet Set(string name, params ItemAction[] actions)
        {
            var set = ScriptableObject.CreateInstance<ItemActionSet>();
            set.name = name;
            foreach (var action in actions) set.ItemActionCollection.Add(action);
            return set;
        }

        /// <summary>
        /// Attributes are set before registering, so the registered definition already carries
        /// them.
        /// </summary>
        static ItemDefinition Define(string name, ItemCategory category, params AttributeBase[] attributes)
        {
            var definition = ItemDefinition.Create(name, category);
            foreach (var a in attributes) definition.SetAttribute(a);
            InventorySystemManager.RegisterItemDefinition(definition);
            return definition;
        }

        /// <summary>The equipment job's player (a bag of <paramref name="stacks"/> stacks, a broomstick and a bait slot),
        /// breads to eat, pebbles to drop, herbs, and the default UI holding the inventory page with all its bridges (and the given pages).</summary>
        public static void Setup(int stacks = 6, params (string id, GameObject prefab)[] pages)
        {
            // The player's bag has room for the given number of stacks (six by default).
            Equipment = EquipJob.Setup(stacks);
            var equippable = ItemCategory.Create("Equippable", 2433089822);
            var eatable = ItemCategory.Create("Eatable", 2526798791);
            foreach (var c in new[] { equippable, eatable, ItemCategory.Create("Usable", 2318472098) }) InventorySystemManager.RegisterItemCategory(c);
            // Gives the broom's category Equippable as a parent.
            EquipJob.Broom.Category.AddParent(equippable);
            // Bread's category, Bakery, has Eatable as its parent.
            Bread = Define("Bread", ItemCategory.Create("Bakery", 0, false, false, eatable));
            var materials = ItemCategory.Create("Materials");
            // Of the three items defined here, only the pebble carries a Droppable attribute, set
            // to true.
            Pebble = Define("Pebble", materials, new Attribute<bool>("Droppable", true));
            Herb = Define("Herb", materials);
            var player = InventoryUtility.PlayerInventory.gameObject;
            player.tag = "Player";
            player.AddComponent<VehicleDriver>();
            // Eating runs the EatSet's Lua, which adds 10. Starting from 50, one bread gives 60,
            // the stamina Run prints.
            DialogueLua.SetVariable("Stamina", 50);
            Notices.Clear();
            // The context menu's selection mark in Menu() reads EventSystem.current, so one is
            // created if none exists.
            if (!EventSystem.current) EventSystem.current = new GameObject("EventSystem").AddComponent<EventSystem>();

            var asset = ScriptableObject.CreateInstance<InputActionAsset>();
            asset.AddActionMap("Playing");
            // BuildPage adds the page's own keys to this map, so they act only while
            // UI.NewInventory is current.
            var map = asset.AddActionMap("UI.NewInventory");
            asset.AddActionMap("UI");
            var page = TalviNex.Player.Setup.Prefab("UI/NewInventory", go => BuildPage(go, map));
            var root = new GameObject("DefaultUI");
            // Kept inactive until RootUI holds its templates: "NewInventory" first, then any pages
            // the caller passed.
            root.SetActive(false);
            var template = Rows.Nested(typeof(RootUI), "UITemplate");
            UIJobs.Add<RootUI>(root, "_id", "DefaultUI", "_uiTemplates", new[] { Rows.Make(template, "Id", "NewInventory", "Prefab", page) }
                .Concat(pages.Select(p => Rows.Make(template, "Id", p.id, "Prefab", p.prefab))).ToArray());
            root.SetActive(true);
            // Assigned after the page prefab is built, so the UI.NewInventory map already holds
            // the page's actions. Play then begins in the Playing map.
            GameInputManager.PlayerInput.actions = asset;
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);
        }

        /// <summary>
        /// Builds a slot grid of columns by rows under the layout. The bag's 3 by 2 gives six
        /// cells, the same as the default six stacks.
        /// </summary>
        static InventoryUIViewModel Inventory(GameObject layout, string name, int columns, int rows)
        {
            var go = TalviNex.Player.Setup.Obj(name, layout.transform);
            var grid = ItemGridJob.GridView(go, columns, rows).gameObject.AddComponent<InventoryGridUIViewModel>();
            return UIJobs.Add<InventoryUIViewModel>(go, "_itemSlotsViewModel", grid, "_containerRectTransform", go.transform);
        }

        /// <summary>
        /// Every layout gets a canvas group, a 3 by 2 bag and a gold view. With equipment it adds a
        /// 2 by 1 grid and collapsed and opened anchors; with trading it adds a 3 by 2 trading
        /// grid. The result pairs the id with the layout view model.
        /// </summary>
        static object Layout(GameObject page, string id, bool equipment, bool trading)
        {
            var go = TalviNex.Player.Setup.Obj("Layout-" + id, page.transform, typeof(CanvasGroup));
            var fields = new List<object> { "_canvasGroupView", go.GetComponent<CanvasGroup>(), "<PlayerInventoryViewModel>k__BackingField", Inventory(go, "Bag", 3, 2) };
            if (equipment) fields.AddRange(new object[] { "<PlayerEquipmentViewModel>k__BackingField", Inventory(go, "Equipment", 2, 1),
                "<PlayerEquipmentCollapsedAnchorView>k__BackingField", TalviNex.Player.Setup.Obj("Collapsed", go.transform).transform,
                "<PlayerEquipmentOpenedAnchorView>k__BackingField", TalviNex.Player.Setup.Obj("Opened", go.transform).transform });
            if (trading) fields.AddRange(new object[] { "<TradingInventoryViewModel>k__BackingField", Inventory(go, "Trading", 3, 2) });
            var gold = TalviNex.Player.Setup.Obj("Gold", go.transform);
            fields.AddRange(new object[] { "<PlayerGoldCoinViewModel>k__BackingField", UIJobs.Add<CurrencyUIViewModel>(gold, "_currencyType", InventorySystemManager.GetCurrency(InventoryUtility.CURRENCY_NAME_MONEY),
                "_amountView", gold.AddComponent<TextMeshProUGUI>()) });
            return Rows.Make(typeof(InventoryPageUIViewModel.LayoutInfo), "<ID>k__BackingField", id, "<ViewModel>k__BackingField", UIJobs.Add<InventoryPageLayoutUIViewModel>(go, fields.ToArray()));
        }

        public static void BuildPage(GameObject page, InputActionMap map)
        {
            // Adds a button action on the given keyboard key to the page's map and wraps it as a
            // reference.
            InputActionReference Key(string name, string key) => InputActionReference.Create(map.AddAction(name, InputActionType.Button, "<Keyboard>/" + key));
            // The page moves with the arrow keys, not the Playing map's WASD, so "s" is free for
            // sorting.
            var move = map.AddAction("Move", InputActionType.Value);
            move.AddCompositeBinding("2DVector").With("Up", "<Keyboard>/upArrow").With("Down", "<Keyboard>/downArrow")
                .With("Left", "<Keyboard>/leftArrow").With("Right", "<Keyboard>/rightArrow");
            var view = page.AddComponent<PageUIView>();
            // One cancel reference is shared by the context menu and the page.
            var cancel = Key("Cancel", "escape");
            var menuObject = TalviNex.Player.Setup.Obj("ContextMenu", page.transform);
            // A vertical list of entries: up/down move between them, left/right go to the amount counter.
            var item = TalviNex.Player.Setup.Prefab("UI/ContextMenuItem", go =>
            {
                go.AddComponent<Button>().navigation = new Navigation { mode = Navigation.Mode.Vertical };
                // Menu() reads this label; an entry with empty text is printed as "amount".
                TalviNex.Player.Setup.Obj("Label", go.transform, typeof(TextMeshProUGUI));
            });
            var counter = TalviNex.Player.Setup.Obj("Counter", menuObject.transform);
            TalviNex.Player.Setup.Fill(counter.AddComponent<AdjustCounterUIView>(), 1);
            var menu = UIJobs.Add<ContextMenuUIViewModel>(menuObject, "_itemPrefab", item.GetComponent<Button>(), "_moveActionReference", InputActionReference.Create(move),
                "_cancelActionReference", cancel, "_adjustCounterViewModel", UIJobs.Add<AdjustCounterUIViewModel>(counter, "_view", counter.GetComponent<AdjustCounterUIView>()));
            TalviNex.Player.Setup.Fill(menu, 2);
            // Hidden until a tap opens it.
            menuObject.SetActive(false);

            var manager = TalviNex.Player.Setup.Obj("Bridges", page.transform);
            // Prompt texts while browsing (tap opens the menu, hold drags), while dragging (tap
            // puts the stack down) and inside the context menu.
            var prompt = new InventoryPageInputPromptOptions { PromptText_TapSubmit = Text("Prompt.Tap", "Menu"), PromptText_HoldSubmit = Text("Prompt.Hold", "Drag"), PromptText_Cancel = Text("Prompt.Close", "Close") };
            var dragging = new InventoryPageInputPromptOptions { PromptText_TapSubmit = Text("Prompt.Drop", "Put here"), PromptText_Cancel = Text("Prompt.Back", "Back") };
            var contextMenu = new InventoryPageInputPromptOptions { PromptText_TapSubmit = Text("Prompt.Choose", "Choose") };
            // All bridges hang on one object. EatSet's Lua adds 10 to Stamina, and the other sets
            // drop, equip and unequip.
            UIJobs.Add<InventoryUIBridgeManager>(manager, "_itemActionSets", new[] {
                    Set("EatSet", new RunLuaAction("Variable[\"Stamina\"] = Variable[\"Stamina\"] + 10")), Set("DroppableSet", new DropItemAction()),
                    Set("EquipAction", new EquipAction()), Set("UnequipAction", new UnequipAction()) },
                "<SortNotificationSoundName>k__BackingField", "Sort",
                "<PageInputPromptOptions_PlayerInventory>k__BackingField", prompt, "<PageInputPromptOptions_PlayerEquipment>k__BackingField", prompt,
                "<PageInputPromptOptions_TradingInventory>k__BackingField", prompt, "<PageInputPromptOptions_DraggingItem>k__BackingField", dragging,
                "<PageInputPromptOptions_ContextMenu>k__BackingField", contextMenu,
                "<LocalizedString_ContextMenu_Use>k__BackingField", Text("Use", "Use"), "<LocalizedString_ContextMenu_Eat>k__BackingField", Text("Eat", "Eat"),
                "<LocalizedString_ContextMenu_Equip>k__BackingField", Text("Equip", "Equip"), "<LocalizedString_ContextMenu_Unequip>k__BackingField", Text("Unequip", "Unequip"),
                "<LocalizedString_ContextMenu_Drop>k__BackingField", Text("Drop", "Drop"), "<LocalizedString_ContextMenu_Cancel>k__BackingField", Text("Cancel", "Cancel"),
                "<LocalizedString_ContextMenu_Place>k__BackingField", Text("Place", "Put in"), "<LocalizedString_ContextMenu_Remove>k__BackingField", Text("Remove", "Take out"),
                "<LocalizedString_ContextMenu_MoveAll>k__BackingField", Text("MoveAll", "Move all"), "<LocalizedString_ContextMenu_SelectNumber>k__BackingField", Text("SelectNumber", "Choose amount"),
                "<LocalizedString_SystemMessage_InventorySorted>k__BackingField", Text("Sorted", "Bag sorted"),
                "<LocalizedString_SystemMessage_SlotNotAvailable>k__BackingField", Text("SlotNotAvailable", "That slot is not available"),
                "<LocalizedString_SystemMessage_NotEnoughPlayerInventorySlot>k__BackingField", Text("BagFull", "The bag is full"),
                "<LocalizedString_SystemMessage_NotEnoughTradingInventorySlot>k__BackingField", Text("TradingFull", "No room there"));
            manager.AddComponent<DefaultInventoryUISystemBridge>();
            // The trading-side prompt is shared by the storage, item-trading and item-receiver
            // bridges.
            var trading = new InventoryPageInputPromptOptions { PromptText_TapSubmit = Text("Prompt.Take", "Take out"), PromptText_ToggleInventory = Text("Prompt.Bag", "Bag") };
            UIJobs.Add<StorageInventoryUISystemBridge>(manager, "_playerInventoryInputPromptOptions", prompt, "_tradingInventoryInputPromptOptions", trading,
                "_localizedString_SystemMessage_BatchMoveCompleted", Text("BatchMoved", "Matching items moved"), "_localizedString_SystemMessage_StorageEmptied", Text("Emptied", "Storage emptied"),
                "_localizedString_SystemMessage_MatchingItemNotFound", Text("NoMatch", "Nothing matching to move"));
            var offerAmount = TalviNex.Player.Setup.Obj("OfferAmount", manager.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            TalviNex.Player.Setup.Fill(UIJobs.Add<ItemTradingInventoryUISystemBridge>(manager, "_pageInputPromptOptions_PlayerInventory", prompt, "_pageInputPromptOptions_TradingInventory", trading,
                "_offerAmountLabelView", offerAmount, "_localizedString_SystemMessage_ItemNotAvailable", Text("NotTradable", "Not for trading"),
                "_localizedString_SystemMessage_NotEnoughTradingInventorySlot", Text("TradingFull", "No room there"), "_localizedString_SystemMessage_NotEnoughPlayerInventorySlot", Text("BagFull", "The bag is full"),
                "_localizedString_SystemMessage_IsFullyDelivered", Text("AllGiven", "All of it is offered already"), "_localizedString_SystemMessage_NothingToTrade", Text("NothingGiven", "Offer something first"),
                "_localizedString_SystemMessage_Failed", Text("TradeFailed", "The trade failed")), 2);
            UIJobs.Add<SubmitInventoryUISystemBridge>(manager, "_inputPromptOptions", new InventoryPageInputPromptOptions { PromptText_TapSubmit = Text("Prompt.Pick", "Pick"), PromptText_Cancel = Text("Prompt.Close", "Close") });
            TalviNex.Player.Setup.Fill(UIJobs.Add<BasicItemReceiverInventoryUISystemBridge>(manager, "_playerInventoryInputPromptOptions", prompt, "_tradingInventoryInputPromptOptions", trading,
                "_presentTitleLocalizedString", Text("PresentTitle", "Presents")), 1);

            // Page keys: enter submits, escape cancels, i toggles item info, s sorts, b
            // batch-moves, m moves all, tab toggles equipment and t toggles trading. Of the five
            // layouts, only storage has both equipment and trading, and submit has neither.
            var model = UIJobs.Add<InventoryPageUIViewModel>(page, "<_view>k__BackingField", view, "_equipmentTransitionDuration", 0.2f,
                "_moveActionReference", InputActionReference.Create(move), "_submitActionReference", Key("Submit", "enter"), "_cancelActionReference", cancel,
                "_toggleItemInfoActionReference", Key("ToggleItemInfo", "i"), "_sortActionReference", Key("Sort", "s"), "_batchMoveActionReference", Key("BatchMove", "b"),
                "_moveAllToCurrentActionReference", Key("MoveAll", "m"), "_toggleEquipmentActionReference", Key("ToggleEquipment", "tab"),
                "_toggleTradingInventoryActionReference", Key("ToggleTrading", "t"), "_contextMenuViewModel", menu, "_bridgeManager", manager.GetComponent<InventoryUIBridgeManager>(),
                "_layoutViewModelInfos", new[] { Layout(page, "default", true, false), Layout(page, "storage", true, true), Layout(page, "basic-item-receiver", false, true),
                    Layout(page, "item-trading", false, true), Layout(page, "submit", false, false) });
            TalviNex.Player.Setup.Fill(model, 2);
        }

        /// <summary>
        /// Looks the page up afresh on each call, so it follows the page the root currently shows.
        /// </summary>
        public static PageUIView Page => UIManager.GetRootUI("DefaultUI").GetUIController<PageUIView>();

        // Opens the page from the default UI (or, with open false, waits for the page a caller opened).
        public static void Open(IUIData data = null, bool open = true)
        {
            if (open) UIManager.GetRootUI("DefaultUI").Open("NewInventory", data);
            // Five frames let the page open and build before its view model is cached.
            PlayerLoopRunner.RunFrames(5);
            Model = Page.GetComponent<InventoryPageUIViewModel>();
        }

        public static void Press(string key, float seconds = 0.1f) => RepairJob.Press(key, seconds);

        /// <summary>
        /// Empty slots print "-" and a missing collection prints "none". The bag after Run's fill
        /// might print "Pebble x7, Bread x3, Broom x1, Herb x2, -, -".
        /// </summary>
        static string Stacks(ItemCollection collection) => collection == null ? "none" :
            string.Join(", ", collection.GetAllItemStacks().Select(s => s?.Item == null || s.Amount == 0 ? "-" : $"{s.Item.name} x{s.Amount}"));

        public static string Bag() => Stacks(InventoryUtility.PlayerInventory.MainItemCollection);
        public static string Equipped() => Stacks(Equipment.MainItemCollection);

        public static string Menu()
        {
            var menu = (ContextMenuUIViewModel)Model.ContextMenuPresenter;
            if (!menu.IsShowing) return "menu closed";
            // Only active entries are listed. "(off) " marks an entry that cannot be pressed, and
            // "*" marks the one the EventSystem has selected.
            var items = menu.GetComponentsInChildren<Button>(true).Where(b => b.gameObject.activeSelf)
                .Select(b => (b.interactable ? "" : "(off) ") + (string.IsNullOrEmpty(b.GetComponentInChildren<TMP_Text>().text) ? "amount" : b.GetComponentInChildren<TMP_Text>().text) + (EventSystem.current.currentSelectedGameObject == b.gameObject ? "*" : ""));
            return $"menu [{string.Join(", ", items)}]";
        }

        public static string Selected()
        {
            // Gives null unless the presenter exists and is selected. The cast assumes every
            // presenter is an InventoryUIViewModel.
            string Of(string name, UI.Core.UVMP.Shared.UltimateInventorySystem.IInventoryPresenter p) =>
                p != null && ((InventoryUIViewModel)p).IsSelected ? $"{name} {((InventoryUIViewModel)p).SelectedIndex}" : null;
            // Checks bag, equipment and trading in that order, so the first selected one wins.
            return new[] { Of("bag", Model.PlayerInventoryPresenter), Of("equipment", Model.PlayerEquipmentPresenter), Of("trading", Model.TradingInventoryPresenter) }
                .FirstOrDefault(s => s != null) ?? "nothing selected";
        }

        public static string LastNotice()
        {
            // Digs the notification center's system message presenter out to its queue.
            var queue = TalviNex.Player.Setup.Get(TalviNex.Player.Setup.Get(Object.FindObjectOfType<NotificationCenter>(), "_systemNotificationPresenter"), "<Queue>k__BackingField");
            var last = "none";
            while (queue is INotificationQueue<SystemMessageFormat> q && q.HasAny()) last = q.Pull().Message;
            return last;
        }

        public static List<string> Run()
        {
            Setup();
            var bag = InventoryUtility.PlayerInventory;
            // Items are added in this order: seven pebbles, three breads, the broom and two herbs.
            foreach (var (d, n) in new[] { (Pebble, 7), (Bread, 3), (EquipJob.Broom, 1), (Herb, 2) }) InventoryUtility.AddItem(bag, ItemsJob.Info(d, n));
            var lines = new List<string>();
            var hudBefore = HUDVisibilityController.IsShowed(HUDType.Inventory);
            Open();
            lines.Add($"opened: map {GameInputManager.PlayerInput.currentActionMap?.name}, HUD inventory shown {hudBefore} -> {HUDVisibilityController.IsShowed(HUDType.Inventory)}; {Selected()}; bag {Bag()}");
            // A tap (enter held 0.1 s) on the first bag slot opens its context menu.
            Press("enter");
            lines.Add($"tap on the pebbles: {Menu()}");
            // The first entry is chosen, and right twice raises the amount counter before
            // confirming.
            Press("enter");
            Press("rightArrow");
            Press("rightArrow");
            lines.Add($"drop asks for a number, right x2: amount {((ContextMenuUIViewModel)Model.ContextMenuPresenter).AdjustedValue}");
            Press("enter");
            lines.Add($"dropped: {Menu()}; bag {Bag()}; {Selected()}");
            Press("rightArrow");
            Press("enter");
            lines.Add($"tap on the breads: {Menu()}");
            // Eating one bread takes stamina from 50 to 60 and leaves two breads.
            Press("enter");
            lines.Add($"eaten: stamina {DialogueLua.GetVariable("Stamina").AsInt}; bag {Bag()}");
            Press("rightArrow");
            Press("enter");
            lines.Add($"tap on the broom: {Menu()}");
            Press("enter");
            lines.Add($"equipped: bag {Bag()}; equipment {Equipped()}");
            Press("leftArrow");
            // Enter held 0.8 s instead of the 0.1 s tap, which starts dragging the stack.
            Press("enter", 0.8f);
            lines.Add($"held on the breads: dragging {((InventoryUIViewModel)Model.PlayerInventoryPresenter).IsDragging}");
            Press("rightArrow");
            // Dropping on the slot to the right swaps or merges the two stacks.
            Press("enter");
            lines.Add($"moved one slot right, dropped: bag {Bag()}; {Selected()}");
            Press("s");
            lines.Add($"sort: bag {Bag()}; notice '{LastNotice()}'");
            Press("tab");
            // Waits 0.5 s, longer than the 0.2 s equipment transition set on the model.
            PlayerLoopRunner.RunSeconds(0.5f);
            lines.Add($"equipment key: {Selected()}");
            Press("enter");
            lines.Add($"tap on the broom: {Menu()}");
            Press("enter");
            lines.Add($"unequipped: bag {Bag()}; equipment {Equipped()}");
            // The first escape leaves the equipment view; only the second closes the page.
            Press("escape");
            PlayerLoopRunner.RunSeconds(0.5f);
            // Keeps only the view name, dropping the slot index.
            lines.Add($"cancel on the equipment: {Selected().Split(' ')[0]} selected");
            Press("escape");
            // A full second for the page to close and hand back the HUD and the input map.
            PlayerLoopRunner.RunSeconds(1);
            lines.Add($"closed: page open {Page.IsOpened}, map {GameInputManager.PlayerInput.currentActionMap?.name}, HUD inventory shown {HUDVisibilityController.IsShowed(HUDType.Inventory)}");
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            // Prints each line Run collected and always returns 0.
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
