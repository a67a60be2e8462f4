// Make items at a workstation through the manufacture UI. Interacting with an idle
// kneader opens the default UI's 'Kneader' page (game time paused, HUD hidden, the UI.Manufacture map): the recipe list
// shows the kneader's recipes of unlocked themes (a recipe of a locked theme is left out, a recipe not learnt yet shows
// as '?'); submitting a learnt recipe opens its detail (ingredient held / needed), left/right choose the quantity up to
// the machine's maximum, and the start key sends the machine's recipe event, so the kneader starts working, takes the
// ingredients and closes the page; the cancel key goes back a step. An idle incubator's page shows the hatching's time,
// amount and rounds and starts it; opened again while it works, it shows what is left, and the same key stops it.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Crafting;
using TalviNex.LevelTheme;
using TalviNex.Manufacture;
using TalviNex.Manufacture.Module.Progression;
using TalviNex.Time;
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
    /// <summary>
    /// Setup must run before Run or any query: it fills the machine and recipe fields, and the
    /// queries (Recipes, Detail, IncubatorDetail, State, Machine) read them back after Run has
    /// driven the key presses.
    /// </summary>
    public static class ManufactureUIJob
    {
        /// <summary>
        /// Both stay null until Setup assigns them; Run, Machine and the incubator lines
        /// dereference them directly.
        /// </summary>
        public static KneaderMachine Kneader;
        public static IncubatorMachine Incubator;
        /// <summary>
        /// Kept so Setup can register each one with its machine's crafter and key the unlock table
        /// by their IDs.
        /// </summary>
        public static CraftingRecipe DoughRecipe, BunRecipe, CakeRecipe, HatchRecipe;

        /// <summary>
        /// Wraps ManufactureJob.Recipe and stores the level theme as its int value in Theme, which
        /// ties the recipe to the theme unlock that decides whether it is listed.
        /// </summary>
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
            // A fresh input asset: Playing is the map made current at the end of setup, and
            // UI.Manufacture holds the page's keys (escape cancels, space starts).
            var asset = ScriptableObject.CreateInstance<InputActionAsset>();
            asset.AddActionMap("Playing");
            var map = asset.AddActionMap("UI.Manufacture");
            map.AddAction("@Cancel", InputActionType.Button, "<Keyboard>/escape");
            map.AddAction("Start", InputActionType.Button, "<Keyboard>/space");
            // Adjust is a 2DVector composite with only Left and Right parts, so the left arrow
            // gives (-1, 0) and the right arrow (1, 0); both page builders receive it, but only
            // the workstation detail uses it.
            var adjust = map.AddAction("Adjust", InputActionType.Value);
            adjust.AddCompositeBinding("2DVector").With("Left", "<Keyboard>/leftArrow").With("Right", "<Keyboard>/rightArrow");
            // Each page prefab builds its own menu prefab through BuildController, then both go to
            // ManufactureJob.Setup as UI templates with the ids Kneader and Incubator.
            var page = TalviNex.Player.Setup.Prefab("UI/KneaderUI", go => BuildController<ManufactureUIController, ManufactureUI>(go, "Kneader", adjust));
            var incubatorPage = TalviNex.Player.Setup.Prefab("UI/IncubatorUI", go => BuildController<IncubatorUIController, IncubatorUI>(go, "Incubator", adjust));
            // Template rows are made from the UITemplate type nested in RootUI, with fields given
            // by name.
            var template = Rows.Nested(typeof(RootUI), "UITemplate");
            ManufactureJob.Setup(Rows.Make(template, "Id", "Kneader", "Prefab", page), Rows.Make(template, "Id", "Incubator", "Prefab", incubatorPage));
            // Playing is made current after the asset is installed, so State() can later show the
            // page switching the map to UI.Manufacture.
            GameInputManager.PlayerInput.actions = asset;
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);
            // The themes' unlock variables $0001-$0003 (green forest, rainbow forest, star sea cave): green forest unlocked.
            if (GameplayIngredients.Manager.TryGet(out GlobalVariableHandler old)) Object.DestroyImmediate(old.gameObject);
            // The three Boolean variables take the values true, false, false in that order, which
            // match the unlock settings 1, 2 and 3 that BuildUI gives the recipe menu.
            TalviNex.Player.Setup.Prefab("GlobalVariableManager", go => Rows.Set(go.AddComponent<GlobalVariableHandler>(), "_metadata", Rows.Asset<GlobalVariableMetadataBundle>("GlobalVariables",
                "_bundle", new[] { true, false, false }.Select(on => GlobalVariablesJob.Variable(GlobalVariableData.Type.Boolean, on)).ToArray())));
            GlobalVariable.Reset();
            // An EventSystem is created only if none is current; Recipes() reads its selected
            // object to mark the selected slot.
            if (!EventSystem.current) EventSystem.current = new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("ManufactureInput").AddComponent<ManufactureInputController>();
            // Each item name is stored in the item table under '<definition name>_Name', so the
            // list and the detail have text for these four items.
            foreach (var (d, text) in new[] { (ManufactureJob.Flour, "Flour"), (ManufactureJob.Dough, "Dough"), (ManufactureJob.Egg, "Egg"), (ManufactureJob.Chick, "Chick") })
                LocalizationSettings.StringDatabase.AddEntry(TalviNex.Core.ContentDatabase.Localization.StringTableResources.TABLE_ITEM, d.name + "_Name", text);
            var bag = InventoryUtility.PlayerInventory;
            // 5 flour covers two doughs at 2 each (4 flour) but not three (6), so a quantity of 3
            // is short; 3 eggs cover all three hatching rounds at one egg each.
            bag.AddItem(ManufactureJob.Flour, 5);
            bag.AddItem(ManufactureJob.Egg, 3);

            // A real-time progression module drives the kneader, and the name/value pairs set its
            // auto-properties' backing fields: at most 3 per batch, working speed 2, one step per
            // second, 4 steps in total.
            Kneader = ManufactureJob.Machine<KneaderMachine>("Kneader", new GameObject().AddComponent<RealTimeProgressionModule>(),
                "<MaxCraftingQuantity>k__BackingField", 3, "<WorkingSpeed>k__BackingField", 2f, "<StepPerSecond>k__BackingField", 1f, "<TotalSteps>k__BackingField", 4);
            DoughRecipe = Recipe("Dough", ManufactureJob.Flour, 2, ManufactureJob.Dough, LevelThemeType.GreenForest);
            // The bun shares the dough's green forest theme but is left unlearnt, while the cake's
            // rainbow forest theme is locked by the variables above.
            BunRecipe = Recipe("Bun", ManufactureJob.Egg, 1, ManufactureJob.Dough, LevelThemeType.GreenForest);
            CakeRecipe = Recipe("Cake", ManufactureJob.Egg, 2, ManufactureJob.Chick, LevelThemeType.RainbowForest);
            // All three are added to the crafter; the theme and unlock checks, not this list,
            // decide which of them are shown.
            foreach (var recipe in new[] { DoughRecipe, BunRecipe, CakeRecipe }) Kneader.CrafterModule.Crafter.AddRecipe(recipe);
            // The incubator: 1 h 30 min a round, three rounds, one egg a round.
            Incubator = ManufactureJob.Machine<IncubatorMachine>("Incubator", new GameObject().AddComponent<GameTimeProgressionModule>(),
                "<EstimateTime>k__BackingField", new GameTime(1, 30), "<TotalRepeatCount>k__BackingField", 3, "<RequiredMaterialCount>k__BackingField", 1,
                "<OutputAmount>k__BackingField", 1);
            // Only the incubator's crafter gets the hatching recipe, so it is the only recipe on
            // the incubator page.
            HatchRecipe = Recipe("Hatch", ManufactureJob.Egg, 1, ManufactureJob.Chick, LevelThemeType.GreenForest);
            Incubator.CrafterModule.Crafter.AddRecipe(HatchRecipe);
            // The dough recipe is learnt from its flour, the hatching from its egg; the bun's is not yet.
            RecipeManager.Instance._recipeUnlockState[ManufactureJob.Flour.ID] = new Dictionary<uint, byte> { [DoughRecipe.ID] = 0 };
            // Assigning through the indexer replaces any existing entry for these item IDs. Only
            // flour is registered next, so the egg's recipes keep the bytes stored here: 0 for the
            // bun and 1 for the hatching.
            RecipeManager.Instance._recipeUnlockState[ManufactureJob.Egg.ID] = new Dictionary<uint, byte> { [BunRecipe.ID] = 0, [HatchRecipe.ID] = 1 };
            RecipeManager.Instance.Register(ManufactureJob.Flour);
            // Two frames let the newly added components run their Start before Run interacts with
            // anything.
            PlayerLoopRunner.RunFrames(2);
        }

        /// <summary>
        /// Builds one machine page: its menu prefab, a recipe lock checker and a TController wired
        /// to both. A single main-purpose collection ID serves as both the ingredient and the
        /// output inventory.
        /// </summary>
        static void BuildController<TController, TUI>(GameObject go, string machine, InputAction adjust) where TController : ManufactureUIController where TUI : ManufactureUI
        {
            var ui = TalviNex.Player.Setup.Prefab($"UI/{machine}Menu", u => BuildUI<TUI>(u, adjust));
            var bag = new ItemCollectionID(null, ItemCollectionPurpose.Main);
            // The lock checker is added first so that GetComponent can pass it in as _lockChecker
            // within the same call.
            go.AddComponent<CraftRecipeLockChecker>();
            UIJobs.Add<TController>(go, "_canvas", go.AddComponent<Canvas>(), "_uiPrefabs", new[] { ui }, "_ingredientInventory", bag, "_outputInventory", bag,
                "_uiIdentifierPostfix", machine, "_lockChecker", go.GetComponent<CraftRecipeLockChecker>());
        }

        /// <summary>
        /// Registers the text under the UI table with the key 'Manufacture.&lt;key&gt;' and returns
        /// a reference to that entry; 'Cannot' is passed twice with the same text, for _cantText
        /// and _agreementText.
        /// </summary>
        static LocalizedString Text(string key, string text)
        {
            LocalizationSettings.RegisterString("UI", "Manufacture." + key, text);
            return new LocalizedString("UI", "Manufacture." + key);
        }

        /// <summary>
        /// Builds a recipe select menu and an output detail menu under go, then adds the TUI
        /// component that owns both; the kind of detail depends on whether TUI is IncubatorUI.
        /// </summary>
        static void BuildUI<TUI>(GameObject go, InputAction adjust) where TUI : ManufactureUI
        {
            // The recipe list: one category tab showing every theme, the scrolling list of recipe slots.
            var menu = TalviNex.Player.Setup.Obj("RecipeSelectMenu", go.transform);
            var tabs = TalviNex.Player.Setup.Obj("Categories", menu.transform, typeof(HorizontalLayoutGroup));
            var category = tabs.AddComponent<CategoryUIView>();
            Rows.Set(category, "ActivePopupLabelText", TalviNex.Player.Setup.Add<TextMeshProUGUI>(tabs.transform, "Label"));
            Rows.Set(category, "ActivePopupRectTransform", category.ActivePopupLabelText.rectTransform);
            var tab = TalviNex.Player.Setup.Obj("All", tabs.transform);
            // The single 'All' tab accepts all four level themes, so the theme unlock settings,
            // not the tab, filter the list.
            UIJobs.Add<RecipeCategoryItemUIViewModel>(tab, "<_view>k__BackingField", tab.AddComponent<CategoryItemUIView>(),
                "_visibleLevelThemeTypes", new[] { LevelThemeType.GreenForest, LevelThemeType.RainbowForest, LevelThemeType.StarSeaCave, LevelThemeType.RuinsAndSatellite });
            var list = TalviNex.Player.Setup.Obj("Recipes", menu.transform);
            var scroll = list.AddComponent<ScrollRect>();
            var content = TalviNex.Player.Setup.Obj("Content", list.transform, typeof(ContentSizeFitter), typeof(VerticalLayoutGroup));
            scroll.content = (RectTransform)content.transform;
            // Each slot is a selectable root with a RecipeSlotView child named View; Recipes()
            // depends on this when it compares a view's parent with the selected object.
            var slot = TalviNex.Player.Setup.Prefab("UI/ManufactureRecipeSlot", s =>
            {
                var selectable = s.AddComponent<SelectableUiElement>();
                UIJobs.Add<RecipeSlot>(s, "_view", TalviNex.Player.Setup.Fill(TalviNex.Player.Setup.Obj("View", s.transform).AddComponent<RecipeSlotView>(), 1), "_selectable", selectable);
            });
            // RecipeSlots is internal to the game: added by its type.
            var slots = list.AddComponent(typeof(RecipeSlotView).Assembly.GetType("TalviNex.UI.Manufacture.RecipeSlots"));
            // Names and values alternate in this array: even indices hold field names and the odd
            // index after each holds its value.
            var fields = new object[] { "_slotParentPivot", content.transform, "_trashBin", TalviNex.Player.Setup.Obj("Bin", list.transform).transform, "_scrollRect", scroll,
                "_verticalNavigationAutoConfigure", UIJobs.Add<VerticalNavigationAutoConfigure>(list, "_verticalLayoutGroup", content.GetComponent<VerticalLayoutGroup>()),
                "_scrollBarController", UIJobs.Add<ScrollRectEnsureVisible>(list, "_scrollRect", scroll), "_recipeSlotPrefab", slot.GetComponent<RecipeSlot>(),
                "_contentSizeFitter", content.GetComponent<ContentSizeFitter>(), "OnSpecificSlotSubmit", new UnityEvent<RecipeSlot>(), "OnSpecificSlotSelect", new UnityEvent<RecipeSlot>(),
                "OnSpecificSlotDeSelect", new UnityEvent<RecipeSlot>() };
            // Steps by two so the name at i pairs with the value at i + 1; an odd-length array
            // would read past the end.
            for (int i = 0; i < fields.Length; i += 2) Rows.Set(slots, (string)fields[i], fields[i + 1]);
            // The settings 1, 2 and 3 tie green forest, rainbow forest and star sea cave to the
            // Boolean variables made in Setup, in that order.
            var recipeMenu = UIJobs.Add<RecipeSelectMenu>(menu, "_recipeSlots", slots, "_categoryView", category, "_passiveInputContextUIView", menu.AddComponent<PassiveInputContextUIView>(),
                "_greenForestThemeUnlocked", 1, "_rainbowForestThemeUnlocked", 2, "_starSeaCaveThemeUnlocked", 3);

            // The recipe's detail: output, ingredient slot with held / needed; the workstation's quantity counter (left/right),
            // the incubator's time, amount and repeats (or, while it works, what is left).
            var detail = TalviNex.Player.Setup.Obj("OutputDetail", go.transform);
            // A single ingredient slot view is handed to whichever detail menu is built; Detail()
            // reads its count text and Deficient state.
            var ingredient = TalviNex.Player.Setup.Fill(TalviNex.Player.Setup.Obj("Ingredient", detail.transform).AddComponent<ItemSlotUIView>(), 2);
            OutputDetailedViewMenu detailMenu;
            // The exact type is compared, so only IncubatorUI itself gets the incubator detail;
            // its strings carry named placeholders such as {hour}, {amount} and {remain}/{total},
            // and it has no counter or input processor.
            if (typeof(TUI) == typeof(IncubatorUI))
                detailMenu = UIJobs.Add<IncubatorOutputDetailedViewMenu>(detail, "_itemSlotUIView", ingredient, "_cantText", Text("Cannot", "Not enough to make that many"),
                    "_requireTimeContentLocalizedStringReference", Text("Time", "{hour}h {minute}m"), "_outputAmountContentLocalizedStringReference", Text("Amount", "x{amount}"),
                    "_repeatCountContentLocalizedStringReference", Text("Repeats", "{count} times"), "_currentRepeatCountContentLocalizedStringReference", Text("Left", "{remain}/{total} left"),
                    "_incubateStartLocalizedStringReference", Text("StartKey", "Start"), "_incubateCancelLocalizedStringReference", Text("CancelKey", "Stop"),
                    "_incubateStringReference", Text("Hold", "Incubate"), "_incubateCancelStringReference", Text("HoldCancel", "Stop incubating"));
            else
            {
                // The workstation detail gets a counter view and a view model; the arrow keys
                // reach the counter through a passive input processor.
                var counter = TalviNex.Player.Setup.Obj("Counter", detail.transform);
                TalviNex.Player.Setup.Fill(counter.AddComponent<AdjustCounterUIView>(), 1);
                var workstation = UIJobs.Add<ManufactureOutputDetailedViewMenu>(detail, "_adjustCounterUIViewModel", UIJobs.Add<AdjustCounterUIViewModel>(counter, "_view", counter.GetComponent<AdjustCounterUIView>()),
                    "_cantText", Text("Cannot", "Not enough to make that many"), "_agreementText", Text("Cannot", "Not enough to make that many"), "_itemSlotUIView", ingredient);
                // The processor reads Adjust as a double-axis navigate, and a persistent listener
                // on its _onProcessed event calls SetAdjustCounterAmount, so each left or right
                // press changes the quantity.
                var processor = PassiveInputProcessor.Create(InputActionReference.Create(adjust), PassiveInputType.NavigateDoubleAxis);
                ((UnityEvent<PassiveInputProcessor>)TalviNex.Player.Setup.Get(processor, "_onProcessed")).AddPersistentListener(workstation, nameof(workstation.SetAdjustCounterAmount));
                Rows.Set(workstation, "_passiveInputContextUIView", UIJobs.Add<PassiveInputContextUIView>(detail, "_inputProcessors", new List<PassiveInputProcessor> { processor }));
                detailMenu = workstation;
            }
            TalviNex.Player.Setup.Fill(detailMenu, 2);
            // Added last, once both menus exist, with go's own transform as its pivot.
            UIJobs.Add<TUI>(go, "_pivot", go.transform, "_recipeSelectMenu", recipeMenu, "_outputDetailedViewMenu", detailMenu);
        }

        /// <summary>
        /// Inactive objects are searched too; the exact-type test skips IncubatorUI, which derives
        /// from ManufactureUI, and First throws if no kneader page exists yet.
        /// </summary>
        public static ManufactureUI UI => Object.FindObjectsOfType<ManufactureUI>(true).First(u => u.GetType() == typeof(ManufactureUI));
        /// <summary>
        /// Inactive objects are searched too; returns null if no incubator page has been built.
        /// </summary>
        public static IncubatorUI IncubatorPage => Object.FindObjectOfType<IncubatorUI>(true);

        /// <summary>
        /// Joins the output-name text of every slot view active in the hierarchy, in hierarchy
        /// order, and adds '*' to the slot whose parent (the selectable slot root) is the
        /// EventSystem's selected object.
        /// </summary>
        public static string Recipes(ManufactureUI ui = null) => string.Join(", ", (ui ?? UI).GetComponentsInChildren<RecipeSlotView>(true).Where(v => v.gameObject.activeInHierarchy)
            .Select(v => ((TextMeshProUGUI)TalviNex.Player.Setup.Get(v, "_recipeOutputName")).text +
                (EventSystem.current.currentSelectedGameObject == v.transform.parent.gameObject ? "*" : "")));

        // The incubator's detail: its time, amount and repeat texts.
        public static string IncubatorDetail()
        {
            var detail = IncubatorPage.GetComponentInChildren<IncubatorOutputDetailedViewMenu>(true);
            // Returns 'no detail' while the menu is closed; otherwise each named field holds a
            // component whose GameObject carries the TextMeshPro being read.
            if (!detail.IsOpened) return "no detail";
            string Text(string field) => ((Component)TalviNex.Player.Setup.Get(detail, field)).GetComponent<TextMeshProUGUI>().text;
            return $"detail {((TMP_Text)TalviNex.Player.Setup.Get(detail, "_localizeOutputName")).text}: {Text("_requireTimeContentLocalizeStringEvent")}, " +
                $"{Text("_outputAmountContentLocalizeStringEvent")}, {Text("_repeatCountContentLocalizeStringEvent")}, key '{Text("_keyGuideTextLocalizedStringEvent")}'";
        }

        public static string Detail()
        {
            // Gives the output name, the ingredient name, the slot's count text, ' short' when the
            // slot is Deficient, and the counter's current amount; returns 'no detail' while the
            // menu is closed.
            var detail = UI.GetComponentInChildren<ManufactureOutputDetailedViewMenu>(true);
            if (!detail.IsOpened) return "no detail";
            var slot = detail.GetComponentInChildren<ItemSlotUIView>(true);
            return $"detail {((TMP_Text)TalviNex.Player.Setup.Get(detail, "_localizeOutputName")).text} from {((TMP_Text)TalviNex.Player.Setup.Get(detail, "_localizeIngredientName")).text} " +
                $"{((TextMeshProUGUI)TalviNex.Player.Setup.Get(slot, "_countView")).text}{(slot.State == ItemSlotUIViewState.Deficient ? " short" : "")}, " +
                $"quantity {detail.GetComponentInChildren<AdjustCounterUIViewModel>(true).Amount}";
        }

        /// <summary>
        /// Covers the four things opening the page changes; with no current map, ?. yields null,
        /// which prints as empty.
        /// </summary>
        static string State() => $"page open {UI.IsOpened}, map {GameInputManager.PlayerInput.currentActionMap?.name}, game time paused {PauseController.IsGameTimePaused}, " +
            $"HUD shown {HUDVisibilityController.IsShowed(HUDType.All)}";

        /// <summary>
        /// Flour is the kneader's only ingredient here, so its count shows what a start took.
        /// </summary>
        static string Machine() => $"kneader {Kneader.State}, flour {InventoryUtility.PlayerInventory.GetItemAmount(ManufactureJob.Flour)}";

        /// <summary>
        /// Each step depends on the selection and quantity the earlier presses left, so the key
        /// order cannot change without changing every later line.
        /// </summary>
        public static List<string> Run()
        {
            Setup();
            var lines = new List<string>();
            Kneader.OnInteract();
            PlayerLoopRunner.RunFrames(2);
            lines.Add($"kneader interacted: {State()}; recipes [{Recipes()}]");
            // Down moves to the unlearnt bun slot; the line after enter records whether a detail
            // opened for it.
            RepairJob.Press("downArrow");
            RepairJob.Press("enter");
            lines.Add($"the unlearnt recipe submitted: [{Recipes()}], {Detail()}");
            // Back up to dough, whose submit opens its detail.
            RepairJob.Press("upArrow");
            RepairJob.Press("enter");
            lines.Add($"dough submitted: {Detail()}");
            // Each right press is one Adjust step toward the kneader's maximum of 3.
            RepairJob.Press("rightArrow");
            lines.Add($"right: {Detail()}");
            RepairJob.Press("rightArrow");
            // Space at quantity 3 asks for 6 flour against the 5 held, so the line records the
            // notice, the kneader's state and the flour left.
            RepairJob.Press("space");
            lines.Add($"right, start with 3: {Detail()}; notice '{InventoryPageJob.LastNotice()}'; {Machine()}");
            RepairJob.Press("rightArrow");
            // Escape after another right press steps back from the detail to the list.
            RepairJob.Press("escape");
            lines.Add($"back to the list: {Detail()}, recipes [{Recipes()}]");
            // Reopens dough and starts it after one right press; two doughs take 4 of the 5 flour,
            // leaving 1.
            RepairJob.Press("enter");
            RepairJob.Press("rightArrow");
            RepairJob.Press("space");
            PlayerLoopRunner.RunFrames(2);
            lines.Add($"dough x2 started: {State()}; {Machine()}");

            // The incubator has its own page, so Recipes is given IncubatorPage; UI finds only the
            // kneader's.
            Incubator.OnInteract();
            PlayerLoopRunner.RunFrames(2);
            lines.Add($"incubator interacted: recipes [{Recipes(IncubatorPage)}]");
            RepairJob.Press("enter");
            lines.Add($"hatching submitted: {IncubatorDetail()}");
            // Starts the hatching; the line records the incubator's state, the eggs left and
            // whether the page closed.
            RepairJob.Press("space");
            PlayerLoopRunner.RunFrames(2);
            lines.Add($"started: incubator {Incubator.State}, eggs {InventoryUtility.PlayerInventory.GetItemAmount(ManufactureJob.Egg)}, page open {IncubatorPage.IsOpened}");
            // 40 minutes is less than one 1 h 30 min round, so reopening shows the work still in
            // progress.
            TimeManager.SetCurrentTime(TimeManager.CurrentTime + new GameTime(0, 40));
            PlayerLoopRunner.RunFrames(1);
            Incubator.OnInteract();
            PlayerLoopRunner.RunFrames(2);
            lines.Add($"40 min later, interacted: {IncubatorDetail()}");
            // While the incubator works, the same space key stops it.
            RepairJob.Press("space");
            PlayerLoopRunner.RunFrames(2);
            lines.Add($"stop key: incubator {Incubator.State}, page open {IncubatorPage.IsOpened}, eggs {InventoryUtility.PlayerInventory.GetItemAmount(ManufactureJob.Egg)}");
            return lines;
        }

        /// <summary>
        /// Ignores args and input, writes each line from Run and always returns 0.
        /// </summary>
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
