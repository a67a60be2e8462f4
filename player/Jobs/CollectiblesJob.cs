// Collectibles crafting. A recipe item registers its recipe (and is used up), a craft spends the
// ingredients and the currency for one output item and counts up, the Lua methods read the registrations (and, from a
// conversation line, which kinds of crafting the story opened), and the saver keeps the counts. The workstation's effect player (CraftingEffectSequencePlayer) gives the crafting system its
// effect; after a craft the crafting page waits on it: the workstation's interactable is hidden and the other input
// blocked while "Crafting" and "Crafting_End" play, the acceleration key speeds the animator up, then all comes back.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Exchange;
using PixelCrushers.DialogueSystem;
using TalviNex.Core.CollectiblesCraftingSystem;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.Reform;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex.Player
{
    public static class CollectiblesJob
    {
        public static ItemDefinition Chair, ChairRecipe, Wood;
        public static CollectiblesCraftingRecipeData Recipe;

        /// <summary><paramref name="more"/>: other tables a job over this one needs in the content database.</summary>
        public static void Setup(params ContentTableBase[] more)
        {
            InventorySystemManager.Clear();
            _ = InventorySystemManager.Instance;
            var witchMoney = Currency.Create(InventoryUtility.CURRENCY_NAME_WITCH_MONEY);
            InventorySystemManager.RegisterCurrency(witchMoney);
            var furniture = ItemCategory.Create("Furniture");
            var recipes = ItemCategory.Create("RecipeItems");
            Chair = Define("Chair", furniture);
            // The chair is a piece of furniture: its item names its prop, which the boot loads (a plain one unless the job gave its own).
            Chair.Attributes.SetAttribute(new Opsive.UltimateInventorySystem.Core.AttributeSystem.Attribute<string>("PropID", "Chair"));
            if (UnityEngine.AddressableAssets.Addressables.LoadResourceLocationsAsync("Chair", typeof(TalviNex.GridBuildingSystem.PropData)).WaitForCompletion().Count == 0)
                UnityEngine.AddressableAssets.Addressables.Register("Chair", Rows.Asset<TalviNex.GridBuildingSystem.PropData>("Chair", "ID", "Chair", "ThemeGuid", "forest", "Tiles", new object[0]),
                    TalviNex.GridBuildingSystem.PropDatabase.PROP_ADDRESSABLE_LABEL_NAME);
            ChairRecipe = Define("ChairRecipe", recipes);
            Wood = Define("Wood", ItemCategory.Create("Materials"));
            Recipe = Rows.Make<CollectiblesCraftingRecipeData>("Type", CollectiblesCraftingRecipeType.GridBuildingProp, "Output", Chair, "RecipeItem", ChairRecipe, "Key", "chair",
                "Ingredients", new object[] { new ItemDefinitionAmount(Wood, 3) }, "RequiredCurrency", new CurrencyAmount(witchMoney, 50));
            Rows.Database(new ContentTableBase[] {
                Rows.Asset<CollectiblesCraftingRecipeDataTableAsset>("CollectiblesCraftingRecipeDataTableAsset", "_values", new object[] { Recipe },
                    "_gridBuildingPropCraftabilityTable", new object[0], "_broomstickCraftabilityDataTable", new object[0]),
                Rows.Asset<CollectiblesCraftingCommonDataTableAsset>("CollectiblesCraftingCommonDataTableAsset", "GridBuildingPropCategory", furniture, "RecipeItemCategory", recipes) }
                .Concat(more).ToArray());
            TalviNex.Player.Setup.Notifications();
            // The player: inventory 1 with a bag of 4 stacks (of up to 10 an item) and a purse; the Lua functions registered as the dialogue does.
            var player = new GameObject("Player");
            player.SetActive(false);
            var bag = new FixedSizeItemCollection { Name = "Bag", Purpose = ItemCollectionPurpose.Main };
            bag.SetNumberOfStacks(4);
            Rows.Set(player.AddComponent<Inventory>(), "m_ItemCollections", new List<ItemCollection> { bag });
            player.GetComponent<Inventory>().AddRestriction(new FixedSizeItemCollectionStackSizeRestriction());
            player.AddComponent<CurrencyOwner>();
            player.AddComponent<InventoryIdentifier>();
            player.AddComponent<RegisteredCollectiblesCraftingRecipeDataSaver>();
            player.SetActive(true);
            player.GetComponent<Inventory>().Initialize(true);
            foreach (var (key, _, method) in LuaUtility.FindAllLuaFunction(false)) Lua.RegisterFunction(key, null, method);
        }

        static ItemDefinition Define(string name, ItemCategory category)
        {
            var definition = ItemDefinition.Create(name, category);
            InventorySystemManager.RegisterItemDefinition(definition);
            return definition;
        }

        static ItemInfo Info(ItemDefinition definition, int amount) => new ItemInfo(InventorySystemManager.CreateItem(definition), amount);

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var inventory = InventoryUtility.PlayerInventory;
            string Held() => $"recipe items {InventoryUtility.GetItemCount(inventory, ChairRecipe)}, wood {InventoryUtility.GetItemCount(inventory, Wood)}, chairs {InventoryUtility.GetItemCount(inventory, Chair)}, money {InventoryUtility.GetCurrency(InventoryUtility.CURRENCY_NAME_WITCH_MONEY)}";
            InventoryUtility.AddItem(inventory, Info(ChairRecipe, 2));
            InventoryUtility.AddItem(inventory, Info(Wood, 5));
            InventoryUtility.PlayerCurrencyOwner.AddCurrency(InventorySystemManager.GetCurrency(InventoryUtility.CURRENCY_NAME_WITCH_MONEY), 80);
            output.WriteLine($"can craft before registering: {CollectiblesCraftingSystemManager.CanCraft(Chair)}");
            output.WriteLine($"recipe items of craftable outputs (pool rule): {string.Join(", ", PoolingJob.Module(new TalviNex.ItemPoolingRule.FindCollectiblesCraftingRecipeByOutputItemRule()).RequestPooledResult().Select(d => d.name))}");
            // The recipe item used from the bag (its item action registers the recipe it carries).
            new RegisterCollectiblesCraftingRecipeAction().InvokeAction(Info(ChairRecipe, 1), null);
            output.WriteLine($"register: {CollectiblesCraftingSystemManager.IsRegistered(Chair)}, again: {CollectiblesCraftingSystemManager.TryRegisterRecipe(Info(ChairRecipe, 1))}; {Held()}");
            output.WriteLine($"Lua GetRegisteredGridBuildingPropCraftingRecipeCount() = {Lua.Run("return GetRegisteredGridBuildingPropCraftingRecipeCount()").AsInt}");
            output.WriteLine(LuaLine());
            output.WriteLine($"craft: {CollectiblesCraftingSystemManager.TryCraft(Recipe, out var crafted)} ({crafted?.Item?.name}); {Held()}");
            CollectiblesCraftingSystemManager.TryGetCraftCount(Chair, out var count);
            output.WriteLine($"craft again: {CollectiblesCraftingSystemManager.TryCraft(Recipe, out _)} (wood and money short); crafted {count} time(s)");
            FriendshipJob.Run(inventory.GetComponent<RegisteredCollectiblesCraftingRecipeDataSaver>().Save());
            CollectiblesCraftingSystemManager.Initialize();
            output.Write($"after a new session: registered {CollectiblesCraftingSystemManager.IsRegistered(Chair)}");
            FriendshipJob.Run(inventory.GetComponent<RegisteredCollectiblesCraftingRecipeDataSaver>().Load());
            CollectiblesCraftingSystemManager.TryGetCraftCount(Chair, out count);
            output.WriteLine($"; loaded: registered {CollectiblesCraftingSystemManager.IsRegistered(Chair)}, crafted {count}");
            output.WriteLine(Effect());
            return 0;
        }

        /// <summary>The crafting system's Lua functions read by a conversation line on the dialogue manager, with broomstick
        /// crafting opened by the story ($0002; furniture $0001 and Ellie's skins $0003 still closed).</summary>
        static string LuaLine()
        {
            if (GameplayIngredients.Manager.TryGet(out GlobalVariableHandler old)) Object.DestroyImmediate(old.gameObject);
            Player.Setup.Prefab("GlobalVariableManager", go => Rows.Set(go.AddComponent<GlobalVariableHandler>(), "_metadata", Rows.Asset<GlobalVariableMetadataBundle>("GlobalVariables",
                "_bundle", new[] { GlobalVariablesJob.Variable(GlobalVariableData.Type.Boolean, false), GlobalVariablesJob.Variable(GlobalVariableData.Type.Boolean, false), GlobalVariablesJob.Variable(GlobalVariableData.Type.Boolean, false) })));
            GlobalVariable.Reset();
            var table = ContentDatabaseHandler.GetTable<CollectiblesCraftingCommonDataTableAsset>();
            Rows.Set(table, "GridBuildingPropCraftUnlockGlobalVariableID", 1);
            Rows.Set(table, "BroomstickCraftUnlockGlobalVariableID", 2);
            Rows.Set(table, "EllieSkinCraftUnlockGlobalVariableID", 3);
            GlobalVariable.Set(2, true);
            DialogueCommandsJob.Say("", "Variable['Crafting'] = 'unlocked: furniture ' .. tostring(IsGridBuildingPropCraftUnlocked()) .. ', broomstick ' .. tostring(IsBroomstickCraftUnlocked())" +
                " .. ', skin ' .. tostring(IsEllieSkinCraftUnlocked()) .. '; recipes: furniture ' .. GetRegisteredGridBuildingPropCraftingRecipeCount() .. ', broomstick '" +
                " .. GetRegisteredBroomstickCraftingRecipeCount() .. ', skin ' .. GetRegisteredEllieSkinCraftingRecipeCount()");
            var line = "conversation's Lua: " + DialogueLua.GetVariable("Crafting").AsString;
            DialogueCommandsJob.Done(new List<string>());
            return line;
        }

        /// <summary>The crafting effect at the workstation, as the crafting page waits on it after a craft, with the
        /// acceleration key pressed half a second in.</summary>
        public static string Effect()
        {
            UIJobs.InputMaps("Gameplay");
            var map = GameInputManager.PlayerInput.actions.FindActionMap("Gameplay");
            var move = map.AddAction("Move", binding: "<Keyboard>/upArrow");
            var accelerate = map.AddAction("Accelerate", binding: "<Keyboard>/space");
            map.Enable();
            var station = new GameObject("Workstation");
            station.SetActive(false);
            var interactable = UIJobs.Child(station, "Interactable");
            var animator = station.AddComponent<Animator>();
            animator.runtimeAnimatorController = new RuntimeAnimatorController { clips = new[] { new AnimationClip { name = "Crafting", length = 1f }, new AnimationClip { name = "Crafting_End", length = 0.5f } } };
            station.AddComponent<EndState>();
            var effect = station.AddComponent<CraftingEffectSequencePlayer>();
            Rows.Set(effect, "_accelerationInputActionReference", InputActionReference.Create(accelerate));
            Rows.Set(effect, "_interactableObject", interactable);
            station.SetActive(true);
            effect.SetContext();
            string State() => $"interactable {interactable.activeSelf}, Move enabled {move.enabled}, Accelerate enabled {accelerate.enabled}, speed {animator.GetFloat("Speed")}";
            station.GetComponent<EndState>().StartCoroutine(CollectiblesCraftingSystemManager.CraftingEffectSequenceCoroutine);
            PlayerLoopRunner.RunSeconds(0.5f);
            var during = State();
            InputSystem.QueueKey("space");
            PlayerLoopRunner.RunFrames(2);
            var accelerated = State();
            PlayerLoopRunner.RunSeconds(2);
            return $"crafting effect: {during}; accelerate pressed: {accelerated}; after: {State()}";
        }

        /// <summary>The workstation's animator controller: "Crafting" goes on to "Crafting_End".</summary>
        public class EndState : MonoBehaviour
        {
            void Update()
            {
                var animator = GetComponent<Animator>();
                var state = animator.GetCurrentAnimatorStateInfo(0);
                if (state.IsName("Crafting") && state.normalizedTime >= 1f) animator.Play("Crafting_End");
            }
        }
    }
}
