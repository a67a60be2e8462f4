// Issue 19 job 15 (063, 073, 125): make items at a workstation through the manufacture UI. Interacting with an idle
// kneader opens the default UI's 'Kneader' page (game time paused, HUD hidden, the UI.Manufacture map): the recipe list
// shows the kneader's recipes of unlocked themes (a recipe of a locked theme is left out, a recipe not learnt yet shows
// as '?'); submitting a learnt recipe opens its detail (ingredient held / needed), left/right choose the quantity up to
// the machine's maximum, and the start key sends the machine's recipe event, so the kneader starts working, takes the
// ingredients and closes the page; the cancel key goes back a step, and from the list closes the page.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Crafting;
using TalviNex.LevelTheme;
using TalviNex.Manufacture;
using TalviNex.Manufacture.Module.Progression;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using TalviNex.UI.Manufacture;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

namespace TalviNex.Player
{
    public static class ManufactureUIJob
    {
        public static KneaderMachine Kneader;
        public static CraftingRecipe DoughRecipe, BunRecipe, CakeRecipe;

        static CraftingRecipe Recipe(string name, ItemDefinition ingredient, int need, ItemDefinition output, LevelThemeType theme)
        {
            var recipe = ManufactureJob.Recipe(name, ingredient, need, output, 1);
            recipe.Theme = (int)theme;
            return recipe;
        }

        /// <summary>The manufacture job's items and player (5 flour, 3 eggs), the themes' unlock variables (green forest
        /// unlocked), the kneader (up to 3 at a time) with the dough (learnt), bun and rainbow cake recipes, and the
        /// default UI with the kneader's page and the manufacture input controller.</summary>
        public static void Setup()
        {
            var asset = ScriptableObject.CreateInstance<InputActionAsset>();
            asset.AddActionMap("Playing");
            var map = asset.AddActionMap("UI.Manufacture");
            map.AddAction("@Cancel", InputActionType.Button, "<Keyboard>/escape");
            map.AddAction("Start", InputActionType.Button, "<Keyboard>/space");
            var adjust = map.AddAction("Adjust", InputActionType.Value);
            adjust.AddCompositeBinding("2DVector").With("Left", "<Keyboard>/leftArrow").With("Right", "<Keyboard>/rightArrow");
            var page = TalviNex.Player.Setup.Prefab("UI/KneaderUI", go => BuildController(go, adjust));
            ManufactureJob.Setup(Rows.Make(Rows.Nested(typeof(RootUI), "UITemplate"), "Id", "Kneader", "Prefab", page));
            GameInputManager.PlayerInput.actions = asset;
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);
            // The themes' unlock variables $0001-$0003 (green forest, rainbow forest, star sea cave): green forest unlocked.
            if (GameplayIngredients.Manager.TryGet(out GlobalVariableHandler old)) Object.DestroyImmediate(old.gameObject);
            TalviNex.Player.Setup.Prefab("GlobalVariableManager", go => Rows.Set(go.AddComponent<GlobalVariableHandler>(), "_metadata", Rows.Asset<GlobalVariableMetadataBundle>("GlobalVariables",
                "_bundle", new[] { true, false, false }.Select(on => GlobalVariablesJob.Variable(GlobalVariableData.Type.Boolean, on)).ToArray())));
            GlobalVariable.Reset();
            if (!EventSystem.current) EventSystem.current = new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("ManufactureInput").AddComponent<ManufactureInputController>();
            foreach (var (d, text) in new[] { (ManufactureJob.Flour, "Flour"), (ManufactureJob.Dough, "Dough"), (ManufactureJob.Egg, "Egg"), (ManufactureJob.Chick, "Sweet bun") })
                LocalizationSettings.StringDatabase.AddEntry(TalviNex.Core.ContentDatabase.Localization.StringTableResources.TABLE_ITEM, d.name + "_Name", text);
            var bag = InventoryUtility.PlayerInventory;
            bag.AddItem(ManufactureJob.Flour, 5);
            bag.AddItem(ManufactureJob.Egg, 3);

            Kneader = ManufactureJob.Machine<KneaderMachine>("Kneader", new GameObject().AddComponent<RealTimeProgressionModule>(),
                "<MaxCraftingQuantity>k__BackingField", 3, "<WorkingSpeed>k__BackingField", 2f, "<StepPerSecond>k__BackingField", 1f, "<TotalSteps>k__BackingField", 4);
            DoughRecipe = Recipe("Dough", ManufactureJob.Flour, 2, ManufactureJob.Dough, LevelThemeType.GreenForest);
            BunRecipe = Recipe("Bun", ManufactureJob.Egg, 1, ManufactureJob.Chick, LevelThemeType.GreenForest);
            CakeRecipe = Recipe("Cake", ManufactureJob.Egg, 2, ManufactureJob.Chick, LevelThemeType.RainbowForest);
            foreach (var recipe in new[] { DoughRecipe, BunRecipe, CakeRecipe }) Kneader.CrafterModule.Crafter.AddRecipe(recipe);
            // The dough recipe is learnt from its flour; the bun's is not yet.
            RecipeManager.Instance._recipeUnlockState[ManufactureJob.Flour.ID] = new Dictionary<uint, byte> { [DoughRecipe.ID] = 0 };
            RecipeManager.Instance._recipeUnlockState[ManufactureJob.Egg.ID] = new Dictionary<uint, byte> { [BunRecipe.ID] = 0 };
            RecipeManager.Instance.Register(ManufactureJob.Flour);
            PlayerLoopRunner.RunFrames(2);
        }

        static void BuildController(GameObject go, InputAction adjust)
        {
            var ui = TalviNex.Player.Setup.Prefab("UI/ManufactureUI", u => BuildUI(u, adjust));
            var bag = new ItemCollectionID(null, ItemCollectionPurpose.Main);
            go.AddComponent<CraftRecipeLockChecker>();
            UIJobs.Add<ManufactureUIController>(go, "_canvas", go.AddComponent<Canvas>(), "_uiPrefabs", new[] { ui }, "_ingredientInventory", bag, "_outputInventory", bag,
                "_uiIdentifierPostfix", "Kneader", "_lockChecker", go.GetComponent<CraftRecipeLockChecker>());
        }

        static void BuildUI(GameObject go, InputAction adjust)
        {
            // The recipe list: one category tab showing every theme, the scrolling list of recipe slots.
            var menu = TalviNex.Player.Setup.Obj("RecipeSelectMenu", go.transform);
            var tabs = TalviNex.Player.Setup.Obj("Categories", menu.transform, typeof(HorizontalLayoutGroup));
            var category = tabs.AddComponent<CategoryUIView>();
            Rows.Set(category, "ActivePopupLabelText", TalviNex.Player.Setup.Add<TextMeshProUGUI>(tabs.transform, "Label"));
            Rows.Set(category, "ActivePopupRectTransform", category.ActivePopupLabelText.rectTransform);
            var tab = TalviNex.Player.Setup.Obj("All", tabs.transform);
            UIJobs.Add<RecipeCategoryItemUIViewModel>(tab, "<_view>k__BackingField", tab.AddComponent<CategoryItemUIView>(),
                "_visibleLevelThemeTypes", new[] { LevelThemeType.GreenForest, LevelThemeType.RainbowForest, LevelThemeType.StarSeaCave, LevelThemeType.RuinsAndSatellite });
            var list = TalviNex.Player.Setup.Obj("Recipes", menu.transform);
            var scroll = list.AddComponent<ScrollRect>();
            var content = TalviNex.Player.Setup.Obj("Content", list.transform, typeof(ContentSizeFitter), typeof(VerticalLayoutGroup));
            scroll.content = (RectTransform)content.transform;
            var slot = TalviNex.Player.Setup.Prefab("UI/ManufactureRecipeSlot", s =>
            {
                var selectable = s.AddComponent<SelectableUiElement>();
                UIJobs.Add<RecipeSlot>(s, "_view", TalviNex.Player.Setup.Fill(TalviNex.Player.Setup.Obj("View", s.transform).AddComponent<RecipeSlotView>(), 1), "_selectable", selectable);
            });
            // RecipeSlots is internal to the game: added by its type.
            var slots = list.AddComponent(typeof(RecipeSlotView).Assembly.GetType("TalviNex.UI.Manufacture.RecipeSlots"));
            var fields = new object[] { "_slotParentPivot", content.transform, "_trashBin", TalviNex.Player.Setup.Obj("Bin", list.transform).transform, "_scrollRect", scroll,
                "_verticalNavigationAutoConfigure", UIJobs.Add<VerticalNavigationAutoConfigure>(list, "_verticalLayoutGroup", content.GetComponent<VerticalLayoutGroup>()),
                "_scrollBarController", UIJobs.Add<ScrollRectEnsureVisible>(list, "_scrollRect", scroll), "_recipeSlotPrefab", slot.GetComponent<RecipeSlot>(),
                "_contentSizeFitter", content.GetComponent<ContentSizeFitter>(), "OnSpecificSlotSubmit", new UnityEvent<RecipeSlot>(), "OnSpecificSlotSelect", new UnityEvent<RecipeSlot>(),
                "OnSpecificSlotDeSelect", new UnityEvent<RecipeSlot>() };
            for (int i = 0; i < fields.Length; i += 2) Rows.Set(slots, (string)fields[i], fields[i + 1]);
            var recipeMenu = UIJobs.Add<RecipeSelectMenu>(menu, "_recipeSlots", slots, "_categoryView", category, "_passiveInputContextUIView", menu.AddComponent<PassiveInputContextUIView>(),
                "_greenForestThemeUnlocked", 1, "_rainbowForestThemeUnlocked", 2, "_starSeaCaveThemeUnlocked", 3);

            // The recipe's detail: output, ingredient slot with held / needed, quantity counter (left/right).
            var detail = TalviNex.Player.Setup.Obj("OutputDetail", go.transform);
            var counter = TalviNex.Player.Setup.Obj("Counter", detail.transform);
            TalviNex.Player.Setup.Fill(counter.AddComponent<AdjustCounterUIView>(), 1);
            LocalizationSettings.RegisterString("UI", "Manufacture.Cannot", "Not enough to make that many");
            var detailMenu = UIJobs.Add<ManufactureOutputDetailedViewMenu>(detail, "_adjustCounterUIViewModel", UIJobs.Add<AdjustCounterUIViewModel>(counter, "_view", counter.GetComponent<AdjustCounterUIView>()),
                "_cantText", new LocalizedString("UI", "Manufacture.Cannot"), "_agreementText", new LocalizedString("UI", "Manufacture.Cannot"),
                "_itemSlotUIView", TalviNex.Player.Setup.Fill(TalviNex.Player.Setup.Obj("Ingredient", detail.transform).AddComponent<ItemSlotUIView>(), 2));
            var processor = PassiveInputProcessor.Create(InputActionReference.Create(adjust), PassiveInputType.NavigateDoubleAxis);
            ((UnityEvent<PassiveInputProcessor>)TalviNex.Player.Setup.Get(processor, "_onProcessed")).AddPersistentListener(detailMenu, nameof(detailMenu.SetAdjustCounterAmount));
            Rows.Set(detailMenu, "_passiveInputContextUIView", UIJobs.Add<PassiveInputContextUIView>(detail, "_inputProcessors", new List<PassiveInputProcessor> { processor }));
            TalviNex.Player.Setup.Fill(detailMenu, 2);
            UIJobs.Add<ManufactureUI>(go, "_pivot", go.transform, "_recipeSelectMenu", recipeMenu, "_outputDetailedViewMenu", detailMenu);
        }

        public static ManufactureUI UI => Object.FindObjectsOfType<ManufactureUI>(true).FirstOrDefault();

        public static string Recipes() => string.Join(", ", UI.GetComponentsInChildren<RecipeSlotView>(true).Where(v => v.gameObject.activeInHierarchy)
            .Select(v => ((TextMeshProUGUI)TalviNex.Player.Setup.Get(v, "_recipeOutputName")).text +
                (EventSystem.current.currentSelectedGameObject == v.transform.parent.gameObject ? "*" : "")));

        public static string Detail()
        {
            var detail = UI.GetComponentInChildren<ManufactureOutputDetailedViewMenu>(true);
            if (!detail.IsOpened) return "no detail";
            var slot = detail.GetComponentInChildren<ItemSlotUIView>(true);
            return $"detail {((TMP_Text)TalviNex.Player.Setup.Get(detail, "_localizeOutputName")).text} from {((TMP_Text)TalviNex.Player.Setup.Get(detail, "_localizeIngredientName")).text} " +
                $"{((TextMeshProUGUI)TalviNex.Player.Setup.Get(slot, "_countView")).text}{(slot.State == ItemSlotUIViewState.Deficient ? " short" : "")}, " +
                $"quantity {detail.GetComponentInChildren<AdjustCounterUIViewModel>(true).Amount}";
        }

        static string State() => $"page open {UI.IsOpened}, map {GameInputManager.PlayerInput.currentActionMap?.name}, game time paused {PauseController.IsGameTimePaused}, " +
            $"HUD shown {HUDVisibilityController.IsShowed(HUDType.All)}";

        static string Machine() => $"kneader {Kneader.State}, flour {InventoryUtility.PlayerInventory.GetItemAmount(ManufactureJob.Flour)}";

        public static List<string> Run()
        {
            Setup();
            var lines = new List<string>();
            Kneader.OnInteract();
            PlayerLoopRunner.RunFrames(2);
            lines.Add($"kneader interacted: {State()}; recipes [{Recipes()}]");
            RepairJob.Press("downArrow");
            RepairJob.Press("enter");
            lines.Add($"the unlearnt recipe submitted: [{Recipes()}], {Detail()}");
            RepairJob.Press("upArrow");
            RepairJob.Press("enter");
            lines.Add($"dough submitted: {Detail()}");
            RepairJob.Press("rightArrow");
            lines.Add($"right: {Detail()}");
            RepairJob.Press("rightArrow");
            RepairJob.Press("space");
            lines.Add($"right, start with 3: {Detail()}; notice '{InventoryPageJob.LastNotice()}'; {Machine()}");
            RepairJob.Press("rightArrow");
            RepairJob.Press("escape");
            lines.Add($"back to the list: {Detail()}, recipes [{Recipes()}]");
            RepairJob.Press("enter");
            RepairJob.Press("rightArrow");
            RepairJob.Press("space");
            PlayerLoopRunner.RunFrames(2);
            lines.Add($"dough x2 started: {State()}; {Machine()}");
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
