/*
 * Checks the crafting machines: a kneader on real-time progression and an incubator on game-time
 * progression. Each is started by a named event carrying the machine's InstanceID, a recipe and a
 * quantity, and stopped by a cancel event with the same id. ManufactureJob.Machine builds a
 * machine from a progression module plus pairs of field name and value, here the backing fields of
 * auto-properties, so those names have to match the properties exactly. Each test calls
 * ManufactureJob.Setup before adding items or building machines. It then advances frames or
 * seconds with PlayerLoopRunner, or moves the clock with TimeManager, and reads State, Progress,
 * stored counts and the player's bag.
 */
using System.IO;
using System.Linq;
using Opsive.Shared.Events;
using Opsive.UltimateInventorySystem.Crafting;
using TalviNex.Manufacture;
using TalviNex.Manufacture.Module.Progression;
using TalviNex.Player;
using TalviNex.Time;
using UnityEngine;
using Xunit;

namespace TalviNex.Tests
{
    public class ManufactureTests
    {
        [Fact]
        public void WorkbenchMachinesCraftProgressHandOverAndResumeAfterLoad()
        {
            var output = new StringWriter();
            // The manufacture job prints one line per step, and the expected lines below trace
            // kneading, the incubator, a save and load, and juicing.
            Assert.Equal(0, Jobs.Run("manufacture", new string[0], new StringReader(""), output));
            var text = output.ToString();
            Assert.Contains("other machine's request: Idle 0.00", text);
            Assert.Contains("kneading 2: Working 0.01, Flour 1, cache 2 dough", text);
            // Progress goes from 0.01 at start to 0.51 after 1 s and 1.00 by 2.2 s. That is about
            // 0.5 per second, so the batch takes about 2 s.
            Assert.Contains("after 1 s: Working 0.51", text);
            Assert.Contains("after 2.2 s: Finished 1.00", text);
            Assert.Contains("taken out: Idle 0.00, Dough 2", text);
            Assert.Contains("incubator: one repeat 30 min, total 90 min", text);
            // One repeat takes 30 game minutes and three take 90. At 65 minutes two repeats are
            // done and progress is 65/90 ≈ 0.72.
            Assert.Contains("after 65 game min: Working 0.72, produced 2, stored 2", text);
            // Collecting mid-run moves the stored chicks into the bag without stopping the
            // machine.
            Assert.Contains("collected while working: Chick 2, stored 0", text);
            // The 30 minutes between save and load complete the third repeat, so one chick is
            // stored on loading.
            Assert.Contains("saved, 30 min later loaded: Finished 1.00, stored 1", text);
            Assert.Contains("collected when finished: Idle 0.00, Chick 3", text);
            // While juicing, the player is hidden and input is paused. Both come back when it
            // ends, along with one more Dough.
            Assert.Contains("juicing: player shown False, input paused True, Dough 2", text);
            Assert.Contains("juiced: player shown True, input paused False, Dough 3, Idle 0.00", text);
        }

        [Fact]
        public void MissingIngredientsLeaveTheKneaderIdleWithNoRecipe()
        {
            ManufactureJob.Setup();
            InventoryUtility.PlayerInventory.AddItem(ManufactureJob.Flour, 1);
            var kneader = ManufactureJob.Machine<KneaderMachine>("Kneader", new GameObject().AddComponent<RealTimeProgressionModule>(),
                "<MaxCraftingQuantity>k__BackingField", 3, "<WorkingSpeed>k__BackingField", 1f);
            // The recipe needs 2 Flour for 1 Dough but the bag holds only 1, so this kneading
            // request cannot start.
            EventHandler.ExecuteEvent<string, CraftingRecipe, int>("Kneading", kneader.InstanceID,
                ManufactureJob.Recipe("Dough", ManufactureJob.Flour, 2, ManufactureJob.Dough, 1), 1);
            // Two frames give the machine time to react. It stays Idle, does not craft, and the
            // single Flour stays in the bag.
            PlayerLoopRunner.RunFrames(2);
            Assert.Equal(ManufactureProgressionState.Idle, kneader.State);
            Assert.False(kneader.CrafterModule.IsCrafting);
            Assert.Equal(1, InventoryUtility.PlayerInventory.GetItemAmount(ManufactureJob.Flour));
        }

        [Fact]
        public void CancellingAnIncubatorDropsItsUncollectedBatchesAndFreesIt()
        {
            ManufactureJob.Setup();
            InventoryUtility.PlayerInventory.AddItem(ManufactureJob.Egg, 2);
            // Two 30-minute repeats, 2 eggs of required material, and one chick per repeat.
            var incubator = ManufactureJob.Machine<IncubatorMachine>("Incubator", new GameObject().AddComponent<GameTimeProgressionModule>(),
                "<EstimateTime>k__BackingField", new GameTime(0, 30), "<TotalRepeatCount>k__BackingField", 2, "<RequiredMaterialCount>k__BackingField", 2,
                "<OutputAmount>k__BackingField", 1);
            EventHandler.ExecuteEvent<string, CraftingRecipe, int>("Incubating", incubator.InstanceID,
                ManufactureJob.Recipe("Hatch", ManufactureJob.Egg, 1, ManufactureJob.Chick, 1), 1);
            PlayerLoopRunner.RunFrames(1);
            // Moving the clock 40 minutes passes one 30-minute repeat, leaving one chick stored.
            TimeManager.SetCurrentTime(TimeManager.CurrentTime + new GameTime(0, 40));
            PlayerLoopRunner.RunFrames(1);
            Assert.Equal(1, incubator.StoredProducedItemCount);
            // A cancel carrying another id is ignored, so the incubator keeps Working.
            EventHandler.ExecuteEvent<string>("CancelIncubating", "Elsewhere");
            Assert.Equal(ManufactureProgressionState.Working, incubator.State);
            // Cancelling with its own id returns it to Idle and drops the stored chick without
            // giving it to the bag.
            EventHandler.ExecuteEvent<string>("CancelIncubating", incubator.InstanceID);
            Assert.Equal(ManufactureProgressionState.Idle, incubator.State);
            Assert.False(incubator.CrafterModule.IsCrafting);
            Assert.Equal(0, incubator.StoredProducedItemCount);
            Assert.Equal(0, InventoryUtility.PlayerInventory.GetItemAmount(ManufactureJob.Chick));
        }
    
        [Fact]
        public void AFullBagKeepsAFinishedIncubatorFinishedUntilEverythingFits()
        {
            ManufactureJob.Setup();
            var bag = InventoryUtility.PlayerInventory;
            // This restriction limits the bag's room, so the junk items added below can fill it.
            bag.AddRestriction(new FixedSizeItemCollectionStackSizeRestriction());
            bag.AddItem(ManufactureJob.Egg, 1);
            var incubator = ManufactureJob.Machine<IncubatorMachine>("Incubator", new GameObject().AddComponent<GameTimeProgressionModule>(),
                "<EstimateTime>k__BackingField", new GameTime(0, 30), "<TotalRepeatCount>k__BackingField", 2, "<RequiredMaterialCount>k__BackingField", 1,
                "<OutputAmount>k__BackingField", 1);
            Rows.Set(incubator.CrafterModule, "NotEnoughSlotMessage", new UnityEngine.Localization.LocalizedString());
            EventHandler.ExecuteEvent<string, CraftingRecipe, int>("Incubating", incubator.InstanceID,
                ManufactureJob.Recipe("Hatch", ManufactureJob.Egg, 1, ManufactureJob.Chick, 1), 1);
            PlayerLoopRunner.RunFrames(1);
            // Two game hours cover both 30-minute repeats, so the incubator finishes with 2 chicks
            // stored.
            TimeManager.SetCurrentTime(TimeManager.CurrentTime + new GameTime(2, 0));
            PlayerLoopRunner.RunFrames(1);
            var junk = Opsive.UltimateInventorySystem.Core.ItemCategory.Create("Junk");
            var stones = new[] { "Stone", "Twig", "Leaf", "Shell" }.Select(n => Opsive.UltimateInventorySystem.Core.ItemDefinition.Create(n, junk)).ToArray();
            // Four distinct junk items use up the room the chicks would need.
            foreach (var stone in stones) bag.AddItem(stone, 1);

            // With no room, interacting hands nothing over: the machine stays Finished with both
            // chicks still stored.
            incubator.OnInteract();
            Assert.Equal(ManufactureProgressionState.Finished, incubator.State);
            Assert.Equal(2, incubator.StoredProducedItemCount);
            Assert.Equal(0, bag.GetItemAmount(ManufactureJob.Chick));

            // Freeing the single slot one stone took is enough, and the next interaction hands
            // over both chicks and returns the machine to Idle.
            InventoryUtility.RemoveItem(bag, new Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo(new Opsive.UltimateInventorySystem.Core.DataStructures.ItemAmount(stones[0], 1)));
            incubator.OnInteract();
            Assert.Equal(ManufactureProgressionState.Idle, incubator.State);
            Assert.Equal(2, bag.GetItemAmount(ManufactureJob.Chick));
        }
    
        [Fact]
        public void ALoadedKneaderResumesFromItsSavedRealTimeProgress()
        {
            ManufactureJob.Setup();
            InventoryUtility.PlayerInventory.AddItem(ManufactureJob.Flour, 2);
            // At 1 step per second with 2 total steps a craft takes 2 s, so progress is about 0.5
            // at the 1 s save.
            var kneader = ManufactureJob.Machine<KneaderMachine>("Kneader", new GameObject().AddComponent<RealTimeProgressionModule>(),
                "<MaxCraftingQuantity>k__BackingField", 1, "<WorkingSpeed>k__BackingField", 1f, "<StepPerSecond>k__BackingField", 1f, "<TotalSteps>k__BackingField", 2);
            EventHandler.ExecuteEvent<string, CraftingRecipe, int>("Kneading", kneader.InstanceID,
                ManufactureJob.Recipe("Dough", ManufactureJob.Flour, 2, ManufactureJob.Dough, 1), 1);
            PlayerLoopRunner.RunSeconds(1);
            ((Save.ISaveSession)kneader).Save();
            // The extra 1.5 s finishes the craft, which makes the effect of Load easy to see: it
            // restores Working and about half progress.
            PlayerLoopRunner.RunSeconds(1.5f);
            Assert.Equal(ManufactureProgressionState.Finished, kneader.State);
            ((Save.ISaveSession)kneader).Load();
            Assert.Equal(ManufactureProgressionState.Working, kneader.State);
            Assert.InRange(kneader.Progress, 0.45, 0.55);
            Assert.True(kneader.CrafterModule.IsCrafting);
            // Another 1.2 s from the restored 0.5 passes the 2 s total, so interacting yields one
            // Dough.
            PlayerLoopRunner.RunSeconds(1.2f);
            kneader.OnInteract();
            Assert.Equal(1, InventoryUtility.PlayerInventory.GetItemAmount(ManufactureJob.Dough));
        }
    }
}
