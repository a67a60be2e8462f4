// Craft furniture from collectibles on the ingredient delivery page. The page (NewDelivery) connects the
// collectibles bridge for the recipe's data: the ingredient rows against what the player holds, the result shown with
// its theme and size; submit crafts (or refuses with the missing-ingredient notice), hides the page and shows the
// result popup, whose close reports success to the caller and closes the page.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using SerializableDictionary.Runtime;
using TalviNex.Core.CollectiblesCraftingSystem;
using TalviNex.Core.ContentDatabase;
using TalviNex.GridBuildingSystem;
using TalviNex.UI.GridBuildingSystem.Shared;
using TalviNex.UI.NewDelivery.ViewModels;
using TalviNex.UI.NewDelivery.Views;
using TalviNex.UI.NewDelivery.Shared;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace TalviNex.Player
{
    /// <summary>
    /// Holds what Setup builds so that Run can reach it afterwards. Run calls Setup first, and each
    /// Setup call replaces Page and Bridge with new objects.
    /// </summary>
    public static class CraftingUIJob
    {
        /// <summary>
        /// The page view that Run opens in both rounds and whose text it prints.
        /// </summary>
        public static NewDeliveryPageUIView Page;
        /// <summary>
        /// The collectibles bridge under the page's bridge manager. Run asks it for the offer list
        /// that it prints as ingredient rows.
        /// </summary>
        public static CollectiblesIngredientDeliveryUISystemBridge Bridge;
        /// <summary>
        /// Receives one string per callback, in the order the callbacks fire. Setup clears it, and
        /// Run clears it again between rounds so each printed list covers one round only.
        /// </summary>
        public static readonly List<string> Events = new List<string>();

        // The popup canvas and the result popup (the item shown, one button).
        public static void Popup()
        {
            // Registers the popup canvas under its prefab path. The callback adds a ViewportBorder
            // to the object built for that path.
            Player.Setup.Prefab("PopupCanvas/PopupCanvas", go => go.AddComponent<ViewportBorder>());
            Player.Setup.Prefab("DefaultPopupPrefabs/ItemPopup", go =>
            {
                // The animator gets an empty controller. It exists only to fill the popup's
                // _windowAnimator field.
                var animator = go.AddComponent<Animator>();
                animator.runtimeAnimatorController = new RuntimeAnimatorController();
                // The single OK child is both the button and the first selection. Run later finds
                // it by the name "OK" and sends submit to it.
                var ok = UIJobs.Child(go, "OK").AddComponent<SelectableUiElement>();
                var popup = go.AddComponent<ItemPopup>();
                Rows.Set(popup, "_id", "ItemPopup");
                Rows.Set(popup, "_windowAnimator", animator);
                Rows.Set(popup, "_firstSelection", ok);
                Rows.Set(popup, "_button", ok);
                // The popup's stamina category is a fresh category named "Edible".
                Rows.Set(popup, "_staminaCategory", ItemCategory.Create("Edible"));
                Rows.Set(popup, "_storeSigns", new GameObject[0]);
                Player.Setup.Fill(popup, 2);
            });
        }

        /// <summary>
        /// The page object is created inactive and activated only at the very end, once all its
        /// fields, children and bridges are set. Its components therefore wake with their
        /// references already in place.
        /// </summary>
        public static void Setup()
        {
            // The chair's furniture asset (found by the recipe's output name) with its thumbnail and 2x1 footprint.
            Addressables.Clear();
            // The thumbnail sprite takes the 32x32 corner of a 64x64 texture. The same rect is
            // given again as the thumbnail's PixelUV.
            Addressables.Register("Chair_Thumb", Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 32, 32), Vector2.zero));
            Addressables.Register("Chair_Front", Sprite.Create(null, new Rect(0, 0, 32, 16), Vector2.zero));
            // One front-facing tile with a 2x1 size. Its SpriteAddress matches the "Chair_Front"
            // sprite registered just above.
            var tile = Rows.Asset<PropTileData>("Chair_Front", "Direction", PropRotation.Front, "SpriteAddress", "Chair_Front", "Size", new Vector2Int(2, 1));
            var thumbnail = (ThumbnailData)Rows.Make(typeof(ThumbnailData), "AtlasSpriteAddress", "Chair_Thumb", "PixelUV", new Rect(0, 0, 32, 32));
            // Registered under the prop label so that PropDatabase finds it; Run reads it back
            // with TryGet("Chair"). Its "chairs" subcategory and "forest" theme must match GUIDs
            // in the info table passed to CollectiblesJob.Setup.
            Addressables.Register("Chair", Rows.Asset<PropData>("Chair", "ID", "Chair", "SubCategoryGUID", "chairs", "ThemeGuid", "forest", "Tiles", new object[] { tile },
                "ThumbnailData", thumbnail), PropDatabase.PROP_ADDRESSABLE_LABEL_NAME);
            Popup();
            // Chairs belong to the furniture main category with a thumbnail scale of 0.5. The
            // forest theme is given through _newThemeFields, not the empty _themeFields
            // dictionary. Its name is the "UI"/"Theme.Forest" entry, which is registered as
            // "Forest".
            CollectiblesJob.Setup(Rows.Asset<GridBuildingInfoTableAsset>("GridBuildingInfoTableAsset",
                "_mainCategoryFields", new object[] { Rows.Make<GridBuildingMainCategoryInfo>("GUID", "furniture", "Editor_DisplayName", "Furniture") },
                "_subCategoryFields", new object[] { Rows.Make<GridBuildingSubCategoryInfo>("GUID", "chairs", "MainCategoryGUID", "furniture", "ThumbnailScale", 0.5f) },
                "_themeRarityFields", new object[0], "_themeFields", new SerializableDictionary<string, GridBuildingThemeInfo>(),
                "_newThemeFields", new object[] { Rows.Make<GridBuildingThemeInfo>("GUID", "forest", "LocalizedName", new LocalizedString("UI", "Theme.Forest")) }));
            LocalizationSettings.RegisterString("UI", "Theme.Forest", "Forest");
            // Builds a fresh input asset with three maps: "Playing", "UI" and the page's own
            // "UI.NewDelivery". Submit is bound to Enter, the key Run presses.
            var asset = ScriptableObject.CreateInstance<InputActionAsset>();
            asset.AddActionMap("Playing");
            asset.AddActionMap("UI");
            var map = asset.AddActionMap("UI.NewDelivery");
            var submit = map.AddAction("Submit", InputActionType.Button, "<Keyboard>/enter");
            GameInputManager.PlayerInput.actions = asset;
            // Starts on the "Playing" map, so any switch to the page's map comes from the page
            // itself.
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);
            Events.Clear();
            var page = new GameObject("NewDelivery", typeof(RectTransform));
            page.SetActive(false);
            Page = page.AddComponent<NewDeliveryPageUIView>();
            // Every page input comes from the "UI.NewDelivery" map: submit Enter, cancel Escape,
            // navigate left arrow, category Q, auto-fill F.
            Rows.Set(Page, "_submitInput", InputActionReference.Create(submit));
            Rows.Set(Page, "_closeInput", InputActionReference.Create(map.AddAction("Cancel", InputActionType.Button, "<Keyboard>/escape")));
            Rows.Set(Page, "_navigateMoveInput", InputActionReference.Create(map.AddAction("Navigate", InputActionType.Value, "<Keyboard>/leftArrow")));
            Rows.Set(Page, "_navigateCategoryMoveInput", InputActionReference.Create(map.AddAction("Category", InputActionType.Value, "<Keyboard>/q")));
            Rows.Set(Page, "_autoFillOffersInput", InputActionReference.Create(map.AddAction("AutoFill", InputActionType.Button, "<Keyboard>/f")));
            var model = page.AddComponent<NewDeliveryPageUIViewModel>();
            Rows.Set(model, "_view", Page);
            RepairJob.ContextOnPage(page, Page, model);
            Rows.Set(model, "_panelLayoutGroup", UIJobs.Child(page, "Panel").AddComponent<UnityEngine.UI.VerticalLayoutGroup>());
            Player.Setup.Fill(model, 5);
            // The ingredient list: one view (the page's and the list model's), its cells made from the row prefab.
            var list = page.GetComponentInChildren<NewDeliveryListUIViewModel>(true);
            list.gameObject.AddComponent<TalviNex.UI.Core.UVMP.Components.Context.ContextableUIView>();
            // Reads the list model's auto-property backing field. The same view is then given to
            // the page, so the page and the list model share one list view.
            var listView = Player.Setup.Get(list, "<_view>k__BackingField");
            Rows.Set(Page, "_deliveryItemListView", listView);
            Player.Setup.Fill(Page, 5);
            // List cells are instantiated from the row prefab that RepairJob also uses.
            Rows.Set(listView, "_itemPrefab", RepairJob.RowPrefab());
            var manager = UIJobs.Child(page, "Bridges").AddComponent<NewDeliveryUIBridgeManager>();
            // The collectibles bridge sits on a "Collectibles" child of the "Bridges" object that
            // carries the manager.
            Bridge = (CollectiblesIngredientDeliveryUISystemBridge)Player.Setup.Fill(UIJobs.Child(manager.gameObject, "Collectibles").AddComponent<CollectiblesIngredientDeliveryUISystemBridge>(), 2);
            // As the page's prefab wires it: the result popup's close hands the crafted item's name back to the bridge.
            ((UnityEngine.Events.UnityEvent<string>)Player.Setup.Get(Bridge, "_onCraftingSucceeded")).AddListener(Bridge.PopupCloseCallback);
            // The manager is handed to the model only after its bridge exists.
            Rows.Set(model, "_bridgeManager", manager);
            page.SetActive(true);
        }

        /// <summary>
        /// Runs two rounds on the same page. The first crafts the chair and confirms the result
        /// popup; the second opens the page again with the same data and reports what happens.
        /// </summary>
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var inventory = InventoryUtility.PlayerInventory;
            // The player holds one chair recipe item, and the same recipe is also registered with
            // the crafting manager.
            InventoryUtility.AddItem(inventory, new ItemInfo(InventorySystemManager.CreateItem(CollectiblesJob.ChairRecipe), 1));
            CollectiblesCraftingSystemManager.TryRegisterRecipe(new ItemInfo(InventorySystemManager.CreateItem(CollectiblesJob.ChairRecipe), 1));
            // Five wood and 80 witch money are the stock the first craft draws from.
            InventoryUtility.AddItem(inventory, new ItemInfo(InventorySystemManager.CreateItem(CollectiblesJob.Wood), 5));
            InventoryUtility.PlayerCurrencyOwner.AddCurrency(InventorySystemManager.GetCurrency(InventoryUtility.CURRENCY_NAME_WITCH_MONEY), 80);
            PropDatabase.TryGet<GridBuildingAsset>("Chair", out var chair);
            // Each callback only appends to Events, so the printed list shows which callbacks
            // fired and in what order.
            var data = new CollectiblesIngredientDeliverySystemBridgeData
            {
                RecipeData = CollectiblesJob.Recipe,
                PropSlotData = new PropSlotData { Type = PropSlotData.PropSlotDataType.CollectiblesCraftingRecipeData, GridBuildingAsset = chair },
                ExitCallback = () => Events.Add("exit"),
                SuccessCallback = name => Events.Add("success " + name),
                OpenLastUICallback = () => Events.Add("back to the catalogue"),
            };
            Page.Open(data);
            // Thirty frames let the page open and fill its rows before anything is read.
            PlayerLoopRunner.RunFrames(30);
            // Each ingredient row prints as its name, then the amount held over the amount needed.
            output.WriteLine("rows: " + string.Join(", ", Bridge.CreateOfferListQuery().Select(r => $"{r.Text} {r.InventoryAmount}/{r.TotalAmount}")));
            output.WriteLine("page: " + string.Join(" | ", Page.GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text).Where(t => !string.IsNullOrEmpty(t))));
            // Enter is held for 1.2 seconds before release, which the output calls a held submit.
            // The following 2 seconds give the craft and the popup time to appear.
            InputSystem.PressKey("enter");
            PlayerLoopRunner.RunSeconds(1.2f);
            InputSystem.ReleaseKey("enter");
            PlayerLoopRunner.RunSeconds(2);
            // Chair, wood and money counts after the first craft, followed by every text on the
            // result popup.
            output.WriteLine($"held submit: chairs {InventoryUtility.GetItemCount(inventory, CollectiblesJob.Chair)}, wood {InventoryUtility.GetItemCount(inventory, CollectiblesJob.Wood)}, " +
                $"money {InventoryUtility.GetCurrency(InventoryUtility.CURRENCY_NAME_WITCH_MONEY)}; result popup: {string.Join(" | ", Object.FindObjectOfType<ItemPopup>().GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text))}");
            var ok = Object.FindObjectOfType<ItemPopup>().transform.Find("OK").gameObject;
            // Submit is sent straight to the popup's OK object through the event system, not
            // through a key press.
            UnityEngine.EventSystems.ExecuteEvents.Execute(ok, new UnityEngine.EventSystems.BaseEventData(UnityEngine.EventSystems.EventSystem.current), UnityEngine.EventSystems.ExecuteEvents.submitHandler);
            PlayerLoopRunner.RunSeconds(2);
            // Lists the callbacks fired by closing the popup and whether the page is still open.
            output.WriteLine($"popup confirmed: [{string.Join(", ", Events)}], page open {Page.IsOpened}");
            Events.Clear();
            // Same data, same held Enter. The report, labelled "wood 2/3", shows whether a chair
            // was added, whether a popup exists and which callbacks fired.
            Page.Open(data);
            PlayerLoopRunner.RunFrames(30);
            InputSystem.PressKey("enter");
            PlayerLoopRunner.RunSeconds(1.2f);
            InputSystem.ReleaseKey("enter");
            PlayerLoopRunner.RunSeconds(2);
            output.WriteLine($"again with wood 2/3: chairs {InventoryUtility.GetItemCount(inventory, CollectiblesJob.Chair)}, popup {Object.FindObjectOfType<ItemPopup>() != null}, page open {Page.IsOpened}, [{string.Join(", ", Events)}]");
            // Always returns 0; the results are only printed.
            return 0;
        }
    }
}
