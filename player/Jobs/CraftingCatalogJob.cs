// The crafting catalogue: the furniture catalogue page opened with crafting data, as the dialogue's
// OpenCollectiblesCraftingUI command opens it; the catalogue bridge lists the registered prop recipes of the selected
// category and themes, each with whether its ingredients and money suffice, padded to the 4x3 page; the slot bridge
// submits a recipe (refused with a notice while furniture crafting is locked, else the catalogue closes and the
// ingredient page opens with the recipe) and its cancel reports the exit and closes the catalogue, whose bridge takes
// back the pause it set.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using SerializableDictionary.Runtime;
using TalviNex.Core.CollectiblesCraftingSystem;
using TalviNex.Core.ContentDatabase;
using TalviNex.GridBuildingSystem;
using TalviNex.GridBuildingSystem.UI;
using TalviNex.UI;
using TalviNex.UI.CollectiblesCraftingUI;
using TalviNex.UI.GridBuildingSystem;
using TalviNex.UI.GridBuildingSystem.Shared;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace TalviNex.Player
{
    /// <summary>
    /// Builds the furniture catalogue UI, its ingredient page and the data behind them by hand,
    /// then opens the catalogue for crafting and drives it with submit and cancel events. Setup
    /// registers one chair prop with a thumbnail, builds both page prefabs and defines one
    /// furniture category with chairs and tables and one theme. It installs a global variable
    /// handler whose variable 1 gates furniture crafting and creates a DefaultUI root listing both
    /// pages as templates. Run registers the chair recipe, opens the catalogue with an empty bag
    /// and the gate closed, then submits and cancels. It then adds wood and money, opens the gate,
    /// reopens and submits again to reach the ingredient page.
    /// </summary>
    public static class CraftingCatalogJob
    {
        /// <summary>
        /// Filled by the callbacks passed in Open; cleared at the end of Setup and before the
        /// second Open so each phase prints only its own entries.
        /// </summary>
        public static readonly List<string> Events = new List<string>();

        public static void Setup()
        {
            // Cleared before registering so only the chair and its thumbnail are available.
            Addressables.Clear();
            // The sprite is a 32x32 region of a 64x64 texture, the same rectangle given as PixelUV
            // below.
            Addressables.Register("Chair_Thumb", Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 32, 32), Vector2.zero));
            var thumbnail = (ThumbnailData)Rows.Make(typeof(ThumbnailData), "AtlasSpriteAddress", "Chair_Thumb", "PixelUV", new Rect(0, 0, 32, 32));
            // Registered under PropDatabase's prop label; SubCategoryGUID "chairs" and ThemeGuid
            // "forest" tie it to the sub category and theme defined further down.
            Addressables.Register("Chair", Rows.Asset<PropData>("Chair", "ID", "Chair", "SubCategoryGUID", "chairs", "ThemeGuid", "forest", "Tiles", new object[0],
                "ThumbnailData", thumbnail), PropDatabase.PROP_ADDRESSABLE_LABEL_NAME);
            var catalog = Player.Setup.Prefab("UI/GridCatalogUI", Catalog);
            // The ingredient page the catalogue opens (the repair job's NewDelivery page, with the collectibles bridge).
            var input = ScriptableObject.CreateInstance<InputActionAsset>();
            // The maps the game and catalogue switch between; the ingredient page adds its own map
            // in BuildPage.
            foreach (var map in new[] { "Playing", "UI", "UI.GridBuildingCatalog" }) input.AddActionMap(map);
            var delivery = Player.Setup.Prefab("UI/NewDelivery", go =>
            {
                RepairJob.BuildPage(go, input.AddActionMap("UI.NewDelivery"));
                var bridge = (CollectiblesIngredientDeliveryUISystemBridge)Player.Setup.Fill(UIJobs.Child(go.transform.Find("Bridges").gameObject, "Collectibles").AddComponent<CollectiblesIngredientDeliveryUISystemBridge>(), 2);
                // As the page's prefab wires it: the result popup's close hands the crafted item's name back to the bridge.
                ((UnityEngine.Events.UnityEvent<string>)Player.Setup.Get(bridge, "_onCraftingSucceeded")).AddPersistentListener(bridge, nameof(bridge.PopupCloseCallback));
            });
            CraftingUIJob.Popup();
            // One main category, "furniture", with sub categories "chairs" and "tables"; only the
            // chair prop exists, so "tables" has no prop to list.
            CollectiblesJob.Setup(Rows.Asset<GridBuildingInfoTableAsset>("GridBuildingInfoTableAsset",
                "_mainCategoryFields", new object[] { Rows.Make<GridBuildingMainCategoryInfo>("GUID", "furniture", "Editor_DisplayName", "Furniture") },
                "_subCategoryFields", new object[] { Rows.Make<GridBuildingSubCategoryInfo>("GUID", "chairs", "MainCategoryGUID", "furniture", "ThumbnailScale", 0.5f),
                    Rows.Make<GridBuildingSubCategoryInfo>("GUID", "tables", "MainCategoryGUID", "furniture") },
                "_themeRarityFields", new object[0], "_themeFields", new SerializableDictionary<string, GridBuildingThemeInfo>(),
                "_newThemeFields", new object[] { Rows.Make<GridBuildingThemeInfo>("GUID", "forest", "LocalizedName", new LocalizedString("UI", "Theme.Forest")) }));
            LocalizationSettings.RegisterString("UI", "Theme.Forest", "Forest");
            LocalizationSettings.RegisterString("UI", "Crafting.Locked", "Furniture crafting is not open yet");
            // The input asset goes to the player input and "Playing" is made current before the
            // catalogue is ever opened.
            GameInputManager.PlayerInput.actions = input;
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);
            // Furniture crafting opens with $0001.
            if (GameplayIngredients.Manager.TryGet(out GlobalVariableHandler old)) Object.DestroyImmediate(old.gameObject);
            Player.Setup.Prefab("GlobalVariableManager", go => Rows.Set(go.AddComponent<GlobalVariableHandler>(), "_metadata", Rows.Asset<GlobalVariableMetadataBundle>("GlobalVariables",
                "_bundle", new[] { GlobalVariablesJob.Variable(GlobalVariableData.Type.Boolean, false) })));
            GlobalVariable.Reset();
            // The crafting data's unlock id is pointed at variable 1, so crafting stays locked
            // until Run sets that variable true.
            Rows.Set(ContentDatabaseHandler.GetTable<CollectiblesCraftingCommonDataTableAsset>(), "GridBuildingPropCraftUnlockGlobalVariableID", 1);
            // The furniture inventory owner that Open finds by type.
            new GameObject("Furniture").AddComponent<PropDataInventoryOwner>();
            var root = new GameObject("DefaultUI");
            // The root stays inactive while its _uiTemplates are set, and is activated after that,
            // so its startup already sees both templates; two frames then let it settle.
            root.SetActive(false);
            UIJobs.Add<RootUI>(root, "_id", "DefaultUI", "_uiTemplates", new[] { Rows.Make(Rows.Nested(typeof(RootUI), "UITemplate"), "Id", "GridCatalogUI", "Prefab", catalog),
                Rows.Make(Rows.Nested(typeof(RootUI), "UITemplate"), "Id", "NewDelivery", "Prefab", delivery) });
            root.SetActive(true);
            PlayerLoopRunner.RunFrames(2);
            // Drops anything recorded while building.
            Events.Clear();
        }

        /// <summary>
        /// A prefab at path carrying one component of type T, passed through Setup.Fill.
        /// </summary>
        static GameObject Tab<T>(string path) where T : Component => Player.Setup.Prefab(path, go => Player.Setup.Fill(go.AddComponent<T>(), 1));

        /// <summary>
        /// Builds the catalogue prefab's hierarchy: the category controller with main and sub tab
        /// controllers, the filter presenter with its scroll and window, the slot presenter with
        /// grid, slot bridges and cursor, and the page bridges. Each part is then wired into the
        /// others' serialized fields by name, so a renamed field in any of these types only shows
        /// up at run time.
        /// </summary>
        static void Catalog(GameObject go)
        {
            var ui = go.AddComponent<GridBuildingCatalogUI>();
            var sounds = Player.Setup.Add<GridBuildingCatalogUISoundEvents>(go.transform, "Sounds");
            var tracker = Player.Setup.Add<EventSystemSelectedObjectTracker>(go.transform, "Tracker");
            var categories = Player.Setup.Obj("Categories", go.transform).AddComponent<CatalogCategoryController>();
            var main = UIJobs.Add<TabController>(Player.Setup.Obj("Main", categories.transform), "_tabPrefab", Tab<MainCategoryTabView>("UI/MainCategoryTab"));
            var sub = UIJobs.Add<TabController>(Player.Setup.Obj("Sub", categories.transform), "_tabPrefab", Tab<SubCategoryTabView>("UI/SubCategoryTab"));
            Rows.Set(main, "_tabViewParent", main.transform);
            Rows.Set(sub, "_tabViewParent", sub.transform);
            Rows.Set(categories, "_mainCategoryController", main);
            Rows.Set(categories, "_subCategoryController", sub);
            Rows.Set(categories, "_subCategoryArrows", new GameObject[0]);
            var subScroll = Player.Setup.Add<UnityEngine.UI.ScrollRect>(categories.transform, "SubScroll");
            // The sub tabs sit under the sub scroll's content, so scrolling moves them.
            subScroll.content = (RectTransform)sub.transform;
            Rows.Set(categories, "_subCategoryScrollRect", subScroll);
            Player.Setup.Fill(categories, 1);

            var filter = Player.Setup.Obj("Filter", go.transform).AddComponent<PropFilterPresenter>();
            var filterScroll = Player.Setup.Obj("FilterScroll", filter.transform).AddComponent<PropFilterScrollRect>();
            Rows.Set(filterScroll, "cellContainer", Player.Setup.Obj("Cells", filterScroll.transform).transform);
            Rows.Set(filterScroll, "_cellPrefab", Player.Setup.Prefab("UI/PropFilterCell", cell => Player.Setup.Fill(cell.AddComponent<PropFilterContentCell>(), 1)).GetComponent<PropFilterContentCell>());
            Rows.Set(filter, "_uiController", ui);
            Rows.Set(filter, "_soundEvents", sounds);
            Rows.Set(filter, "_filterScrollRect", filterScroll);
            Rows.Set(filter, "_filterWindow", UIJobs.Add<PropFilterView>(Player.Setup.Obj("FilterWindow", filter.transform), "_scrollRect", filterScroll));
            Player.Setup.Fill(filter.GetComponentInChildren<PropFilterView>(), 1);

            var slots = Player.Setup.Obj("Slots", go.transform).AddComponent<PropSlotPresenter>();
            var grid = Player.Setup.Obj("Grid", slots.transform).AddComponent<PropGridView>();
            Rows.Set(grid, "cellContainer", Player.Setup.Obj("Cells", grid.transform).transform);
            Rows.Set(grid, "_slotPrefab", Player.Setup.Prefab("UI/PropSlotCell", cell => Player.Setup.Fill(cell.AddComponent<PropSlotCell>(), 2)).GetComponent<PropSlotCell>());
            var slotBridges = Player.Setup.Obj("SlotBridges", slots.transform).AddComponent<PropSlotBridgeManager>();
            // The slot bridge's _blockCraftingLocalizedString is the notice shown when a submit is
            // refused while crafting is locked.
            UIJobs.Add<CollectiblesCraftingPropSlotSystemBridge>(Player.Setup.Obj("Collectibles", slotBridges.transform), "_mainCategoryTabController", main,
                "_subCategoryTabController", sub, "_tracker", tracker, "_soundEvents", sounds, "_blockCraftingLocalizedString", new LocalizedString("UI", "Crafting.Locked"));
            UIJobs.Add<UINavigationCursor>(Player.Setup.Obj("Cursor", slots.transform), "_selectedObjectTracker", tracker);
            foreach (var (field, value) in new (string, object)[] { ("_uiController", ui), ("_propFilterPresenter", filter), ("_mainCategoryTabController", main),
                ("_subCategoryTabController", sub), ("_gridView", grid), ("_tracker", tracker), ("_navigationCursor", slots.GetComponentInChildren<UINavigationCursor>()),
                ("_soundEvents", sounds), ("_propSlotBridgeManager", slotBridges), ("_categoryController", categories) })
                Rows.Set(slots, field, value);

            var pageBridges = Player.Setup.Obj("PageBridges", go.transform).AddComponent<GridBuildingCatalogPageUIBridgeManager>();
            // The catalogue bridge whose _uiData Shown reads.
            UIJobs.Add<CollectiblesCraftingUISystemBridge>(Player.Setup.Obj("Collectibles", pageBridges.transform), "_mainCategoryTabController", main,
                "_subCategoryTabController", sub, "_keyGuide", Player.Setup.Obj("KeyGuide", pageBridges.transform));
            foreach (var (field, value) in new (string, object)[] { ("_categoryController", categories), ("_propFilterPresenter", filter), ("_propSlotPresenter", slots),
                ("_soundEvents", sounds), ("_filterKeyGuideGroup", Player.Setup.Obj("FilterKeyGuide", go.transform)), ("_bridgeManager", pageBridges) })
                Rows.Set(ui, field, value);
        }

        /// <summary>
        /// Looked up through DefaultUI on every use.
        /// </summary>
        static GridBuildingCatalogUI Page => UIManager.GetRootUI("DefaultUI").GetUIController<GridBuildingCatalogUI>();

        /// <summary>Opens the catalogue as the dialogue command does, with the player's furniture inventory and the callbacks.</summary>
        public static void Open()
        {
            UIManager.GetRootUI("DefaultUI").Open("GridCatalogUI", new CollectiblesCraftingUIData
            {
                PropDataInventoryOwner = Object.FindObjectOfType<PropDataInventoryOwner>(),
                ExitCallback = () => Events.Add("exit"),
                SuccessCallback = name => Events.Add("success " + name),
            });
            // Ten frames let the page open and the bridge build its slots before anything reads
            // them.
            PlayerLoopRunner.RunFrames(10);
        }

        /// <summary>The slots the catalogue bridge built for the page: each recipe's prop and whether it can be crafted now, then the blanks.</summary>
        public static string Shown()
        {
            // true includes inactive children, so the bridge is found even when its object is
            // inactive.
            var bridge = Page.GetComponentInChildren<CollectiblesCraftingUISystemBridge>(true);
            var data = (CollectiblesCraftingUIData)Player.Setup.Get(bridge, "_uiData");
            // Filled slots print their prop ID plus "craftable" when CanCraft is set; null slots
            // are the padding. With one chair recipe on a 4x3 page of 12 slots this reads "Chair +
            // 11 blank", with "craftable" after Chair only once ingredients and money suffice.
            return string.Join(", ", data.PropSlotDatas.Where(s => s != null).Select(s => $"{s.GridBuildingAsset.ID}{(s.CanCraft ? " craftable" : "")}")) +
                $" + {data.PropSlotDatas.Count(s => s == null)} blank";
        }

        /// <summary>The catalogue's tab keys: the main or the sub category tab one step to the right.</summary>
        public static string NextTab(bool main)
        {
            var slots = Page.GetComponentInChildren<PropSlotPresenter>();
            // Moves the main category tab one step right, otherwise the sub category tab.
            if (main) slots.OnMainCategoryMove(MoveDirection.Right);
            else slots.OnSubCategoryMove(MoveDirection.Right);
            PlayerLoopRunner.RunFrames(5);
            return Shown();
        }

        static void Send<T>(ExecuteEvents.EventFunction<T> handler) where T : IEventSystemHandler
        {
            // Delivers the event to whatever is selected now, so it depends on the catalogue
            // having selected a slot; ten frames follow so the reaction completes.
            ExecuteEvents.Execute(EventSystem.current.currentSelectedGameObject, new BaseEventData(EventSystem.current), handler);
            PlayerLoopRunner.RunFrames(10);
        }

        /// <summary>
        /// The id of the UI that DefaultUI reports as open.
        /// </summary>
        static string Opened() => UIManager.GetRootUI("DefaultUI").GetOpenedUI();

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // The chair recipe is registered before opening so the chairs sub category has an
            // entry to list.
            CollectiblesCraftingSystemManager.TryRegisterRecipe(new ItemInfo(InventorySystemManager.CreateItem(CollectiblesJob.ChairRecipe), 1));
            Open();
            output.WriteLine($"opened with an empty bag: {Shown()}; game time paused {PauseController.IsGameTimePaused}; selected {EventSystem.current.currentSelectedGameObject?.name}");
            Send(ExecuteEvents.submitHandler);
            output.WriteLine($"submit while furniture crafting is locked: open '{Opened()}'");
            Send(ExecuteEvents.cancelHandler);
            output.WriteLine($"cancel: open '{Opened()}', [{string.Join(", ", Events)}], game time paused {PauseController.IsGameTimePaused}");
            // Second phase: wood 5 and 80 money are added and variable 1 is set true, which
            // unlocks crafting.
            InventoryUtility.AddItem(InventoryUtility.PlayerInventory, new ItemInfo(InventorySystemManager.CreateItem(CollectiblesJob.Wood), 5));
            InventoryUtility.PlayerCurrencyOwner.AddCurrency(InventorySystemManager.GetCurrency(InventoryUtility.CURRENCY_NAME_WITCH_MONEY), 80);
            GlobalVariable.Set(1, true);
            Events.Clear();
            Open();
            output.WriteLine($"reopened with wood 5 and 80 money: {Shown()}");
            Send(ExecuteEvents.submitHandler);
            // The ingredient page's bridge; each printed row is the amount held over the amount
            // required.
            var bridge = Object.FindObjectOfType<CollectiblesIngredientDeliveryUISystemBridge>();
            output.WriteLine($"submit the chair: open '{Opened()}', ingredient rows: {string.Join(", ", bridge.CreateOfferListQuery().Select(r => $"{r.InventoryAmount}/{r.TotalAmount}"))}");
            return 0;
        }
    }
}
