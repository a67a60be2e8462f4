// Brew a potion at the pot. BrewingFlowHandler.StartBrewing runs the flow: the camera and the
// brewing page, then by hand the phases (the ingredient picker, where a wrong pick costs score; fire control, holding the
// fire key so the cursor sits in the goal's section until the progress fills while the score falls off it) or the
// auto-brew roll on the pot's durability; Brewer turns the ingredients into the potion (a failure destroys some of
// them), the bonus roll, the brewing history and the encyclopedia tasks, the result popup, the log and the pot's wear.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cinemachine;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using TalviNex.Core.ContentDatabase.Brewing.Data.BrewingPhase;
using TalviNex.Core.ContentDatabase.Brewing.Data.GoalData;
using TalviNex.Core.ContentDatabase.Workbench;
using TalviNex.LevelTheme;
using TalviNex.NewBrewing;
using TalviNex.NewBrewing.PotData;
using TalviNex.UI.BrewingFlowUI.ViewModels;
using TalviNex.UI.BrewingFlowUI.Views;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex.Player
{
    public static class BrewingJob
    {
        public const string PotID = "Basement_Pot";
        public static ItemDefinition Herb, Mushroom, Slime, HealPotion;
        public static BrewingRecipe Recipe;
        public static BrewingFlowHandler Pot;
        public static BrewingIngredientFX FX;
        public static BrewingFlowPageUIViewModel PageViewModel => UIManager.GetRootUI("DefaultUI").GetUIController<BrewingFlowPageUIView>().GetComponent<BrewingFlowPageUIViewModel>();
        public static EncyclopediaTask ScoreTask, PerfectTask;
        public static readonly List<string> Logs = new List<string>();
        public static readonly List<string> Events = new List<string>();

        static ItemDefinition Define(string name, ItemCategory category)
        {
            var definition = ItemDefinition.Create(name, category);
            InventorySystemManager.RegisterItemDefinition(definition);
            return definition;
        }

        static AnimationClip Clip(string name, float length, params (float time, string message)[] events)
        {
            var clip = new AnimationClip { name = name, length = length };
            foreach (var (time, message) in events) clip.AddEvent(new AnimationEvent { time = time, functionName = "Notify", stringParameter = message });
            return clip;
        }

        /// <summary>The heal potion's recipe (herb and mushroom, then fire level 2 held for a second), the player with a bag of
        /// ingredients, the recipe's encyclopedia page with its three brewing tasks, the pot's stats, the pot itself and the
        /// brewing flow page (and the recipe page <paramref name="brewingPage"/> and repair page <paramref name="repairPage"/>, when given) under the default UI.</summary>
        public static void Setup(int herbs = 4, int mushrooms = 4, bool learnt = true, GameObject brewingPage = null, GameObject repairPage = null)
        {
            Random.InitState(3);
            InventorySystemManager.Clear();
            _ = InventorySystemManager.Instance;
            var ingredients = ItemCategory.Create("Ingredient");
            var potions = ItemCategory.Create("DrinkPotion");
            InventorySystemManager.RegisterItemCategory(potions);
            InventorySystemManager.RegisterItemCategory(ItemCategory.Create("ThrowPotion"));
            InventorySystemManager.RegisterItemCategory(ItemCategory.Create("Candy"));
            Herb = Define("Herb", ingredients);
            Mushroom = Define("Mushroom", ingredients);
            Slime = Define("Slime", ingredients);
            HealPotion = Define("HealPotion", potions);
            HealPotion.Attributes.SetAttribute(new Attribute<Color>("Color", Color.red));
            HealPotion.Attributes.SetAttribute(new Attribute<LevelThemeType>("LevelTheme", LevelThemeType.GreenForest));

            // No interrupters (none has a weight or a chance at this difficulty).
            var select = Rows.Asset<IngredientSelectPhaseData>("SelectIngredients", "_interrupterOccurProbability", new SerializableDictionary<BrewingDifficulty, float>());
            var fire = Rows.Asset<FireControlPhaseData>("FireControl", "InitialCursorSpeed", 2f, "CursorSpeed", 0.1f, "CursorAccelerationAmount", 0.1f,
                "TimeToSuccess", 1f, "ScoreDecreaseAmountPerSecond", 20f,
                "_interrupterOccurProbability", new SerializableDictionary<BrewingDifficulty, float>(),
                "_difficultyDependentData", new SerializableDictionary<BrewingDifficulty, FireControlPhaseData.DifficultyDependentData>());
            Recipe = Rows.Asset<BrewingRecipe>("HealPotionRecipe", "OutputItem", HealPotion, "BrewingSteps", new object[] {
                Rows.Make<BrewingRecipe.BrewingStep>("BrewingPhase", select, "GoalData", Rows.Make<IngredientSelectPhaseGoalData>("Ingredients", new[] { Herb, Mushroom })),
                Rows.Make<BrewingRecipe.BrewingStep>("BrewingPhase", fire, "GoalData", Rows.Make<FireControlPhaseGoalData>("FireLevel", 2)) });

            // The recipe's encyclopedia page: accumulated score, (a second task), perfect brews.
            var page = Rows.Asset<RecipeInfo>(Recipe.ID);
            Rows.Set(page, "_levelThemeType", LevelThemeType.GreenForest);
            Rows.Set(page, "_taskContainer", new TaskContainer<EncyclopediaTask>());
            ScoreTask = Rows.Asset<EncyclopediaTask>("AccumulatedScore", "_parent", page, "_variableID", 1, "_goalScoresForEachTiers", new[] { 100, 300, 600, 1000 });
            PerfectTask = Rows.Asset<EncyclopediaTask>("PerfectBrews", "_parent", page, "_variableID", 3, "_goalScoresForEachTiers", new[] { 1, 3, 5, 10 });
            page.Container.Tasks.Add(ScoreTask);
            page.Container.Tasks.Add(Rows.Asset<EncyclopediaTask>("Brews", "_parent", page, "_variableID", 2, "_goalScoresForEachTiers", new[] { 1, 2, 3, 4 }));
            page.Container.Tasks.Add(PerfectTask);
            var content = Rows.Asset<EncyclopediaContentData>("Encyclopedia Content Data", "_contents", new[] {
                Rows.Make<EncyclopediaContentData.Category>("DataType", Encyclopedia.DataType.Potion, "Pages", new Object[] { page }) }, "_levelThemes", new object[0]);

            Rows.Database(
                Rows.Asset<WorkbenchTableAsset>("WorkbenchTableAsset", "_keys", new object[] { PotID }, "_values", new object[] {
                    Rows.Make<WorkbenchTableAsset.Column>("Key", PotID, "StatsKey", "Pot_Lv1") }),
                Rows.Asset<WorkbenchStatsTableAsset>("WorkbenchStatsTableAsset", "_values", new object[] {
                    Rows.Make<WorkbenchStatsTableAsset.Column>("Key", "Pot_Lv1", "Metadata", Rows.Make<WorkbenchStatsMetadata>("DisplayLevel", 1),
                        "Data", Rows.Make<PotWorkbenchStatsData>("MaxCraftingQuantity", 5, "_autoBrewingAnimation", 1)) }));

            TalviNex.Player.Setup.Prefab("PopupCanvas/PopupCanvas", go => go.AddComponent<ViewportBorder>());
            TalviNex.Player.Setup.Prefab("DefaultPopupPrefabs/BrewingSuccessPopup", go => Popup<BrewingSuccessPopup>(go));
            TalviNex.Player.Setup.Prefab("DefaultPopupPrefabs/BrewingFailurePopup", go => Popup<BrewingFailurePopup>(go));
            var flowPage = TalviNex.Player.Setup.Prefab("UI/BrewingFlowPage", go =>
            {
                TalviNex.Player.Setup.Fill(go.AddComponent<BrewingFlowPageUIView>(), 2);
                var model = TalviNex.Player.Setup.Fill(go.AddComponent<BrewingFlowPageUIViewModel>(), 3);
                Rows.Set(model, "_allowItemCategory", Herb.Category);
                // The ingredient picker's grid makes its cells from the inventory slot prefab.
                var grid = TalviNex.Player.Setup.Get(TalviNex.Player.Setup.Get(TalviNex.Player.Setup.Get(model, "_inventoryViewModel"), "_itemSlotsViewModel"), "<_view>k__BackingField");
                Rows.Set(grid, "_itemPrefab", ItemGridJob.Cell().GetComponent<UI.Core.UVMP.Components.FancyScrollView.FancyGridItemUIView>());
                var recipeView = (Component)TalviNex.Player.Setup.Get(model, "_recipeView");
                var steps = (UnityEngine.UI.ScrollRect)TalviNex.Player.Setup.Get(recipeView, "_phaseViewScrollRect");
                steps.content = TalviNex.Player.Setup.Obj("Content", steps.transform).GetComponent<RectTransform>();
                var ingredientStep = StepView<BrewingRecipe_IngredientSelectPhaseUIView>();
                Rows.Set(ingredientStep, "_ingredientViewPrefab", StepView<BrewingRecipeIngredientUIView>());
                Rows.Set(recipeView, "_ingredientSelectPhaseContainerPrefab", ingredientStep);
                Rows.Set(recipeView, "_fireControlPhaseContainerPrefab", StepView<BrewingRecipe_FireControlPhaseUIView>());
                Rows.Set(recipeView, "_ladleStirPhaseContainerPrefab", StepView<BrewingRecipe_LadleStirPhaseUIView>());
            });
            // An ingredient dropped into the pot: its animator plays "Put" (or "Pop" for a wrong one) and sends the event the
            // ingredient phase waits for.
            FX = TalviNex.Player.Setup.Prefab("BrewingIngredientFX", go =>
            {
                go.AddComponent<BrewingAnimationEventNotifier>();
                var animator = go.AddComponent<Animator>();
                animator.runtimeAnimatorController = new RuntimeAnimatorController { clips = new[] { Clip("Put", 0.6f, (0.3f, "PutIngredient")), Clip("Pop", 0.6f, (0.3f, "PopIngredient")) } };
                go.AddComponent<IngredientBranch>();
                Rows.Set(go.AddComponent<BrewingIngredientFX>(), "_animator", animator);
                Rows.Set(go.GetComponent<BrewingIngredientFX>(), "_renderer", go.AddComponent<SpriteRenderer>());
            }).GetComponent<BrewingIngredientFX>();
            Boot.Start("Basement", _ => Build(flowPage, brewingPage, repairPage));
            UIJobs.InputMaps("Gameplay", "UI", "UI.NewBrewing");
            var brewing = GameInputManager.PlayerInput.actions.FindActionMap("UI.NewBrewing");
            brewing.AddAction("FireControl", binding: "<Keyboard>/space");
            brewing.AddAction("LadleMove", binding: "<Keyboard>/leftArrow");
            brewing.AddAction("Move", binding: "<Keyboard>/upArrow");
            // The ingredient picker's submit (the page's inventory view).
            var picker = (Component)TalviNex.Player.Setup.Get(PageViewModel, "_inventoryViewModel");
            Rows.Set(picker, "_submitActionReference", InputActionReference.Create(brewing.AddAction("Select", binding: "<Keyboard>/enter")));
            picker.gameObject.SetActive(false);

            // The tasks' scores: the global variables $0001-$0003.
            if (GameplayIngredients.Manager.TryGet(out GlobalVariableHandler old)) Object.DestroyImmediate(old.gameObject);
            TalviNex.Player.Setup.Prefab("GlobalVariableManager", go => Rows.Set(go.AddComponent<GlobalVariableHandler>(), "_metadata", Rows.Asset<GlobalVariableMetadataBundle>("GlobalVariables",
                "_bundle", Enumerable.Range(0, 3).Select(_ => GlobalVariablesJob.Variable(GlobalVariableData.Type.Int, 0)).ToArray())));
            GlobalVariable.Reset();
            // The recipe is learnt (its unlock notice goes to the notification hub).
            var statics = ScriptableObject.CreateInstance(Boot.Game.GetType("TalviNex.StaticVariableAsset"));
            Resources.Unregister("StaticVariables");
            Resources.Register("StaticVariables", statics);
            TalviNex.Player.Setup.Notifications();
            Resources.Unregister("Encyclopedia Content Data");
            Resources.Register("Encyclopedia Content Data", content);
            Encyclopedia.Reset();
            if (learnt) Encyclopedia.Unlock(Recipe.ID);

            Logs.Clear();
            Events.Clear();
            LogManager.OnLogWritten -= Record;
            LogManager.OnLogWritten += Record;
            BrewingFlowEvents.OnBrewingSuccess -= Record;
            BrewingFlowEvents.OnBrewingSuccess += Record;

            var bag = InventoryUtility.PlayerInventory;
            InventoryUtility.AddItem(bag, new ItemInfo(InventorySystemManager.CreateItem(Herb), herbs));
            InventoryUtility.AddItem(bag, new ItemInfo(InventorySystemManager.CreateItem(Mushroom), mushrooms));
            InventoryUtility.AddItem(bag, new ItemInfo(InventorySystemManager.CreateItem(Slime), 1));
        }

        static T StepView<T>() where T : Component =>
            TalviNex.Player.Setup.Prefab("UI/" + typeof(T).Name, go => TalviNex.Player.Setup.Fill(go.AddComponent<T>(), 2)).GetComponent<T>();

        static void Record(ILogSchema log) => Logs.Add(log is Log_Brewing b ? $"Log_Brewing(score {b.Score}, total {b.TotalItemCount}, succeeded {b.IsSucceed})" : log.GetType().Name);
        static void Record(string recipe, BrewingResultReport report) => Events.Add($"success {recipe} score {report.Score} x{report.Quantity}");

        static void Popup<T>(GameObject go) where T : Component
        {
            UIJobs.Child(go, "Background");
            var animator = go.AddComponent<Animator>();
            animator.runtimeAnimatorController = new RuntimeAnimatorController();
            TalviNex.Player.Setup.Fill(go.AddComponent<T>(), 2);
            Rows.Set(go.GetComponent<T>(), "_windowAnimator", animator);
            Rows.Set(go.GetComponent<T>(), "_id", typeof(T).Name);
            Rows.Set(go.GetComponent<T>(), "_firstSelection", TalviNex.Player.Setup.Get(go.GetComponent<T>(), "_button"));
        }

        static void Build(GameObject flowPage, GameObject brewingPage, GameObject repairPage)
        {
            var root = new GameObject("DefaultUI");
            root.SetActive(false);
            var template = Rows.Nested(typeof(RootUI), "UITemplate");
            UIJobs.Add<RootUI>(root, "_id", "DefaultUI", "_uiTemplates", new[] { Rows.Make(template, "Id", "BrewingFlowPage", "Prefab", flowPage) }
                .Concat(brewingPage ? new[] { Rows.Make(template, "Id", "BrewingPage", "Prefab", brewingPage) } : new object[0])
                .Concat(repairPage ? new[] { Rows.Make(template, "Id", "NewDelivery", "Prefab", repairPage) } : new object[0]).ToArray());
            root.SetActive(true);

            new GameObject("Main Camera", typeof(Camera), typeof(CinemachineBrain));
            // The player: the bag and the animator the result cheers or sighs on.
            var player = new GameObject("Player") { tag = "Player" };
            player.SetActive(false);
            var bag = new FixedSizeItemCollection { Name = "Bag", Purpose = ItemCollectionPurpose.Main };
            bag.SetNumberOfStacks(8);
            Rows.Set(player.AddComponent<Inventory>(), "m_ItemCollections", new List<ItemCollection> { bag });
            player.AddComponent<InventoryIdentifier>();
            player.AddComponent<Animator>();
            player.SetActive(true);
            player.GetComponent<Inventory>().Initialize(true);

            // The pot (with its BrewingPot marker): its animator's result states send the events the flow waits for (the animator
            // controller's clips).
            var prop = new GameObject("PotProp");
            var propObject = prop.AddComponent<GridBuildingSystem.PropObject>();
            Rows.Set(propObject, "PropId", PotID);
            var pot = UIJobs.Child(prop, "Pot");
            pot.SetActive(false);
            pot.AddComponent<BrewingPot>();
            // The workbench names the prop it sits in (its parent).
            Pot = UIJobs.Add<BrewingFlowHandler>(pot, "<PropObject>k__BackingField", propObject);
            TalviNex.Player.Setup.Fill(Pot, 2);
            var body = UIJobs.Child(pot, "Body");
            body.AddComponent<BrewingAnimationEventNotifier>();
            var animator = body.AddComponent<Animator>();
            animator.runtimeAnimatorController = new RuntimeAnimatorController { clips = new[] {
                Clip("Ready", 0.5f, (0.25f, "Result_ClearHue")), Clip("Success", 1f, (0.5f, "Result_EllieJump")),
                Clip("Fail", 1.5f, (0.5f, "Result_EllieFail"), (1.2f, "Result_Finish")), Clip("AutoBrewing_1", 2f) } };
            body.AddComponent<ResultBranch>();
            Rows.Set(Pot, "Animator", animator);
            Rows.Set(Pot, "IngredientSelect_IngredientFXPrefab", FX);
            Rows.Set(Pot, "_waterMaterial", new Material(Shader.Find("Water")));
            Rows.Set(Pot, "_autoBrewingMeanScore", 70);
            Rows.Set(Pot, "_autoBrewingScoreStandardDeviation", 10f);
            Rows.Set(Pot, "_autoBrewingMinimumScore", 40);
            Rows.Set(Pot, "_autoBrewingMaximumScore", 100);
            Rows.Set(Pot, "FireControl_SectionNumberLabels", Enumerable.Range(1, 3).Select(i => UIJobs.Child(pot, "Section" + i).AddComponent<TextMeshProUGUI>()).ToArray());
            pot.SetActive(true);
        }

        /// <summary>The pot's animator controller past its result "Ready" state: on to "Success" or "Fail" as the Success
        /// parameter says, once "Ready" has played.</summary>
        public class ResultBranch : MonoBehaviour
        {
            void Update()
            {
                var animator = GetComponent<Animator>();
                int layer = animator.GetLayerIndex("Result");
                var state = animator.GetCurrentAnimatorStateInfo(layer);
                if (state.IsName("Ready") && state.normalizedTime >= 1f) animator.Play(animator.GetBool("Success") ? "Success" : "Fail", layer);
            }
        }

        /// <summary>The ingredient effect's animator controller: "Pop" for a wrong ingredient, else "Put".</summary>
        public class IngredientBranch : MonoBehaviour
        {
            void Start() { var animator = GetComponent<Animator>(); animator.Play(animator.GetBool("IsWrong") ? "Pop" : "Put"); }
        }

        static string Held()
        {
            var bag = InventoryUtility.PlayerInventory;
            return $"herbs {InventoryUtility.GetItemCount(bag, Herb)}, mushrooms {InventoryUtility.GetItemCount(bag, Mushroom)}, slime {InventoryUtility.GetItemCount(bag, Slime)}, heal potions {InventoryUtility.GetItemCount(bag, HealPotion)}";
        }

        static readonly System.Reflection.FieldInfo Running = typeof(BrewingFlowHandler).GetField("_brewingCoroutine", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

        /// <summary>Starts the brew; then each line of input is the player's hand (a key, "hold KEY"/"release KEY", "wait
        /// SECONDS" or "dump") followed by half a second of frames, until the flow has ended or the input runs out.</summary>
        public static bool Brew(int quantity, bool auto, TextReader input, TextWriter output)
        {
            Pot.StartBrewing(Recipe, quantity, auto);
            return Feed(input, output);
        }

        /// <summary>Feeds the running brew the player's hand, line by line; true once the flow has ended.</summary>
        public static bool Feed(TextReader input, TextWriter output)
        {
            string line;
            while (Running.GetValue(Pot) != null && (line = input.ReadLine()?.Trim()) != null)
            {
                if (line.Length > 0) Jobs.Lines(new StringReader(line), output, null, hand =>
                {
                    if (hand == "dump") Program.Dump(output);
                    else if (hand.StartsWith("wait ")) PlayerLoopRunner.RunSeconds(float.Parse(hand.Substring(5)));
                    else if (hand.StartsWith("pick ")) { PickerCursor(int.Parse(hand.Substring(5))); InputSystem.QueueKey("enter"); }
                    else if (hand.StartsWith("hold ")) InputSystem.PressKey(hand.Substring(5));
                    else if (hand.StartsWith("release ")) InputSystem.ReleaseKey(hand.Substring(8));
                    else InputSystem.QueueKey(hand);
                });
                PlayerLoopRunner.RunFrames(Program.FramesPerLine);
            }
            return Running.GetValue(Pot) == null;
        }

        /// <summary>The picker's cursor on the bag's slot (as the player moves it there).</summary>
        static void PickerCursor(int slot) => ((UI.Core.UVMP.Components.UltimateInventorySystem.InventoryUIViewModel)TalviNex.Player.Setup.Get(PageViewModel, "_inventoryViewModel")).SelectedIndex = slot;

        static string Tasks() => $"task scores: accumulated {ScoreTask.Score}, perfect brews {PerfectTask.Score}";

        static string After(string what, bool ended) => $"{what} {(ended ? "ended" : "still running")}: {Held()}; pot durability {BrewingPotDataHandler.GetCurrentDurability(PotID)}; {Tasks()}; " +
            $"events {string.Join(", ", Events)}; logs {string.Join(", ", Logs)}";

        /// <summary>An auto brew of two on the new pot, one on a worn-out pot (durability 0: a 30% chance), then one by hand.</summary>
        /// <summary>Confirm the first two results; then by hand: pick the slime (wrong), the herb and the mushroom; light the
        /// fire (hold), let the cursor go where it swings to (release), hold it towards level 2 until the flame is right;
        /// confirm the result.</summary>
        public const string DefaultInput = "wait 6\nenter\nwait 1\nwait 6\nenter\nwait 2\n" +
            "wait 3\npick 2\nwait 2\npick 0\nwait 2\npick 1\nwait 3\nhold space\nrelease space\nhold space\nwait 1\nwait 6\nenter\nwait 2\n";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            var script = input.ReadToEnd();
            input = new StringReader(script.Trim().Length > 0 ? script : DefaultInput);
            Setup();
            output.WriteLine($"before: {Held()}; pot durability {BrewingPotDataHandler.GetCurrentDurability(PotID)}");
            Events.Clear();
            Logs.Clear();
            output.WriteLine(After("auto brew x2", Brew(2, true, input, output)));
            BrewingPotDataHandler.SetCurrentDurability(PotID, 0);
            Random.InitState(2);
            Events.Clear();
            Logs.Clear();
            output.WriteLine(After("auto brew x1 on a worn pot", Brew(1, true, input, output)));
            Events.Clear();
            Logs.Clear();
            output.WriteLine(After("brew x1 by hand", Brew(1, false, input, output)));
            return 0;
        }
    }
}
