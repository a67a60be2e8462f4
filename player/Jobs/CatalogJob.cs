// The decorating catalogue over the grid-build room. Opening it with the player's prop inventory and
// the room connects the catalogue bridge: the props of the themes present (all themes while no filter is checked) in the
// chosen main and sub category, sorted by category and padded with blank slots to whole rows; submitting a prop hands
// it to the grid cursor, submitting a floor material lays it. `catalog keys`: the player's keys move over the open page's
// slots; the name indicator shows the selected prop's name over its slot and hides over an empty one. The catalogue's
// held-key handler (ContinuousMoveInputHandler, on the catalogue's main-category action: q/e) raises the category
// controller's MoveMainCategory at once, again after 0.5 s and then every 0.1 s while held ("hold e", "let e"); the job
// prints each move with its time, the main tab it selected and the slots shown.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SerializableDictionary.Runtime;
using TalviNex.Core.ContentDatabase;
using TalviNex.GridBuildingSystem;
using TalviNex.GridBuildingSystem.UI;
using TalviNex.GridBuildingSystem.UI.Model;
using TalviNex.UI;
using TalviNex.UI.GridBuildingSystem.Shared;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex.Player
{
    public static class CatalogJob
    {
        public static GridBuildingCatalogUI Catalog;
        public static PropGridView Grid;
        public static PropSlotPresenter Slots;
        public static NameIndicator Indicator;
        public static ContinuousMoveInputHandler Mover;

        static TabController Tabs(GameObject parent, string name, System.Type tabView)
        {
            var go = Player.Setup.Obj(name, parent.transform);
            var tab = Player.Setup.Prefab("CatalogTab" + name, t => Player.Setup.Fill(t.AddComponent(tabView), 1));
            return UIJobs.Add<TabController>(go, "_tabPrefab", tab, "_tabViewParent", go.transform, "_onTabChanged", new UnityEngine.Events.UnityEvent<int, int>());
        }

        public static void Setup()
        {
            GridBuildingJob.Setup();
            // Each piece of furniture is an item of the same name.
            var furniture = Opsive.UltimateInventorySystem.Core.ItemCategory.Create("Furniture");
            foreach (var asset in PropDatabase.AllGridBuildingAssets)
                if (!Opsive.UltimateInventorySystem.Core.InventorySystemManager.GetItemDefinition(asset.ID))
                    Opsive.UltimateInventorySystem.Core.InventorySystemManager.RegisterItemDefinition(Opsive.UltimateInventorySystem.Core.ItemDefinition.Create(asset.ID, furniture));
            UIJobs.InputMaps("Playing.GridBuilding", "UI.GridBuildingCatalog");
            // Themes: the furniture of the forest, the clock of the sea.
            foreach (var id in new[] { "Table", "Vase", "Rug", "Oak" }) { PropDatabase.TryGet<GridBuildingAsset>(id, out var a); Rows.Set(a, "ThemeGuid", "forest"); }
            PropDatabase.TryGet<GridBuildingAsset>("Clock", out var clock);
            Rows.Set(clock, "ThemeGuid", "sea");
            var table = ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>();
            Rows.Set(table, "_newThemeFields", new List<GridBuildingThemeInfo> { Rows.Make<GridBuildingThemeInfo>("GUID", "forest", "LocalizedName", new LocalizedString("UI", "Forest")),
                Rows.Make<GridBuildingThemeInfo>("GUID", "sea", "LocalizedName", new LocalizedString("UI", "Sea")) });
            Rows.Set(table, "_themeFieldsLookupTable", null);

            var root = Player.Setup.Obj("GridBuildingCatalog", null);
            root.SetActive(false);
            Catalog = root.AddComponent<GridBuildingCatalogUI>();
            var main = Tabs(root, "Main", typeof(MainCategoryTabView));
            var sub = Tabs(root, "Sub", typeof(SubCategoryTabView));
            var categories = UIJobs.Add<CatalogCategoryController>(Player.Setup.Obj("Categories", root.transform), "_mainCategoryController", main, "_subCategoryController", sub, "_subCategoryArrows", new GameObject[0]);
            Player.Setup.Fill(categories, 1);
            ((UnityEngine.UI.ScrollRect)Player.Setup.Get(categories, "_subCategoryScrollRect")).content = (RectTransform)sub.transform;
            var filterObject = Player.Setup.Obj("Filter", root.transform);
            var filterList = UIJobs.Add<PropFilterScrollRect>(Player.Setup.Obj("Themes", filterObject.transform), "_cellPrefab",
                Player.Setup.Prefab("PropFilterCell", go => Player.Setup.Fill(go.AddComponent<PropFilterContentCell>(), 1)).GetComponent<PropFilterContentCell>());
            Player.Setup.Fill(filterList, 1);
            var filterWindow = UIJobs.Add<PropFilterView>(Player.Setup.Obj("Window", filterObject.transform), "_scrollRect", filterList);
            Player.Setup.Fill(filterWindow, 1);
            var filter = UIJobs.Add<PropFilterPresenter>(filterObject, "_uiController", Catalog, "_filterWindow", filterWindow, "_filterScrollRect", filterList);
            Player.Setup.Fill(filter, 2);
            // The slots' presenter holds the grid, whose cells find it above them.
            var slotsObject = Player.Setup.Obj("Slots", root.transform);
            var gridObject = Player.Setup.Obj("Grid", slotsObject.transform);
            Grid = gridObject.AddComponent<PropGridView>();
            Rows.Set(Grid, "_slotPrefab", Player.Setup.Prefab("PropSlot", go => Player.Setup.Fill(go.AddComponent<PropSlotCell>(), 2)).GetComponent<PropSlotCell>());
            Player.Setup.Fill(Grid, 2);
            // The grid's viewport: a page of 4 x 3 cells.
            ((RectTransform)gridObject.transform).sizeDelta = new Vector2(400, 300);
            Rows.Set(Grid.GetComponent<FancyScrollView.Scroller>(), "viewport", gridObject.transform);
            var slotBridges = Player.Setup.Obj("SlotBridges", root.transform).AddComponent<PropSlotBridgeManager>();
            var slotBridge = UIJobs.Add<GridBuildingCatalogPropSlotSystemBridge>(Player.Setup.Obj("Catalog", slotBridges.transform), "_uiController", Catalog,
                "_mainCategoryTabController", main, "_subCategoryTabController", sub, "_gridView", Grid);
            Player.Setup.Fill(slotBridge, 2);
            Slots = UIJobs.Add<PropSlotPresenter>(slotsObject, "_uiController", Catalog, "_propFilterPresenter", filter,
                "_mainCategoryTabController", main, "_subCategoryTabController", sub, "_gridView", Grid, "_propSlotBridgeManager", slotBridges, "_categoryController", categories);
            Player.Setup.Fill(Slots, 2);
            var pageBridges = Player.Setup.Obj("PageBridges", root.transform).AddComponent<GridBuildingCatalogPageUIBridgeManager>();
            var pageBridge = UIJobs.Add<GridBuildingCatalogUISystemBridge>(Player.Setup.Obj("Catalog", pageBridges.transform), "_mainCategoryTabController", main,
                "_subCategoryTabController", sub, "_categoryController", categories, "_propFilterPresenter", filter, "_propSlotPresenter", Slots);
            Player.Setup.Fill(pageBridge, 1);
            Rows.Set(Catalog, "_categoryController", categories);
            Rows.Set(Catalog, "_propFilterPresenter", filter);
            Rows.Set(Catalog, "_propSlotPresenter", Slots);
            Rows.Set(Catalog, "_bridgeManager", pageBridges);
            Player.Setup.Fill(Catalog, 1);
            // The name over the selected slot, following the page's selection; the canvas's viewport border keeps it inside.
            var tracker = Player.Setup.Add<EventSystemSelectedObjectTracker>(root.transform, "Tracker");
            var indicator = Player.Setup.Obj("NameIndicator", root.transform);
            Indicator = UIJobs.Add<NameIndicator>(indicator, "_selectedObjectTracker", tracker, "_nameTextComponent", Player.Setup.Add<TMPro.TextMeshProUGUI>(indicator.transform, "Name"));
            root.AddComponent<ViewportBorder>();
            // The main-category action of the catalogue's map, its held-key handler calling the category controller.
            var mainMove = UnityEngine.InputSystem.InputActionSetupExtensions.AddAction(GameInputManager.PlayerInput.actions.FindActionMap("UI.GridBuildingCatalog"), "MainCategory", UnityEngine.InputSystem.InputActionType.Value);
            UnityEngine.InputSystem.InputActionSetupExtensions.AddCompositeBinding(mainMove, "1DAxis").With("Negative", "<Keyboard>/q").With("Positive", "<Keyboard>/e");
            var onMove = new UnityEngine.Events.UnityEvent<UnityEngine.EventSystems.MoveDirection>();
            onMove.AddPersistentListener(categories, "MoveMainCategory");
            Mover = UIJobs.Add<ContinuousMoveInputHandler>(Player.Setup.Obj("MainCategoryMove", root.transform), "_actionReference", UnityEngine.InputSystem.InputActionReference.Create(mainMove),
                "_inputType", System.Enum.Parse(Rows.Nested(typeof(ContinuousMoveInputHandler), "InputType"), "Horizontal"), "_useDefaultInputModuleSettings", false, "_onMove", onMove);
            root.SetActive(true);
            PlayerLoopRunner.RunFrames(2);
        }

        // The grid's data, row by row.
        public static string Shown()
        {
            object rows = null;
            for (var t = Grid.GetType(); t != null && rows == null; t = t.BaseType)
                rows = t.GetProperty("ItemsSource", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly)?.GetValue(Grid);
            return "slots [" + string.Join(" / ", ((System.Collections.IEnumerable)rows).Cast<PropSlotData[]>().Select(row => string.Join(", ", row.Select(s =>
                s == null || s.GridBuildingAsset == null ? "-" : $"{s.GridBuildingAsset.ID} {s.AmountOfUses}/{s.TotalAmount}{(s.IsDisabled ? " (disabled)" : "")}")))) + "]";
        }

        static bool Press(string key, bool down) { if (down) UnityEngine.InputSystem.InputSystem.PressKey(key); else UnityEngine.InputSystem.InputSystem.ReleaseKey(key); return true; }

        static bool Print(TextWriter output, string line) { output.WriteLine(line); return true; }

        static string Named() => Indicator.isActiveAndEnabled ? $"name shown '{Indicator.GetComponentInChildren<TMPro.TextMeshProUGUI>().text}' over slot {Indicator.GetComponentInParent<PropSlotCell>()?.Index}" : "no name shown";

        /// <summary>`catalog keys`: the player's keys (or `dump`, `wait`, `name`: the selection and the name shown) move over the open catalogue's slots.</summary>
        static int Keys(TextReader input, TextWriter output)
        {
            output.WriteLine($"selected {UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject?.name}; {Named()}");
            var main = (TabController)Player.Setup.Get(Player.Setup.Get(Catalog, "_categoryController"), "_mainCategoryController");
            Mover.OnMove += direction => output.WriteLine($"{UnityEngine.Time.unscaledTime:0.00} s: main category {direction} -> tab {main.SelectedIndex}; {Shown()}");
            Program.Play(input, output, line => line == "name" ? Print(output, $"selected slot {UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject?.GetComponent<PropSlotCell>()?.Index}, {Named()}")
                : line.StartsWith("hold ") ? Press(line.Substring(5), true) : line.StartsWith("let ") && Press(line.Substring(4), false));
            ((IUIController)Catalog).Close();
            return 0;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            ((IUIController)Catalog).Open(new UIData(GridBuildingJob.Inventory, GridBuildingJob.Space));
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"opened: {Catalog.IsOpened}, map {GameInputManager.PlayerInput.currentActionMap?.name}; {Shown()}");
            if (args.Length > 0 && args[0] == "keys") return Keys(input, output);
            var filter = Catalog.GetComponentInChildren<PropFilterPresenter>();
            filter.ToggleFilterContent(1);
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"filter on the sea theme: {Shown()}");
            filter.ResetFilter();
            PlayerLoopRunner.RunFrames(2);
            PropDatabase.TryGet<GridBuildingAsset>("Table", out var table);
            PropDatabase.TryGet<GridBuildingAsset>("Oak", out var oak);
            Slots.OnSubmit(oak, false);
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"submit Oak: {Shown()}; {GridBuildingJob.State()}");
            Slots.OnSubmit(table, false);
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"submit Table: open {Catalog.IsOpened}; {GridBuildingJob.State()}");
            ((IUIController)Catalog).Close();
            output.WriteLine($"closed: {Catalog.IsOpened}, map {GameInputManager.PlayerInput.currentActionMap?.name}");
            return 0;
        }
    }
}
