// Workbench machines, props of the house placed by its grid space (GridSpace), each with the stats of its
// prop's workbench table row. A kneader and an incubator take the recipe chosen through their recipe event (other
// machines' requests ignored) and craft from the player's inventory; the kneader runs real time scaled by its working speed,
// the incubator repeats on game time (collected batch by batch, saved and loaded); the results go to the player.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Opsive.Shared.Events;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Crafting;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Workbench;
using TalviNex.Interaction;
using TalviNex.Manufacture;
using TalviNex.Manufacture.Module;
using TalviNex.Manufacture.Module.Progression;
using TalviNex.Time;
using UnityEngine;
using UnityEngine.Localization.Components;

namespace TalviNex.Player
{
    /// <summary>
    /// Places a kneader, an incubator and a juicer as house props, feeds them recipes through
    /// events, and prints machine state, progress and inventory counts at each step, including the
    /// incubator's save and load.
    /// </summary>
    public static class ManufactureJob
    {
        /// <summary>
        /// Defined and registered by Setup, then used as the recipes' ingredients and outputs.
        /// </summary>
        public static ItemDefinition Flour, Dough, Egg, Chick;

        static ItemDefinition Define(string name, ItemCategory category)
        {
            var definition = ItemDefinition.Create(name, category);
            InventorySystemManager.RegisterItemDefinition(definition);
            return definition;
        }

        /// <summary>
        /// A recipe with one ingredient and one output, registered so the machines can find it.
        /// </summary>
        public static CraftingRecipe Recipe(string name, ItemDefinition ingredient, int need, ItemDefinition output, int amount)
        {
            var recipe = CraftingRecipe.Create(name, new CraftingIngredients(new ItemDefinitionAmounts(new[] { new ItemDefinitionAmount(ingredient, need) })),
                new CraftingOutput(new ItemAmounts(new[] { new ItemAmount(output, amount) })));
            InventorySystemManager.RegisterCraftingRecipe(recipe);
            return recipe;
        }

        /// <summary>
        /// The stats rows given here: Kneader_Lv1 crafts up to 3 at a working speed of 2, 1 step
        /// per second over 4 steps; Incubator_Lv1 takes 30 game minutes per repeat, 3 repeats, 2
        /// materials, output 1; the juicer's data is left empty; pages become the root UI's
        /// _uiTemplates.
        /// </summary>
        public static void Setup(params object[] pages)
        {
            // No creature bonus and no recipe time offset: the tables the incubator reads, with no rules.
            // The workbench table: each machine prop's stats row.
            CollectiblesJob.Setup(Rows.Asset<CreatureAdditionalOutputTableAsset>("CreatureAdditionalOutputTableAsset", "_creatureAdditionalOutputRules", new object[0]),
                Rows.Asset<IncubatorEstimateTimeOffsetTableAsset>("IncubatorEstimateTimeOffsetTableAsset", "_incubatorEstimateTimeOffsetRules", new object[0]),
                Rows.Asset<WorkbenchTableAsset>("WorkbenchTableAsset", "_keys", new object[] { "KneaderProp", "IncubatorProp", "JuicerProp" }, "_values", new object[] {
                    Rows.Make<WorkbenchTableAsset.Column>("Key", "KneaderProp", "StatsKey", "Kneader_Lv1"), Rows.Make<WorkbenchTableAsset.Column>("Key", "IncubatorProp", "StatsKey", "Incubator_Lv1"),
                    Rows.Make<WorkbenchTableAsset.Column>("Key", "JuicerProp", "StatsKey", "Juicer_Lv1") }),
                Rows.Asset<WorkbenchStatsTableAsset>("WorkbenchStatsTableAsset", "_values", new object[] {
                    Rows.Make<WorkbenchStatsTableAsset.Column>("Key", "Kneader_Lv1", "Metadata", Rows.Make<WorkbenchStatsMetadata>("DisplayLevel", 1),
                        "Data", Rows.Make<KneaderWorkbenchStatsData>("MaxCraftingQuantity", 3, "WorkingSpeed", 2f, "StepPerSecond", 1f, "TotalSteps", 4)),
                    Rows.Make<WorkbenchStatsTableAsset.Column>("Key", "Incubator_Lv1", "Metadata", Rows.Make<WorkbenchStatsMetadata>("DisplayLevel", 1),
                        "Data", Rows.Make<IncubatorWorkbenchStatsData>("EstimateTime", new GameTime(0, 30), "TotalRepeatCount", 3, "RequiredMaterialCount", 2, "OutputAmount", 1)),
                    Rows.Make<WorkbenchStatsTableAsset.Column>("Key", "Juicer_Lv1", "Metadata", Rows.Make<WorkbenchStatsMetadata>("DisplayLevel", 1),
                        "Data", Rows.Make<JuicerWorkbenchStatsData>()) }),
                Rows.Asset<WorkbenchAcceleratorTableAsset>("WorkbenchAcceleratorTableAsset", "_values", new object[0]));
            var food = ItemCategory.Create("Food");
            Flour = Define("Flour", food); Dough = Define("Dough", food); Egg = Define("Egg", food); Chick = Define("Chick", food);
            var root = new GameObject("DefaultUI");
            root.SetActive(false);
            UIJobs.Add<RootUI>(root, "_id", "DefaultUI", "_uiTemplates", pages);
            root.SetActive(true);
            // The player inventory's object is tagged Player.
            InventoryUtility.PlayerInventory.gameObject.tag = "Player";
        }

        // The machine as its prefab holds it: crafter (with its cache inventory), progression, animator and interactor
        // modules under the machine; the editor's validation fills the references before play.
        public static T Machine<T>(string name, ManufactureProgressionModule progression, params object[] fields) where T : ManufactureMachine =>
            Machine<T>(new GameObject(name), progression, fields);

        public static T Machine<T>(GameObject go, ManufactureProgressionModule progression, params object[] fields) where T : ManufactureMachine
        {
            // Kept inactive while its modules are built, so they start only once every reference
            // is filled.
            go.SetActive(false);
            var machine = UIJobs.Add<T>(go, fields);
            // The juicer crafts instantly; every other machine runs through progression.
            machine.Type = machine is JuicerMachine ? ManufactureCraftType.Instant : ManufactureCraftType.Progression;
            var crafter = UIJobs.Child(go, "Crafter");
            var cache = new ItemCollection { Name = "Cache", Purpose = ItemCollectionPurpose.Main };
            var cacheInventory = UIJobs.Add<Inventory>(UIJobs.Child(crafter, "Cache"), "m_ItemCollections", new List<ItemCollection> { cache });
            UIJobs.Add<ManufactureCrafterModule>(crafter, "Crafter", crafter.AddComponent<ManufactureCrafter>(), "CraftCacheInventory", cacheInventory);
            // Only the type of the passed progression module is used: a new one of that type goes
            // on the Progression child, and the passed object is destroyed.
            UIJobs.Child(go, "Progression").AddComponent(progression.GetType());
            Object.Destroy(progression.gameObject);
            var animator = UIJobs.Child(go, "Animator");
            UIJobs.Add<ManufactureAnimatorModule>(animator, "_animator", animator.AddComponent<Animator>(), "_cutscenePlayer", UIJobs.Child(animator, "CutscenePlayer"));
            var interactor = UIJobs.Child(go, "Interactor");
            UIJobs.Add<ManufactureInteractorModule>(interactor, "Interactable", UIJobs.Child(interactor, "Interactable").AddComponent<Interactable>(), "TooltipStringEvent", interactor.AddComponent<LocalizeStringEvent>(),
                "Destination", UIJobs.Child(interactor, "Destination").transform);
            // Every module, inactive ones included, gets its Machine reference pointing back to
            // the machine.
            foreach (var module in go.GetComponentsInChildren<ManufactureMachineModule>(true)) Rows.Set(module, "Machine", machine);
            // OnValidate, public or not, is called through reflection on every behaviour that has
            // one, so the references it fills are set before activation.
            foreach (var behaviour in go.GetComponentsInChildren<MonoBehaviour>(true))
                behaviour.GetType().GetMethod("OnValidate", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.Invoke(behaviour, null);
            go.SetActive(true);
            return machine;
        }

        /// <summary>
        /// Prints an item's name with its amount in the player inventory.
        /// </summary>
        static string Count(ItemDefinition d) => $"{d.name} {InventoryUtility.PlayerInventory.GetItemAmount(d)}";

        static string State(ManufactureMachine m) => $"{m.State} {m.Progress:0.00}";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            // The machines are props of the house, placed by its grid space; each takes its stats from its prop's row.
            GridBuildingJob.Setup(() =>
            {
                // The incubator's EstimateTime backing field is also set to 30 minutes directly.
                WorkbenchStatsJob.Placeable<KneaderMachine>("KneaderProp");
                WorkbenchStatsJob.Placeable<IncubatorMachine>("IncubatorProp", "<EstimateTime>k__BackingField", new GameTime(0, 30));
                WorkbenchStatsJob.Placeable<JuicerMachine>("JuicerProp");
                return null;
            }, () => Setup());
            var inventory = InventoryUtility.PlayerInventory;
            inventory.AddItem(Flour, 5);
            inventory.AddItem(Egg, 3);

            // Props go in at grid slots 0, 1 and 2.
            var kneader = WorkbenchStatsJob.Place<KneaderMachine>("KneaderProp", 0);
            var dough = Recipe("Dough", Flour, 2, Dough, 1);
            output.WriteLine($"kneader: {State(kneader)}, {Count(Flour)}");
            // The request names another machine's ID, so the kneader ignores it and its state is
            // unchanged.
            EventHandler.ExecuteEvent<string, CraftingRecipe, int>("Kneading", "Elsewhere", dough, 1);
            output.WriteLine($"other machine's request: {State(kneader)}");
            // Two doughs need 2 flour each, 4 in total, which leaves 1 of the 5 flour.
            EventHandler.ExecuteEvent<string, CraftingRecipe, int>("Kneading", kneader.InstanceID, dough, 2);
            PlayerLoopRunner.RunFrames(1);
            output.WriteLine($"kneading 2: {State(kneader)}, {Count(Flour)}, cache {kneader.CrafterModule.CraftCacheInventory.GetItemAmount(Dough)} dough");
            PlayerLoopRunner.RunSeconds(1);
            output.WriteLine($"after 1 s: {State(kneader)}");
            // Interacting while it is still working shows what a pump does mid-craft; 1.2 seconds
            // more then brings the total to 2.2 seconds.
            kneader.OnInteract();
            output.WriteLine($"pumped while working: {State(kneader)}, {Count(Dough)}");
            PlayerLoopRunner.RunSeconds(1.2f);
            output.WriteLine($"after 2.2 s: {State(kneader)}");
            kneader.OnInteract();
            output.WriteLine($"taken out: {State(kneader)}, {Count(Dough)}");


            var incubator = WorkbenchStatsJob.Place<IncubatorMachine>("IncubatorProp", 1);
            var hatch = Recipe("Hatch", Egg, 1, Chick, 1);
            // Milliseconds divided by 60000 give minutes; with no offset rules, the expected total
            // is three repeats of 30 minutes, or 90.
            output.WriteLine($"incubator: one repeat {incubator.AdjustedEstimateTime.TotalMinutes} min, total {incubator.TotalEstimateTimeInMilliseconds / 60000} min");
            EventHandler.ExecuteEvent<string, CraftingRecipe, int>("Incubating", incubator.InstanceID, hatch, 1);
            PlayerLoopRunner.RunFrames(1);
            output.WriteLine($"incubating: {State(incubator)}, {Count(Egg)}");
            // 65 game minutes cover two 30-minute repeats with 5 minutes to spare.
            TimeManager.SetCurrentTime(TimeManager.CurrentTime + new GameTime(0, 65));
            PlayerLoopRunner.RunFrames(1);
            output.WriteLine($"after 65 game min: {State(incubator)}, produced {incubator.ProducedItemCount}, stored {incubator.StoredProducedItemCount}");
            // Collecting mid-run takes the stored batch while the machine keeps working.
            incubator.OnInteract();
            output.WriteLine($"collected while working: {Count(Chick)}, stored {incubator.StoredProducedItemCount}");
            ((Save.ISaveSession)incubator).Save();
            // The clock moves 30 minutes between save and load, which takes the elapsed total to
            // 95, past the 90 of all three repeats.
            TimeManager.SetCurrentTime(TimeManager.CurrentTime + new GameTime(0, 30));
            ((Save.ISaveSession)incubator).Load();
            // One frame lets the loaded machine catch up before its state is read.
            PlayerLoopRunner.RunFrames(1);
            output.WriteLine($"saved, 30 min later loaded: {State(incubator)}, stored {incubator.StoredProducedItemCount}");
            incubator.OnInteract();
            output.WriteLine($"collected when finished: {State(incubator)}, {Count(Chick)}");

            // The juicer crafts at once and plays its cutscene (the player hidden, gameplay paused) before handing over.
            var juicer = WorkbenchStatsJob.Place<JuicerMachine>("JuicerProp", 2);
            // One extra flour is added for the Paste recipe, which turns 1 flour into 1 dough.
            inventory.AddItem(Flour, 1);
            EventHandler.ExecuteEvent<string, CraftingRecipe, int>("Juicing", juicer.InstanceID, Recipe("Paste", Flour, 1, Dough, 1), 1);
            PlayerLoopRunner.RunFrames(2);
            // The first line is read mid-cutscene after two frames; the second after 1.5 seconds
            // more, once the dough is handed over.
            output.WriteLine($"juicing: player shown {PlayerCharacterFinder.GameObject?.activeSelf == true}, input paused {PauseController.IsInputPaused}, {Count(Dough)}");
            PlayerLoopRunner.RunSeconds(1.5f);
            output.WriteLine($"juiced: player shown {PlayerCharacterFinder.GameObject.activeSelf}, input paused {PauseController.IsInputPaused}, {Count(Dough)}, {State(juicer)}");
            return 0;
        }
    }
}
