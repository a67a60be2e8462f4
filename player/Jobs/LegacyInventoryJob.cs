// The legacy inventory window (obsolete, yet it opens and works). The controller finds the player's bag,
// the window mirrors it slot by slot; a slot's submit opens the tooltip menu (the entries a caller locked stay hidden),
// its information entry shows the item's details and cancel backs out; the slot-arrange mode swaps two slots; as a
// picker it draws the items the caller's filter refuses disabled, reports a refused pick, and hands a good pick back
// and closes.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using UnityEngine;
using UnityEngine.UI;
using T = TalviNex.InventoryTooltipMenuItems.TooltipItems;

namespace TalviNex.Player
{
    public static class LegacyInventoryJob
    {
        public static InventoryUIController Controller;
        public static InventoryUI UI;
        public static Inventory Bag;
        /// <summary>
        /// Collects slot-swap and picker callback messages and is cleared before each scenario that
        /// reads it.
        /// </summary>
        public static readonly List<string> Events = new List<string>();

        /// <summary>
        /// Slot views get this material for disabled items, and Window() checks an icon's material
        /// against it by reference.
        /// </summary>
        static readonly Material Disabled = new Material((Shader)null);

        /// <summary>
        /// Finds the "Slots" child that Window(GameObject) creates under the slot menu.
        /// </summary>
        static Transform Slots => UI.InventoryItemSlotMenu.transform.Find("Slots");

        public static void Setup()
        {
            Bag = ItemsJob.Setup(4);
            // The Player tag is how the controller's search for the player's bag finds this
            // inventory.
            Bag.gameObject.tag = "Player";
            UIJobs.InputMaps("Gameplay", "UI.Inventory");
            var root = new GameObject("Inventory", typeof(RectTransform));
            root.SetActive(false);
            Controller = Window(root);
            ((UnityEngine.Events.UnityEvent)Player.Setup.Get(UI, "_onSlotChangeEnd")).AddListener(() => Events.Add("slots swapped"));
            root.SetActive(true);
            // Two frames let startup finish, and Events is cleared so nothing raised during
            // startup is counted.
            PlayerLoopRunner.RunFrames(2);
            Events.Clear();
        }

        // The window under root (its slot menu of four slots, tooltip menu and controller), as its prefab holds it.
        public static InventoryUIController Window(GameObject root)
        {
            var menu = Player.Setup.Obj("SlotMenu", root.transform);
            var slots = Player.Setup.Obj("Slots", menu.transform);
            // Each of the four slots gets a view using the shared Disabled material and a
            // selectable, then the grid navigation configures them.
            for (int i = 0; i < 4; i++)
            {
                var slot = Player.Setup.Obj("Slot" + i, slots.transform);
                var view = UIJobs.Add<InventoryItemSlotView>(slot, "_disableColorMaterial", Disabled);
                Player.Setup.Fill(view, 1);
                UIJobs.Add<InventoryItemSlot>(slot, "_slotView", view, "_selectable", slot.AddComponent<SelectableUiElement>());
            }
            var grid = slots.AddComponent<GridLayoutNavigationAutoConfigure>();
            Player.Setup.Fill(grid, 1);
            var slotMenu = UIJobs.Add<InventoryItemSlotMenu>(menu, "_itemSlotsParentPivot", slots.transform, "_layoutNavigationAutoConfigure", grid);
            Player.Setup.Fill(slotMenu, 1);

            var tooltip = Player.Setup.Obj("Tooltip", root.transform);
            var items = Player.Setup.Obj("Items", tooltip.transform);
            // The tooltip entries are created in this order: Information, SlotArrange, Drop,
            // Cancel.
            var entries = new[] { T.Information, T.SlotArrange, T.Drop, T.Cancel }.Select(t => StorageBoxJob.MenuItem(items, t)).ToList();
            var vertical = items.AddComponent<VerticalNavigationAutoConfigure>();
            Player.Setup.Fill(vertical, 1);
            UIJobs.Add<InventoryTooltipMenuItems>(items, "_parentPivotOfMenuItems", items.transform, "_menuItems", entries, "_verticalNavigationAutoConfigure", vertical);
            var tooltipMenu = UIJobs.Add<InventoryTooltipMenu>(tooltip, "_menuItems", items.GetComponent<InventoryTooltipMenuItems>());

            var window = Player.Setup.Obj("Window", root.transform);
            UI = UIJobs.Add<InventoryUI>(window, "_inventoryItemSlotMenu", slotMenu, "_tooltipMenu", tooltipMenu);
            Player.Setup.Fill(UI, 2);
            return UIJobs.Add<InventoryUIController>(root, "_inventoryUI", UI, "_canvas", root.AddComponent<Canvas>());
        }

        /// <summary>
        /// Each slot reads as "&lt;item name&gt; &lt;amount&gt;", with " (disabled)" when its icon
        /// uses the Disabled material, or "-" when empty. Four apples in slot 0 would read with
        /// amount 4.
        /// </summary>
        public static string Window() => string.Join(", ", Slots.Cast<Transform>().Select(t => t.GetComponent<InventoryItemSlot>())
            .Select(s => s.GetSlotDataDirectly() is ItemInfo i ? $"{i.Item.name} {i.Amount}{(((Image)Player.Setup.Get(s.GetComponent<InventoryItemSlotView>(), "_itemIconDisplay")).material == Disabled ? " (disabled)" : "")}" : "-"));

        /// <summary>
        /// Lists only the tooltip entries whose selectable is interactable, or "no tooltip" while
        /// the menu is closed.
        /// </summary>
        static string Tooltip() => UI.GetComponentInParent<InventoryUIController>().transform.Find("Tooltip").GetComponent<InventoryTooltipMenu>().IsOpened
            ? "tooltip [" + string.Join(", ", UI.transform.parent.Find("Tooltip/Items").Cast<Transform>().Where(t => t.GetComponent<SelectableUiElement>()?.interactable == true).Select(t => t.name)) + "]"
            : "no tooltip";

        /// <summary>
        /// Paths are relative to the root, the parent of the window object.
        /// </summary>
        static void Submit(string path) => StorageBoxJob.Submit(UI.transform.parent.Find(path).gameObject);

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            InventoryUtility.AddItem(Bag, ItemsJob.Info(ItemsJob.Apple, 4));
            InventoryUtility.AddItem(Bag, ItemsJob.Info(ItemsJob.Gem, 2));
            IUIController controller = Controller;
            // Drop is locked, so the tooltip listing is expected to leave it out.
            controller.Open(new InventoryUIData { LockTooltips = T.Drop });
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"opened: {Controller.IsOpened}, map {GameInputManager.PlayerInput.currentActionMap?.name}, slots [{Window()}]");
            // Slot 0 holds the apples because they were added first.
            Submit("SlotMenu/Slots/Slot0");
            output.WriteLine("submit the apples: " + Tooltip());
            Submit("Tooltip/Items/Information");
            output.WriteLine($"information: {Tooltip()}, details open {((LegacyNavigationalUIStackBridge)Player.Setup.Get(UI, "_itemInfoUIBridge")).IsOpened}");
            // Two cancels back out of the details and the tooltip. The printout shows whether the
            // window itself stays open.
            Controller.Cancel();
            Controller.Cancel();
            output.WriteLine($"back twice: open {Controller.IsOpened}");
            // Arrange mode: first submit picks up slot 0, then submitting slot 2 swaps the two,
            // raising the "slots swapped" event.
            Submit("SlotMenu/Slots/Slot0");
            Controller.SetSlotArrangeMode();
            Submit("SlotMenu/Slots/Slot2");
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"arrange the apples onto slot 2: [{Window()}] [{string.Join(", ", Events)}]");
            Controller.Cancel();
            output.WriteLine($"back: open {Controller.IsOpened}, map {GameInputManager.PlayerInput.currentActionMap?.name}");
            Events.Clear();
            // Only gems pass the filter, so the apples are expected to be drawn disabled.
            controller.Open(new InventoryPickUIData { EnableFilter = item => item.ItemDefinition == ItemsJob.Gem,
                SubmitCallback = info => Events.Add($"picked {info.Item.name} {info.Amount}"), InvalidPickCallback = () => Events.Add("refused"), CancelCallback = () => Events.Add("cancelled") });
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"picker: [{Window()}]");
            // After the swap the apples sit in slot 2 and the gems in slot 1. So the first pick is
            // the refused one and the second the accepted one.
            Submit("SlotMenu/Slots/Slot2");
            Submit("SlotMenu/Slots/Slot1");
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"pick the apples, then the gems: [{string.Join(", ", Events)}], open {Controller.IsOpened}, {Tooltip()}");
            return 0;
        }
    }
}
