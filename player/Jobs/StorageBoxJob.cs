// The legacy item storage box. The controller opens the two panes (the player's bag, the box's
// tabs) with the player's and the box's inventories; a bag slot's submit opens the tooltip menu, whose "insert all",
// "insert one" and "insert N" entries move items into the selected storage tab (the box's add counts as putting in);
// the tab keys page the box, the focus key switches panes, and closing reports to the caller. The display table is the
// same screen with its title from the table's extra data.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TalviNex.Player
{
    public static class StorageBoxJob
    {
        public static ItemStorageBoxUIController Controller;
        public static ItemStorageBoxUI UI;
        public static Inventory Bag, Box;
        /// <summary>
        /// The listeners and close callbacks add lines here; Step prints them and clears the list.
        /// </summary>
        public static readonly List<string> Events = new List<string>();

        /// <summary>
        /// One slot prefab is shared by the bag's pane and the box's pane.
        /// </summary>
        static GameObject SlotPrefab() => Player.Setup.Prefab("InventorySlot", go =>
        {
            go.AddComponent<SelectableUiElement>();
            Player.Setup.Fill(go.AddComponent<InventorySlotView>(), 1);
        });

        /// <summary>
        /// Builds a pane as a named child with a "Slots" container, grid navigation and a "Trash"
        /// SafeDestroy. Insert finds slots by that "Slots" name.
        /// </summary>
        static T View<T>(GameObject parent, string name, GameObject slot) where T : InventoryViewBase
        {
            var go = UIJobs.Child(parent, name);
            var slots = Player.Setup.Obj("Slots", go.transform);
            var navigation = slots.AddComponent<GridLayoutNavigationAutoConfigure>();
            Player.Setup.Fill(navigation, 1);
            return UIJobs.Add<T>(go, "_slotParent", slots.transform, "_slotPrefab", slot, "_navigationConfigure", navigation,
                "_safeDestroy", UIJobs.Child(go, "Trash").AddComponent<SafeDestroy>(), "_useRestrictedSlotCount", false);
        }

        /// <summary>
        /// The child is named after the entry, which is how Insert finds it at "Tooltip/Items/"
        /// plus the entry. The type is converted by its int value into the nested
        /// TooltipMenuItemType, so both enums must give an entry the same number.
        /// </summary>
        public static InventoryTooltipMenuItem MenuItem(GameObject parent, InventoryTooltipMenuItems.TooltipItems type)
        {
            var go = UIJobs.Child(parent, type.ToString());
            var view = go.AddComponent<InventoryTooltipMenuItemView>();
            Player.Setup.Fill(view, 1);
            var element = go.AddComponent<SelectableUiElement>();
            return UIJobs.Add<InventoryTooltipMenuItem>(go, "_menuItemType", System.Enum.ToObject(Rows.Nested(typeof(InventoryTooltipMenuItems), "TooltipMenuItemType"), (int)type),
                "_menuItemName", type.ToString(), "_menuItemView", view, "_uiElement", element);
        }

        public static void Setup()
        {
            Bag = ItemsJob.Setup(3);
            UIJobs.InputMaps("Gameplay", "UI.ItemStorageBox");
            var boxObject = new GameObject("StorageBox");
            // The box stays inactive until its three collections are set, so the Inventory only
            // runs on activation, once it has them.
            boxObject.SetActive(false);
            // Tab1 is the main collection and, like Tab2, has two stacks; Tab3 gets no stack
            // count, and Run calls it the locked tab.
            var first = new FixedSizeItemCollection { Name = "Tab1", Purpose = ItemCollectionPurpose.Main };
            first.SetNumberOfStacks(2);
            var second = new FixedSizeItemCollection { Name = "Tab2" };
            second.SetNumberOfStacks(2);
            var locked = new FixedSizeItemCollection { Name = "Tab3" };
            Box = boxObject.AddComponent<Inventory>();
            Rows.Set(Box, "m_ItemCollections", new List<ItemCollection> { first, second, locked });
            Box.AddRestriction(new FixedSizeItemCollectionStackSizeRestriction());
            boxObject.SetActive(true);
            // Initialize runs after activation and after the stack-size restriction has been
            // added.
            Box.Initialize(true);

            var slot = SlotPrefab();
            var root = new GameObject("ItemStorageBox");
            root.SetActive(false);
            var screen = UIJobs.Child(root, "Screen");
            var user = View<SingleItemCollectionInventoryView>(screen, "Bag", slot);
            Player.Setup.Fill(user, 0);
            var scroll = (ScrollRect)Player.Setup.Get(user, "_scrollRect");
            // The scroll view's content is the "Slots" container that View created.
            scroll.content = (RectTransform)user.transform.Find("Slots");
            var tabs = UIJobs.Child(screen, "Tabs");
            // Three tab views, one for each of the box's collections, each with three empty number
            // sprites.
            for (int i = 0; i < 3; i++)
                Player.Setup.Fill(UIJobs.Add<MultipleItemCollectionInventoryTabView>(UIJobs.Child(tabs, "Tab" + i), "_tabNumberSprites", new Sprite[] { null, null, null }), 1);
            var storage = View<MultipleItemCollectionInventoryView>(screen, "Box", slot);
            Rows.Set(storage, "_tabParent", tabs);

            // The bag's tooltip menu (beside the screen, which hides itself at its start): the three insert entries and cancel,
            // their bindings aimed at the box's pane.
            var menu = UIJobs.Child(root, "Tooltip");
            var items = UIJobs.Child(menu, "Items");
            var entries = new[] { InventoryTooltipMenuItems.TooltipItems.ItemStorageBoxInsert, InventoryTooltipMenuItems.TooltipItems.ItemStorageBoxInsertSingle,
                InventoryTooltipMenuItems.TooltipItems.ItemStorageBoxInsertMore, InventoryTooltipMenuItems.TooltipItems.Cancel }.Select(t => MenuItem(items, t)).ToList();
            var vertical = items.AddComponent<VerticalNavigationAutoConfigure>();
            Player.Setup.Fill(vertical, 1);
            UIJobs.Add<InventoryTooltipMenuItems>(items, "_parentPivotOfMenuItems", items.transform, "_menuItems", entries, "_verticalNavigationAutoConfigure", vertical);
            var tooltip = UIJobs.Add<InventoryTooltipMenu>(menu, "_menuItems", items.GetComponent<InventoryTooltipMenuItems>());
            menu.AddComponent<ItemStorageMenuTooltipFilter>();
            var failure = new UnityEngine.Localization.LocalizedString("UI", "StorageFull");
            UnityEngine.Localization.Settings.LocalizationSettings.RegisterString("UI", "StorageFull", "The box has no room.");
            // One event is shared by all three insert bindings, so every insert adds a single
            // "inserted N item" line; the single binding's field for it is named _onAction.
            var onAction = new UnityEngine.Events.UnityEvent<ItemInfo>();
            onAction.AddListener(info => Events.Add($"inserted {info.Amount} {info.Item.name}"));
            UIJobs.Add<ItemStorageBoxInsertBinding>(UIJobs.Child(menu, "All"), "_targetInventoryView", storage, "_insertFailureNotificationText", failure, "OnAction", onAction);
            UIJobs.Add<ItemStorageBoxInsertSingleBinding>(UIJobs.Child(menu, "One"), "_targetInventoryView", storage, "_insertFailureNotificationText", failure, "_onAction", onAction);
            // Insert's `more` argument raises this selector's quantity before the "insert N" entry
            // is submitted.
            var selector = UIJobs.Child(menu, "Quantity").AddComponent<QuantitySelector>();
            Player.Setup.Fill(selector, 1);
            UIJobs.Add<ItemStorageBoxInsertQuantityBinding>(UIJobs.Child(menu, "Some"), "_targetInventoryView", storage, "_insertFailureNotificationText", failure,
                "OnAction", onAction, "_selector", selector);
            // The bag pane's slot handler carries the tooltip menu, so submitting a bag slot opens
            // the menu.
            Rows.Set(user, "_slotEventHandler", UIJobs.Add<DefaultInventoryViewHandler>(user.gameObject, "_tooltipMenu", tooltip));
            Player.Setup.Fill(storage, 0);

            UI = UIJobs.Add<ItemStorageBoxUI>(screen, "_userInventoryView", user, "_storageInventoryView", storage,
                "_userInventoryFocusOverlay", UIJobs.Child(screen, "BagOverlay"), "_storageInventoryFocusOverlay", UIJobs.Child(screen, "BoxOverlay"));
            Controller = UIJobs.Add<ItemStorageBoxUIController>(root, "_ui", UI, "_uiCanvas", root.AddComponent<Canvas>());
            root.SetActive(true);
            PlayerLoopRunner.RunFrames(2);
            // The events raised while the screen starts up are cleared, so the first Step shows
            // only what Run does.
            Events.Clear();
        }

        /// <summary>
        /// Lists only non-empty stacks and only the box's first two tabs, as "[...] / [...]".
        /// </summary>
        public static string Counts() =>
            $"bag [{string.Join(", ", Bag.MainItemCollection.GetAllItemStacks().Where(s => s.Item != null).Select(s => $"{s.Item.name} {s.Amount}"))}], box " +
            string.Join(" / ", Enumerable.Range(0, 2).Select(i => "[" + string.Join(", ", Box.GetItemCollection(i).GetAllItemStacks().Where(s => s.Item != null).Select(s => $"{s.Item.name} {s.Amount}")) + "]"));

        /// <summary>
        /// Sends a submit event straight to the object, without moving the selection there first.
        /// </summary>
        public static void Submit(GameObject go) => ExecuteEvents.Execute(go, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);

        // Opens the tooltip on a bag slot and submits one of its entries (for "insert N", after raising the quantity).
        public static void Insert(int slot, InventoryTooltipMenuItems.TooltipItems entry, int more = 0)
        {
            var bag = UI.GetComponentInChildren<SingleItemCollectionInventoryView>();
            Submit(bag.transform.Find("Slots").GetChild(slot).gameObject);
            for (int i = 0; i < more; i++) Controller.GetComponentInChildren<QuantitySelector>().Increment();
            Submit(Controller.transform.Find("Tooltip/Items/" + entry).gameObject);
            // Two frames let the moved items show up in both panes before Counts reads them.
            PlayerLoopRunner.RunFrames(2);
        }

        static string Step(string what)
        {
            var line = $"{what}: {Counts()} [{string.Join(", ", Events)}]";
            Events.Clear();
            return line;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // The bag gets 8 apples, then 3 gems, then 10 more apples; which slot each lands in
            // decides what slots 0–2 hold in the inserts below.
            InventoryUtility.AddItem(Bag, ItemsJob.Info(ItemsJob.Apple, 8));
            InventoryUtility.AddItem(Bag, ItemsJob.Info(ItemsJob.Gem, 3));
            InventoryUtility.AddItem(Bag, ItemsJob.Info(ItemsJob.Apple, 10));
            ((IUIController)Controller).Open(new ItemStorageBoxUIData(Bag, Box, () => Events.Add("closed"), () => Events.Add("put in"), () => Events.Add("taken out"), null));
            PlayerLoopRunner.RunFrames(2);
            // The selected slot's parent is "Slots", and that object's parent is the pane, so the
            // focus prints as "Bag" or "Box".
            output.WriteLine($"opened: {Controller.IsOpened}, map {GameInputManager.PlayerInput.currentActionMap?.name}, input paused {PauseController.IsInputPaused}, focus {EventSystem.current.currentSelectedGameObject?.transform.parent.parent.name}");
            output.WriteLine(Step("start"));
            Insert(0, InventoryTooltipMenuItems.TooltipItems.ItemStorageBoxInsertSingle);
            output.WriteLine(Step("insert one"));
            Insert(0, InventoryTooltipMenuItems.TooltipItems.ItemStorageBoxInsert);
            output.WriteLine(Step("insert all"));
            // Two forward page moves start from Tab1; the label below records that the third tab
            // is locked.
            UI.MoveToNextPage();
            UI.MoveToNextPage();
            // One Increment on top of the selector's starting amount gives the 2 gems the label
            // names.
            Insert(1, InventoryTooltipMenuItems.TooltipItems.ItemStorageBoxInsertMore, 1);
            output.WriteLine(Step("next tab twice (the third is locked), insert 2 gems"));
            UI.MoveToPreviousPage();
            Insert(2, InventoryTooltipMenuItems.TooltipItems.ItemStorageBoxInsert);
            output.WriteLine(Step("back to the first tab, insert all"));
            // The apples are added straight to the bag, not through the screen, and two frames let
            // the bag's pane show them.
            InventoryUtility.AddItem(Bag, ItemsJob.Info(ItemsJob.Apple, 5));
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine(Step("five apples reach the bag"));
            // This tab is already full, so the insert should end in the failure notification and
            // not in an "inserted" line.
            Insert(0, InventoryTooltipMenuItems.TooltipItems.ItemStorageBoxInsert);
            output.WriteLine(Step("insert all into the full tab"));
            // Switches the selection to the other pane; the focus line shows which pane now holds
            // it.
            UI.ChangeFocus();
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"focus: {EventSystem.current.currentSelectedGameObject?.transform.parent.parent.name}");
            ((IUIController)Controller).Close();
            output.WriteLine($"closed: {Controller.IsOpened}, map {GameInputManager.PlayerInput.currentActionMap?.name}, input paused {PauseController.IsInputPaused} [{string.Join(", ", Events)}]");
            return 0;
        }
    }
}
