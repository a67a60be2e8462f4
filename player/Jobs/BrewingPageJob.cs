// The brewing recipe pages: the pot opens the brewing page, whose recipe list shows the categories of the
// unlocked regions and the recipes of the selected one (a recipe not learnt yet as "?"; the Requests tab lists the one-off
// request recipe learnt with 2 uses, of a region still locked, which "All" lists too); submitting a learnt recipe
// opens its information page (ingredients held against those needed for the count, auto brewing from task tier 1),
// the count steps with left/right, and the auto button shows the confirm popup (or the shortage notice), whose Brew
// closes the page and hands the recipe to the pot (IBrewingEvent), which brews it (the brewing job's pot).
// `brewingpage tutorial`: the tutorial's Lua AddImportantRecipe names the glow potion, so the page the pot opens lists
// that recipe alone (RemoveAllImportantRecipes afterwards); then keys, `wait` or `dump` from standard input.
// `brewingpage repair`: the pot worn to 400 of 1000; on the open page the repair key (r) runs the page's OpenManagementUI,
// which opens the default UI's NewDelivery page with the pot's repair data through BrewingPotManagementUISystemBridge
// (whetstones, 30 each); keys from standard input (`hold enter 1.2` submits); closing it reopens the brewing page.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using TalviNex.GridBuildingSystem;
using TalviNex.LevelTheme;
using TalviNex.NewBrewing.PotData;
using TalviNex.UI.Brewing.ViewModels;
using TalviNex.UI.BrewingInformation.Views;
using TalviNex.UI.BrewingPage.ViewModels;
using TalviNex.UI.BrewingRecipeList;
using TalviNex.UI.BrewingRecipeList.ViewModels;
using TalviNex.UI.BrewingRecipeList.Views;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using TalviNex.UI.Manufacture;
using TalviNex.UI.NewDelivery.Shared;
using UnityEngine.AddressableAssets;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

namespace TalviNex.Player
{
    public static class BrewingPageJob
    {
        public static ItemDefinition GlowPotion;
        public static BrewingRecipe GlowRecipe;

        /// <summary>The brewing job's pot, bag and heal potion recipe (learnt, its tasks at tier 1), a glow potion recipe of
        /// the rainbow forest not learnt yet, the regions' unlock variables ($0004-$0006: only the green forest open) and
        /// the brewing page under the default UI.</summary>
        public static void Setup(bool repair = false)
        {
            // The popup setup runs first, so it is in place when BrewingJob.Setup builds on it.
            BrewingStartJob.Popup();
            // Set inside the prefab builder lambda; it stays null unless repair builds the
            // NewDelivery page. The repair branch below adds it to the player's actions.
            InputActionMap repairInput = null;
            var repairPage = repair ? Player.Setup.Prefab("UI/NewDelivery", go => RepairJob.BuildPage(go, repairInput = ScriptableObject.CreateInstance<InputActionAsset>().AddActionMap("UI.NewDelivery"))) : null;
            // RepairData runs before BrewingJob.Setup, so the pot's management data, whetstone and
            // prop are registered before the pot and pages are built.
            if (repair) RepairData();
            // These three strings are the information page's messages: a locked recipe,
            // ingredients that fall short, and a bag with no room.
            LocalizationSettings.RegisterString("UI", "Brewing.Locked", "Learn this recipe first");
            LocalizationSettings.RegisterString("UI", "Brewing.Short", "Not enough ingredients");
            LocalizationSettings.RegisterString("UI", "Brewing.Full", "Not enough room in the bag");
            // Both pages go in as prefabs, built by Page and RepairJob.BuildPage. repairPage is
            // null outside repair.
            BrewingJob.Setup(brewingPage: Player.Setup.Prefab("UI/BrewingPage", Page), repairPage: repairPage);
            // The pot's own item definition, under a Workbench category, so it can carry the
            // PropID attribute the repair branch sets.
            InventorySystemManager.RegisterItemDefinition(ItemDefinition.Create(BrewingJob.PotID, ItemCategory.Create("Workbench")));
            LocalizationSettings.RegisterString("Item", "HealPotion_Name", "Heal Potion");
            LocalizationSettings.RegisterString("Item", "Herb_Name", "Herb");
            LocalizationSettings.RegisterString("Item", "Mushroom_Name", "Mushroom");
            // The glow potion shares the heal potion's category. Its LevelTheme of RainbowForest
            // is what puts it under the Rainbow tab.
            GlowPotion = ItemDefinition.Create("GlowPotion", BrewingJob.HealPotion.Category);
            InventorySystemManager.RegisterItemDefinition(GlowPotion);
            GlowPotion.Attributes.SetAttribute(new Attribute<LevelThemeType>("LevelTheme", LevelThemeType.RainbowForest));
            // The glow recipe reuses the heal recipe's steps through its auto-property backing
            // field, so both need the same ingredients.
            GlowRecipe = Rows.Asset<BrewingRecipe>("GlowPotionRecipe", "OutputItem", GlowPotion, "BrewingSteps", Player.Setup.Get(BrewingJob.Recipe, "<BrewingSteps>k__BackingField"));
            var db = ContentDatabaseAsset.Instance;
            // The recipe table holds both recipes by ID and is appended to the database's tables.
            Rows.Set(db, "Tables", db.Tables.Append(Rows.Asset<BrewingRecipeDataTableAsset>("BrewingRecipeDataTableAsset", "_brewingRecipeRecords",
                new SerializableDictionary<string, BrewingRecipe> { { BrewingJob.Recipe.ID, BrewingJob.Recipe }, { GlowRecipe.ID, GlowRecipe } })).ToArray());
            // Only in repair: a grid building table with one sub-category, GUID pots, matching the
            // SubCategoryGUID of the prop registered in RepairData.
            if (repair) Rows.Set(db, "Tables", db.Tables.Append(Rows.Asset<GridBuildingInfoTableAsset>("GridBuildingInfoTableAsset", "_mainCategoryFields", new object[0],
                "_subCategoryFields", new object[] { Rows.Make<GridBuildingSubCategoryInfo>("GUID", "pots", "MainCategoryGUID", "workbenches", "ThumbnailScale", 0.5f) })).ToArray());

            // The glow recipe's encyclopedia page, and the (empty) consumable recipes category the quest tab lists.
            var content = Encyclopedia.ContentData;
            // Contents[0] is taken as the potion category, and its first page as the heal recipe's
            // page.
            var potions = content.Contents[0];
            var heal = (RecipeInfo)potions.Pages[0];
            // The heal recipe's task container gets four tiers.
            Rows.Set(heal.Container, "_numberOfTiers", 4);
            // The glow page is named by the recipe ID and themed RainbowForest, with an empty task
            // container.
            var glow = Rows.Asset<RecipeInfo>(GlowRecipe.ID, "_levelThemeType", LevelThemeType.RainbowForest, "_taskContainer", new TaskContainer<EncyclopediaTask>());
            Rows.Set(content, "_contents", new[] { Rows.Make<EncyclopediaContentData.Category>("DataType", Encyclopedia.DataType.Potion, "Pages", new Object[] { heal, glow }),
                Rows.Make<EncyclopediaContentData.Category>("DataType", Encyclopedia.DataType.Consumable, "Pages", new Object[0]) });
            // After Reset only the heal recipe is unlocked, so the glow recipe stays unlearnt and
            // is listed as "?".
            Encyclopedia.Reset();
            Encyclopedia.Unlock(BrewingJob.Recipe.ID);

            // The tasks' scores ($0001-$0003) at their first goals, and the regions' unlock flags after them.
            if (GameplayIngredients.Manager.TryGet(out GlobalVariableHandler old)) Object.DestroyImmediate(old.gameObject);
            // Six variables in bundle order: ints 100, 1, 1, then booleans true, false, false. The
            // list model reads regions from variables 4, 5 and 6, so only the green forest starts
            // open, and Run opens the rainbow forest by setting 5.
            Player.Setup.Prefab("GlobalVariableManager", go => Rows.Set(go.AddComponent<GlobalVariableHandler>(), "_metadata", Rows.Asset<GlobalVariableMetadataBundle>("GlobalVariables",
                "_bundle", new[] { 100, 1, 1 }.Select(v => GlobalVariablesJob.Variable(GlobalVariableData.Type.Int, v))
                    .Concat(new[] { true, false, false }.Select(v => GlobalVariablesJob.Variable(GlobalVariableData.Type.Boolean, v))).ToArray())));
            GlobalVariable.Reset();

            // The pages' shared map: q/e steps the category, the arrows change the count, and r
            // opens repair. Input wires each action to a page.
            var manufacture = GameInputManager.PlayerInput.actions.AddActionMap("UI.Manufacture");
            manufacture.AddAction("Category", InputActionType.Value).AddCompositeBinding("2DVector").With("Left", "<Keyboard>/q").With("Right", "<Keyboard>/e");
            manufacture.AddAction("Count", InputActionType.Value).AddCompositeBinding("2DVector").With("Left", "<Keyboard>/leftArrow").With("Right", "<Keyboard>/rightArrow");
            manufacture.AddAction("Repair", InputActionType.Button, "<Keyboard>/r");
            if (repair)
            {
                // The repair page's map joins the player's actions; the pot's item (its prop), the whetstones in the bag.
                var actions = GameInputManager.PlayerInput.actions;
                ((List<InputActionMap>)Player.Setup.Get(actions, "m_ActionMaps")).Add(repairInput);
                // The repair map's asset pointer is set to the player's asset so it belongs to the
                // same action set it was just added to.
                Rows.Set(repairInput, "m_Asset", actions);
                // PropID ties the pot item to the prop data registered under the same ID.
                InventorySystemManager.GetItemDefinition(BrewingJob.PotID).SetAttribute(new Attribute<string>("PropID", BrewingJob.PotID));
                InventorySystemManager.RegisterItemDefinition(Whetstone);
                // Three whetstones, worth 30 each in the repair offering.
                InventoryUtility.AddItem(InventoryUtility.PlayerInventory, new ItemInfo(InventorySystemManager.CreateItem(Whetstone), 3));
                // Durability starts at 20; Repair raises it to 400 right after Setup returns.
                BrewingPotDataHandler.SetCurrentDurability(BrewingJob.PotID, 20);
            }
            // Two frames let the new prefabs and handlers start.
            PlayerLoopRunner.RunFrames(2);
        }

        public static ItemDefinition Whetstone;

        /// <summary>The pot's repair data (whetstones, worth 30 each) and its prop (thumbnail, the pots' sub-category), loaded at boot.</summary>
        static void RepairData()
        {
            Whetstone = ItemDefinition.Create("Whetstone", ItemCategory.Create("Materials"));
            LocalizationSettings.RegisterString("Item", "Whetstone_Name", "Whetstone");
            LocalizationSettings.RegisterString("Item", BrewingJob.PotID + "_Name", "Basement pot");
            LocalizationSettings.RegisterString("UI", "PotRepair.Title", "Pot repair");
            // Private auto-property backing fields are set by name. The offering list has one
            // slot, a whetstone with weight 30.
            var data = Rows.Asset<ManagementData>(BrewingJob.PotID, "<Key>k__BackingField", BrewingJob.PotID, "<ManagementTitle>k__BackingField", new LocalizedString("UI", "PotRepair.Title"),
                "<OfferingList>k__BackingField", new ISlotItem[] { new SlotItemWeight { ItemDefinition = Whetstone, Weight = 30 } });
            // Unregistered before registering, so repeating the setup replaces the entry instead
            // of adding a second one.
            Resources.Unregister("ManagementData/" + BrewingJob.PotID);
            Resources.Register("ManagementData/" + BrewingJob.PotID, data);
            // Addressables are cleared first; everything registered before this point is dropped.
            Addressables.Clear();
            // A 64×64 texture with a 32×32 sprite rect at its corner; the prop's PixelUV uses the
            // same rect.
            Addressables.Register("Pot_Thumb", Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 32, 32), Vector2.zero));
            // Registered under PropDatabase's prop label. The pots sub-category matches the table
            // Setup adds in repair.
            Addressables.Register(BrewingJob.PotID, Rows.Asset<PropData>(BrewingJob.PotID, "ID", BrewingJob.PotID, "SubCategoryGUID", "pots", "ThemeGuid", "basement", "Tiles", new object[0],
                "ThumbnailData", Rows.Make(typeof(ThumbnailData), "AtlasSpriteAddress", "Pot_Thumb", "PixelUV", new Rect(0, 0, 32, 32))), PropDatabase.PROP_ADDRESSABLE_LABEL_NAME);
        }

        /// <summary>A one-off recipe (a consumable encyclopedia page) of the star sea cave, a region still locked, learnt
        /// with <paramref name="uses"/> uses; its potion is brewed from the heal potion's ingredients.</summary>
        public static BrewingRecipe AddOneOffRecipe(int uses)
        {
            var candy = ItemDefinition.Create("CandyPotion", BrewingJob.HealPotion.Category);
            InventorySystemManager.RegisterItemDefinition(candy);
            // StarSeaCave is a region whose variable, 6, is false. As a one-off request the recipe
            // is still listed under Requests and All.
            candy.Attributes.SetAttribute(new Attribute<LevelThemeType>("LevelTheme", LevelThemeType.StarSeaCave));
            LocalizationSettings.RegisterString("Item", "CandyPotion_Name", "Candy Potion");
            var recipe = Rows.Asset<BrewingRecipe>("CandyPotionRecipe", "OutputItem", candy, "BrewingSteps", Player.Setup.Get(BrewingJob.Recipe, "<BrewingSteps>k__BackingField"));
            // Added to the existing recipe table rather than a new one, next to the heal and glow
            // recipes.
            ContentDatabaseHandler.GetTable<BrewingRecipeDataTableAsset>().TryAddBrewingRecipe(recipe.ID, recipe);
            var content = Encyclopedia.ContentData;
            var page = Rows.Asset<ConsumableRecipeInfo>(recipe.ID, "_levelThemeType", LevelThemeType.StarSeaCave, "_taskContainer", new TaskContainer<EncyclopediaTask>());
            // The consumable category is replaced by one holding this page. The potion category at
            // Contents[0] is kept.
            Rows.Set(content, "_contents", new[] { content.Contents[0], Rows.Make<EncyclopediaContentData.Category>("DataType", Encyclopedia.DataType.Consumable, "Pages", new Object[] { page }) });
            // Reset comes before the unlocks, so the heal recipe is unlocked again and the one-off
            // gets its use count afterwards.
            Encyclopedia.Reset();
            Encyclopedia.Unlock(BrewingJob.Recipe.ID);
            Encyclopedia.UnlockRecipeWithUseCount(recipe.ID, uses);
            return recipe;
        }

        /// <summary>The recipe list's tab <paramref name="steps"/> to the right of the first (the category key, pressed).</summary>
        public static string Tab(int steps)
        {
            // Each e press moves one tab to the right.
            for (int i = 0; i < steps; i++) Press("e");
            return ListShown();
        }

        /// <summary>Submits the recipe slot at <paramref name="index"/> and presses right <paramref name="presses"/> times on its information page.</summary>
        public static string Choose(int index, int presses)
        {
            // index counts every SelectableUiElement under the list in hierarchy order. Ten frames
            // let the information page open before the presses.
            Submit(List.GetComponentsInChildren<SelectableUiElement>()[index].gameObject);
            PlayerLoopRunner.RunFrames(10);
            for (int i = 0; i < presses; i++) Press("rightArrow");
            return InfoShown();
        }

        static void Page(GameObject go)
        {
            var page = go.AddComponent<BrewingPageUIView>();
            var model = go.AddComponent<BrewingPageUIViewModel>();
            var pot = Player.Setup.Obj("PotInformation", go.transform, typeof(CanvasGroup));
            // The pot information model is filled to depth 2 and shared by the list and
            // information models set below.
            var potModel = (BrewingPotInformationUIViewModel)Player.Setup.Fill(pot.AddComponent<BrewingPotInformationUIViewModel>(), 2);
            // A failure probability of up to 30 shows green and up to 100 red. OnBeforeSerialize
            // is called by hand before the table is stored.
            var colors = new SerializableDictionary<int, Color> { { 30, Color.green }, { 100, Color.red } };
            colors.OnBeforeSerialize();
            Rows.Set(potModel, "_failureProbabilityColorTable", colors);

            // The recipe list: the category tabs, the empty-list message and the scrolling list of recipe slots.
            var list = Player.Setup.Obj("RecipeList", go.transform);
            // The list is kept inactive while its components are wired; the information page below
            // does the same.
            list.SetActive(false);
            var listView = list.AddComponent<BrewingRecipeListPageUIView>();
            var listModel = list.AddComponent<BrewingRecipeListPageUIViewModel>();
            var tabs = Player.Setup.Obj("Categories", list.transform, typeof(HorizontalLayoutGroup));
            var category = tabs.AddComponent<CategoryUIView>();
            Rows.Set(category, "ActivePopupLabelText", Player.Setup.Add<TextMeshProUGUI>(tabs.transform, "Label"));
            Rows.Set(category, "ActivePopupRectTransform", category.ActivePopupLabelText.rectTransform);
            // Four tabs. All shows every recipe, Quest the request recipes, Forest and Rainbow one
            // theme each; each tab's localized label is registered alongside.
            foreach (var (name, themes, quest, all) in new[] { ("All", new LevelThemeType[0], false, true), ("Quest", new LevelThemeType[0], true, false),
                ("Forest", new[] { LevelThemeType.GreenForest }, false, false), ("Rainbow", new[] { LevelThemeType.RainbowForest }, false, false) })
            {
                var tab = Player.Setup.Obj(name, tabs.transform);
                tab.AddComponent<CategoryItemUIView>().LocalizedString = new LocalizedString("UI", "Brewing.Tab." + name);
                LocalizationSettings.RegisterString("UI", "Brewing.Tab." + name, name == "All" ? "All recipes" : name == "Quest" ? "Requests" : name == "Forest" ? "Green forest" : "Rainbow forest");
                UIJobs.Add<BrewingCategoryData>(tab, "_visibleLevelThemeTypes", themes, "IsQuestRecipeCategory", quest, "ShowAllRecipe", all);
            }
            var scroll = Player.Setup.Obj("Scroll", list.transform, typeof(ScrollRect));
            var content = Player.Setup.Obj("Content", scroll.transform, typeof(ContentSizeFitter), typeof(VerticalLayoutGroup));
            // The slot prefab's submit is a persistent listener to its view model's Submit, so
            // every instantiated slot keeps the wiring.
            var slot = Player.Setup.Prefab("UI/BrewingRecipeSlot", s =>
            {
                var selectable = s.AddComponent<SelectableUiElement>();
                s.AddComponent<ContextableUIView>();
                var item = UIJobs.Add<BrewingRecipeListContainerItemUIViewModel>(s, "_unlockRecipeMessage", new LocalizedString("UI", "Brewing.Locked"), "_selectableUiElementView", selectable,
                    "_recipeView", Player.Setup.Fill(Player.Setup.Obj("Recipe", s.transform).AddComponent<RecipeSlotView>(), 1), "_recipeRankImageView", Player.Setup.Add<Image>(s.transform, "Rank"));
                selectable.SubmitEvent.AddPersistentListener(item, nameof(item.Submit));
            });
            // The container instantiates the slot prefab once per recipe in the selected category.
            var container = UIJobs.Add<ListContainerUIView>(content, "_listContainerItemTemplate", slot);
            var containerModel = content.AddComponent<BrewingRecipeListContainerUIViewModel>();
            // The container model's OnItemSelected gets a new, empty UnityEvent.
            Rows.Set(containerModel, "OnItemSelected", new UnityEngine.Events.UnityEvent());
            // The category action's left/right goes to CategoryChangeInputPerformed.
            Input(list, "Category", listModel, nameof(listModel.CategoryChangeInputPerformed));
            // r on the list runs the page model's OpenManagementUI; the information page repeats
            // this below.
            Input(list, "Repair", model, nameof(model.OpenManagementUI), PassiveInputType.PressButton);
            // The empty-list text that ListShown checks is active.
            UIJobs.Add<TextMeshProUGUI>(Player.Setup.Obj("Empty", list.transform), "m_text", "No recipes here");

            // The information page: the output, the ingredient slots, the counter and the two brewing buttons.
            var info = Player.Setup.Obj("Information", go.transform);
            info.SetActive(false);
            var infoView = info.AddComponent<BrewingInformationPageUIView>();
            var infoModel = info.AddComponent<BrewingInformationPageUIViewModel>();
            var ingredients = Player.Setup.Obj("Ingredients", info.transform, typeof(VerticalLayoutGroup));
            var ingredientSlot = Player.Setup.Prefab("UI/IngredientSlot", s => { s.AddComponent<Image>(); Player.Setup.Fill(s.AddComponent<ItemSlotUIView>(), 1); });
            // The ingredient list calls SetItemInfoOnAdded with each slot it instantiates and that
            // slot's index.
            var ingredientList = UIJobs.Add<ListContainerUIView>(ingredients, "_listContainerItemTemplate", ingredientSlot, "_onItemAdded", new UnityEngine.Events.UnityEvent<GameObject, int>());
            ((UnityEngine.Events.UnityEvent<GameObject, int>)Player.Setup.Get(ingredientList, "_onItemAdded")).AddPersistentListener(infoModel, nameof(infoModel.SetItemInfoOnAdded));
            var counter = Player.Setup.Obj("Counter", info.transform);
            Player.Setup.Fill(counter.AddComponent<AdjustCounterUIView>(), 1);
            var counterModel = counter.AddComponent<AdjustCounterUIViewModel>();
            // The counter starts at 1.
            Rows.Set(counterModel, "_amount", 1);
            Rows.Set(counterModel, "_view", counter.GetComponent<AdjustCounterUIView>());
            Rows.Set(infoModel, "_view", infoView);
            Rows.Set(infoModel, "_deficientIngredientMessage", new LocalizedString("UI", "Brewing.Short"));
            Rows.Set(infoModel, "_deficientInventoryMessage", new LocalizedString("UI", "Brewing.Full"));
            Rows.Set(infoModel, "_itemListContainerUIView", ingredientList);
            Rows.Set(infoModel, "_adjustCounterUIViewModel", counterModel);
            Rows.Set(infoModel, "_brewingRecipeListUIViewModel", listModel);
            Rows.Set(infoModel, "_brewingPotInformationUIViewModel", potModel);
            Rows.Set(infoModel, "_disableCoverBackgrounds", new Image[0]);
            // Fill runs after the explicit sets and fills the remaining fields at depth 1. The
            // button fields read next are among those it fills.
            Player.Setup.Fill(infoModel, 1);
            var auto = (Button)Player.Setup.Get(infoModel, "_autoCraftButtonView");
            // The auto button passes true and the manual one false to TryShowBrewingPopup.
            auto.onClick.AddPersistentListener(infoModel, nameof(infoModel.TryShowBrewingPopup), true);
            ((Button)Player.Setup.Get(infoModel, "_manualCraftButtonView")).onClick.AddPersistentListener(infoModel, nameof(infoModel.TryShowBrewingPopup), false);
            // The focus on either button (or on a recipe slot) activates its page's input context.
            foreach (var button in new[] { "_autoCraftButtonView", "_manualCraftButtonView" }) ((Button)Player.Setup.Get(infoModel, button)).gameObject.AddComponent<ContextableUIView>();
            Input(info, "Count", infoModel, nameof(infoModel.ChangeCraftCount));
            Input(info, "Repair", model, nameof(model.OpenManagementUI), PassiveInputType.PressButton);

            // These are the bundle positions of the regions' unlock booleans: 4 green forest, 5
            // rainbow forest, 6 star sea cave.
            Rows.Set(listModel, "_greenForestThemeUnlocked", 4);
            Rows.Set(listModel, "_rainbowForestThemeUnlocked", 5);
            Rows.Set(listModel, "_starSeaCaveThemeUnlocked", 6);
            Rows.Set(listModel, "_brewingRecipeListContainerUIViewModel", containerModel);
            Rows.Set(listModel, "_categoryView", category);
            Rows.Set(listModel, "_emptyRecipeTextView", list.transform.Find("Empty").GetComponent<TextMeshProUGUI>());
            Rows.Set(listModel, "_brewingPotInformationUIViewModel", potModel);
            // The container model needs both page views to switch from the list to a recipe's
            // information page on submit.
            Rows.Set(containerModel, "_brewingRecipeListPageUIView", listView);
            Rows.Set(containerModel, "_brewingInformationPageUIView", infoView);
            Rows.Set(model, "_brewingRecipeListPageUIView", listView);
            Rows.Set(model, "_brewingInformationPageUIView", infoView);
            Rows.Set(model, "_brewingPotInformationUIViewModel", potModel);
        }

        /// <summary>The page's input context: the action's left/right (or press) goes to the view model's handler (as the prefab wires it).</summary>
        static void Input(GameObject page, string action, Component target, string method, PassiveInputType type = PassiveInputType.NavigateDoubleAxis)
        {
            // NavigateDoubleAxis by default; the repair action passes PressButton.
            var processor = PassiveInputProcessor.Create(InputActionReference.Create(new InputAction(action)), type);
            ((UnityEngine.Events.UnityEvent<PassiveInputProcessor>)Player.Setup.Get(processor, "_onProcessed")).AddPersistentListener(target, method);
            // One context per page. A second Input call on the same page appends its processor to
            // the existing list instead of adding a second component.
            if (page.TryGetComponent(out PassiveInputContextUIView context)) ((List<PassiveInputProcessor>)Player.Setup.Get(context, "_inputProcessors")).Add(processor);
            else UIJobs.Add<PassiveInputContextUIView>(page, "_inputProcessors", new List<PassiveInputProcessor> { processor });
        }

        static GameObject Selected => EventSystem.current.currentSelectedGameObject;

        static void Submit(GameObject target)
        {
            // Submit goes straight to the target through ExecuteEvents without moving the
            // selection, then ten frames let the page react.
            ExecuteEvents.Execute(target, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
            PlayerLoopRunner.RunFrames(10);
        }

        /// <summary>
        /// Press and release each get two frames, so the actions see both edges of the key.
        /// </summary>
        static void Press(string key)
        {
            InputSystem.PressKey(key);
            PlayerLoopRunner.RunFrames(2);
            InputSystem.ReleaseKey(key);
            PlayerLoopRunner.RunFrames(2);
        }

        static RootUI Root => UIManager.GetRootUI("DefaultUI");
        static BrewingRecipeListPageUIView List => Root.GetComponentInChildren<BrewingRecipeListPageUIView>(true);
        static BrewingInformationPageUIView Info => Root.GetComponentInChildren<BrewingInformationPageUIView>(true);

        /// <summary>What the recipe list shows: the category tabs on offer, the selected one's label and its recipe slots.</summary>
        public static string ListShown()
        {
            var list = List;
            // Only tabs whose GameObjects are active count as on offer; the list hides the tabs of
            // locked regions.
            var tabs = list.GetComponentsInChildren<CategoryItemUIView>(true).Where(t => t.gameObject.activeSelf).Select(t => t.name);
            // Recipe names as the output label shows them, so an unlearnt recipe reads "?".
            var slots = list.GetComponentsInChildren<RecipeSlotView>().Select(r => ((TextMeshProUGUI)Player.Setup.Get(r, "_recipeOutputName")).text);
            // The empty message is added only while its object is active.
            var empty = list.transform.Find("Empty").gameObject.activeSelf ? ", empty message" : "";
            return $"tabs [{string.Join(", ", tabs)}] on '{list.GetComponentInChildren<CategoryUIView>().ActivePopupLabelText.text}': [{string.Join(", ", slots)}]{empty}";
        }

        /// <summary>What the information page shows: the output, each ingredient slot (held/needed, short) and the counter.</summary>
        public static string InfoShown()
        {
            var info = Info;
            // Each slot's count text as held/needed, with "short" added when its state is
            // Deficient.
            var slots = info.GetComponentsInChildren<ItemSlotUIView>().Select(s => ((TextMeshProUGUI)Player.Setup.Get(s, "_countView")).text + (s.State == ItemSlotUIViewState.Deficient ? " short" : ""));
            var model = info.GetComponent<BrewingInformationPageUIViewModel>();
            // Shows the output name, the counter amount, and whether the auto button is
            // interactable.
            return $"'{((TextMeshProUGUI)Player.Setup.Get(model, "_itemNameView")).text}' x{info.GetComponentInChildren<AdjustCounterUIViewModel>().Amount}, ingredients [{string.Join(", ", slots)}], " +
                $"auto {(((Button)Player.Setup.Get(model, "_autoCraftButtonView")).interactable ? "allowed" : "not allowed")}";
        }

        static string Held() => $"herbs {InventoryUtility.GetItemCount(InventoryUtility.PlayerInventory, BrewingJob.Herb)}, mushrooms {InventoryUtility.GetItemCount(InventoryUtility.PlayerInventory, BrewingJob.Mushroom)}, " +
            $"heal potions {InventoryUtility.GetItemCount(InventoryUtility.PlayerInventory, BrewingJob.HealPotion)}";

        /// <summary>Opens the pot's recipe page and submits the heal potion's slot (its information page opens).</summary>
        public static BrewingInformationPageUIViewModel OpenHealPotion()
        {
            BrewingJob.Pot.OpenBrewingRecipeSelectUI();
            PlayerLoopRunner.RunFrames(10);
            // The first selectable is taken as the heal potion's slot.
            Submit(List.GetComponentsInChildren<SelectableUiElement>().First().gameObject);
            PlayerLoopRunner.RunFrames(10);
            return Info.GetComponent<BrewingInformationPageUIViewModel>();
        }

        /// <summary>Presses the information page's auto (or manual) button; the confirm popup's failure warning, null when no popup shows.</summary>
        public static bool? Confirm(BrewingInformationPageUIViewModel page, bool auto)
        {
            Submit(((Button)Player.Setup.Get(page, auto ? "_autoCraftButtonView" : "_manualCraftButtonView")).gameObject);
            // One and a half seconds for a popup to appear.
            PlayerLoopRunner.RunSeconds(1.5f);
            var popup = Object.FindObjectOfType<BrewingStartPopup>();
            // Null when no popup shows; otherwise whether its Warning child is active.
            return popup ? popup.transform.Find("Warning").gameObject.activeSelf : null;
        }

        /// <summary>The pot worn to 400 of 1000; its recipe page opens, then keys from standard input (`hold KEY SECONDS` holds one);
        /// at the end the page is closed.</summary>
        static int Repair(TextReader input, TextWriter output)
        {
            Setup(repair: true);
            // 400 replaces the 20 Setup left.
            BrewingPotDataHandler.SetCurrentDurability(BrewingJob.PotID, 400);
            BrewingJob.Pot.OpenBrewingRecipeSelectUI();
            PlayerLoopRunner.RunFrames(10);
            output.WriteLine($"pot durability {BrewingPotDataHandler.GetCurrentDurability(BrewingJob.PotID)}, opened: {ListShown()}");
            // Each input line goes to this handler first. Returning false hands the line back to
            // Program.Play's own key handling.
            Program.Play(input, output, line =>
            {
                var handled = true;
                Jobs.Lines(new StringReader(line), output, null, _ =>
                {
                    // `hold KEY SECONDS` needs three words, because the key and the float are read
                    // by index.
                    var words = line.Split(' ');
                    if (words[0] == "hold") RepairJob.Press(words[1], float.Parse(words[2]));
                    else if (words[0] == "r" && !RepairJob.Page.IsOpened)
                    {
                        // r is handled here only while the repair page is closed. Once it is open,
                        // r and every other line fall through to the unhandled branch.
                        RepairJob.Press("r");
                        RepairJob.Focus();
                        output.WriteLine($"r: repair page open {RepairJob.Page.IsOpened}, brewing page open {Root.GetComponentInChildren<BrewingPageUIView>(true).IsOpened}, input paused {PauseController.IsInputPaused}");
                    }
                    else { handled = false; return; }
                    // Both handled cases print the repair page's offer rows and its preview.
                    output.WriteLine($"{line}: rows {RepairJob.Offers()}; preview {RepairJob.Preview()}");
                });
                return handled;
            });
            // Durability and whetstone count after the keys show what the repair spent.
            output.WriteLine($"pot durability {BrewingPotDataHandler.GetCurrentDurability(BrewingJob.PotID)}, whetstones {InventoryUtility.GetItemCount(InventoryUtility.PlayerInventory, Whetstone)}, " +
                $"brewing page open {Root.GetComponentInChildren<BrewingPageUIView>(true).IsOpened}, repair page open {RepairJob.Page.IsOpened}");
            // The root UI is closed at the end, and the pause state afterwards shows whether input
            // was released.
            Root.Close();
            PlayerLoopRunner.RunFrames(10);
            output.WriteLine($"page closed: input paused {PauseController.IsInputPaused}");
            return 0;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            if (args.Length > 0 && args[0] == "repair") return Repair(input, output);
            Setup();
            if (args.Length > 0 && args[0] == "tutorial")
            {
                // Variable 5 becomes true, so the glow recipe's rainbow forest is open.
                GlobalVariable.Set(5, true);
                // AddImportantRecipe is provided by CustomDialogueLuaFunctions, so this object
                // must exist before Lua.Run calls it.
                new GameObject("Dialogue Manager").AddComponent<CustomDialogueLuaFunctions>();
                PixelCrushers.DialogueSystem.Lua.Run($"AddImportantRecipe(\"{GlowRecipe.ID}\")");
                BrewingJob.Pot.OpenBrewingRecipeSelectUI();
                PlayerLoopRunner.RunFrames(10);
                output.WriteLine($"Lua AddImportantRecipe({GlowRecipe.ID}), opened: " + ListShown());
                Program.Play(input, output);
                // Cleared after the keys so the important recipe does not carry into whatever runs
                // next.
                PixelCrushers.DialogueSystem.Lua.Run("RemoveAllImportantRecipes()");
                return 0;
            }
            // The one-off candy recipe with two uses.
            AddOneOffRecipe(uses: 2);
            BrewingJob.Pot.OpenBrewingRecipeSelectUI();
            PlayerLoopRunner.RunFrames(10);
            output.WriteLine("opened (green forest open, a request learnt): " + ListShown());
            // Closed and reopened so the list is rebuilt after variable 5 changes.
            Root.Close();
            PlayerLoopRunner.RunFrames(10);
            GlobalVariable.Set(5, true);
            BrewingJob.Pot.OpenBrewingRecipeSelectUI();
            PlayerLoopRunner.RunFrames(10);
            output.WriteLine("reopened (rainbow forest open too): " + ListShown());
            // One step right from the first tab.
            Press("e");
            output.WriteLine("e: " + ListShown());
            // q steps back to the first tab before the slots are taken.
            Press("q");
            var slots = List.GetComponentsInChildren<SelectableUiElement>();
            // slots[1] is taken as the glow potion, which is not learnt yet, so the list is
            // expected to stay open and the information page closed.
            Submit(slots[1].gameObject);
            output.WriteLine($"submit '?': list open {List.IsOpened}, information open {Info.IsOpened}");
            Submit(slots.First().gameObject);
            PlayerLoopRunner.RunFrames(10);
            output.WriteLine($"submit the heal potion: list open {List.IsOpened}, information: {InfoShown()}");
            // Five presses right from 1, asking for a batch larger than the held ingredients may
            // cover.
            for (int i = 0; i < 5; i++) Press("rightArrow");
            output.WriteLine("right x5: " + InfoShown());
            var auto = (Button)Player.Setup.Get(Info.GetComponent<BrewingInformationPageUIViewModel>(), "_autoCraftButtonView");
            // Auto at this count; the output shows whether a popup appeared.
            Submit(auto.gameObject);
            output.WriteLine($"auto brew x5: popup {Object.FindObjectOfType<BrewingStartPopup>() != null}");
            // Three presses left lower the count again before the second auto press.
            for (int i = 0; i < 3; i++) Press("leftArrow");
            output.WriteLine("left x3: " + InfoShown());
            Submit(auto.gameObject);
            PlayerLoopRunner.RunSeconds(1.5f);
            var popup = Object.FindObjectOfType<BrewingStartPopup>();
            output.WriteLine($"auto brew x2: popup '{popup.transform.Find("Kind").GetComponent<TextMeshProUGUI>().text}', '{popup.transform.Find("Quantity").GetComponent<TextMeshProUGUI>().text}'");
            // Brew closes the page and hands the recipe to the pot. Eight seconds cover the
            // brewing.
            Submit(popup.transform.Find("Brew").gameObject);
            PlayerLoopRunner.RunSeconds(8);
            // The success popup is dismissed through whatever is selected, or through the popup
            // itself when nothing is.
            Submit(Selected ?? Object.FindObjectOfType<TalviNex.UI.BrewingFlowUI.Views.BrewingSuccessPopup>().gameObject);
            PlayerLoopRunner.RunSeconds(2);
            // The bag counts after brewing show what was spent and how many heal potions came out.
            output.WriteLine($"brewed: page open {Root.GetComponentInChildren<BrewingPageUIView>(true).IsOpened}; {Held()}");
            return 0;
        }
    }
}
