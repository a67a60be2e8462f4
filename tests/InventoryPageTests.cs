/*
 * Drives the inventory, storage, pick-item, trade, manufacture and map pages. Some tests run a
 * whole job and search its full output for expected lines; others set a job up and press keys step
 * by step. The step-by-step tests use the job classes' static pages and inventories and press keys
 * through InventoryPageJob or RepairJob. They advance time with PlayerLoopRunner and end by
 * closing the page and checking that game time is no longer paused. Each test gets a fresh
 * TALVINEX_DATA folder from the constructor.
 */
using System.IO;
using TalviNex.Player;
using UnityEngine;
using Xunit;

namespace TalviNex.Tests
{
    // The new inventory page with its bridges, the manufacture pages, the map page.
    public class InventoryPageTests
    {
        public InventoryPageTests() => System.Environment.SetEnvironmentVariable("TALVINEX_DATA",
            Path.Combine(Path.GetTempPath(), "TalviNexTests", System.Guid.NewGuid().ToString("N")));

        /// <summary>
        /// Returns the output as one string. Tests use Contains on it, so an expected line may
        /// appear anywhere in the output.
        /// </summary>
        static string Run(string job)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(""), output));
            return output.ToString();
        }

        [Fact]
        public void InventoryPageDropsEatsEquipsDragsSortsAndUnequipsThroughItsContextMenu()
        {
            var text = Run("inventorypage");
            // "True -> False" is the HUD inventory flag before and after opening. Each "-" marks
            // an empty bag slot, six slots in all.
            Assert.Contains("opened: map UI.NewInventory, HUD inventory shown True -> False; bag 0; bag Pebble x7, Bread x3, Broom x1, Herb x2, -, -", text);
            Assert.Contains("tap on the pebbles: menu [Drop*, Cancel]", text);
            // Dropping from 7 pebbles leaves 4, so three were dropped.
            Assert.Contains("dropped: menu closed; bag Pebble x4, Bread x3", text);
            Assert.Contains("eaten: stamina 60; bag Pebble x4, Bread x2, Broom x1", text);
            Assert.Contains("equipped: bag Pebble x4, Bread x2, -, Herb x2, -, -; equipment Broom x1, -", text);
            Assert.Contains("moved one slot right, dropped: bag Pebble x4, -, Bread x2, Herb x2, -, -", text);
            // Sorting packs the stacks into name order (Bread, Herb, Pebble) and moves the empty
            // slots to the end.
            Assert.Contains("sort: bag Bread x2, Herb x2, Pebble x4, -, -, -; notice 'Bag sorted'", text);
            Assert.Contains("tap on the broom: menu [Unequip*, Cancel]", text);
            Assert.Contains("unequipped: bag Bread x2, Herb x2, Pebble x4, Broom x1, -, -; equipment -, -", text);
            Assert.Contains("closed: page open False, map Playing, HUD inventory shown True", text);
        }
    

        [Fact]
        public void StoragePageMovesStacksBothWaysRefusesUnstorableItemsAndResumesOnClose()
        {
            var text = Run("storagepage");
            // Opening the shed pauses both game time and input.
            Assert.Contains("opened: bag Pebble x7, Bread x3, Herb x2, -, -, -; shed ; bag 0; paused: game time True, input True", text);
            Assert.Contains("tap on the pebbles: menu [Move all*, amount, Cancel]", text);
            Assert.Contains("move all: bag -, Bread x3, Herb x2, -, -, -; shed Pebble x7; bag 0; events [put in]", text);
            // Bread cannot be stored, so tapping it opens no menu and shows the notice instead.
            Assert.Contains("tap on the breads: menu closed, notice 'That slot is not available'", text);
            // Taking 2 of the 7 stored pebbles out leaves 5 in the shed and puts the 2 in the
            // first bag slot.
            Assert.Contains("amount 2 taken out: bag Pebble x2, Bread x3, Herb x2, -, -, -; shed Pebble x5; trading 0; events [put in, taken out]", text);
            Assert.Contains("back to the bag, batch move: bag -, Bread x3, Herb x2, -, -, -; shed Pebble x7", text);
            Assert.Contains("batch move again: notice 'Nothing matching to move'", text);
            Assert.Contains("box, move all to the bag: bag Pebble x7, Bread x3, Herb x2, -, -, -; shed ; trading 0; notice 'Storage emptied'", text);
            Assert.Contains("closed: page open False; events [put in, taken out, door closed]; paused: game time False, input False", text);
            // Opened as a receiver titled "Presents", the page moves stacks the same way.
            Assert.Contains("as a receiver titled 'Presents': bag -, Bread x3, Herb x2, -, -, -; shed Pebble x7", text);
        }
    

        // The bag's cancel reads the caller's callback before the page closes: with no close transition the page
        // disconnects its bridge at once, and the dialogue command waiting on the cancel used to stay open.
        [Fact]
        public void PickPageOffersOnlyReformableItemsAndItsCancelEndsTheDialogueCommand()
        {
            var text = Run("pickitem");
            Assert.Contains("opened: command running True, dialogue panel alpha 0; bag Pebble x7, Chair x1, -, -; bag 0; HUD shown False", text);
            // The pebble is not reformable, so tapping it hands nothing and the bag stays open.
            Assert.Contains("tap on the pebbles: handed nothing, bag open True", text);
            Assert.Contains("cancel: bag open False; command running False, dialogue panel alpha 1; HUD shown True", text);
            Assert.Contains("again, tap on the chair: handed Chair, bag open False, reform page open True", text);
        }
    

        [Fact]
        public void TradePageScoresOfferedStacksTradesForWholeOfferingsCarriesTheRestAndEndsTheCommandOnCancel()
        {
            var text = Run("trade");
            Assert.Contains("opened: command running True, paused True; offer ×0 (0 / 10); bag Pebble x7, Bread x3, Herb x2, -, -, -", text);
            Assert.Contains("tap on the pebbles: menu [amount*, Move all, Cancel]", text);
            // Seven pebbles score 7 against a target of 10, so no whole offering is counted yet
            // (×0).
            Assert.Contains("all offered: offer ×0 (7 / 10)", text);
            Assert.Contains("tap on them again: notice 'All of it is offered already'", text);
            // The herbs raise the score to 19, so 12 points for two, 6 each, and one whole
            // offering of 10 counts (×1). Offering moves nothing out of the bag.
            Assert.Contains("2 herbs offered: offer ×1 (19 / 10); bag unchanged Pebble x7, Bread x3, Herb x2, -, -, -", text);
            // Holding submit trades one whole offering. 10 of the 19 points are spent and 9 carry
            // over, and the pebbles and herbs leave the bag for one Amulet.
            Assert.Contains("held submit: bag Amulet x1, Bread x3, -, -, -, -; offer ×0 (9 / 10); popup 1 | Amulet | A charm against bad weather", text);
            Assert.Contains("held submit with nothing offered: notice 'Offer something first'", text);
            Assert.Contains("cancel: page open False; command running False, paused False", text);
        }
    

        [Fact]
        public void ManufacturePageListsRecipesOfUnlockedThemesCapsTheQuantityByIngredientsAndStartsTheMachine()
        {
            var text = Run("manufactureui");
            // "*" marks the selected entry and "?" a recipe not yet learnt.
            Assert.Contains("kneader interacted: page open True, map UI.Manufacture, game time paused True, HUD shown False; recipes [Dough*, ?]", text);
            Assert.Contains("the unlearnt recipe submitted: [Dough, ?*], no detail", text);
            Assert.Contains("dough submitted: detail Dough from Flour 5 / 2, quantity 1", text);
            // Three doughs need 6 flour (2 each) against the 5 held, so the start is refused and
            // the kneader stays idle with its flour untouched.
            Assert.Contains("right, start with 3: detail Dough from Flour 5 / 6 short, quantity 3; notice 'Not enough to make that many'; kneader Idle, flour 5", text);
            Assert.Contains("back to the list: no detail, recipes [Dough*, ?]", text);
            // Two doughs use 4 of the 5 flour, leaving 1, and starting closes the page.
            Assert.Contains("dough x2 started: page open False, map Playing, game time paused False, HUD shown True; kneader Working, flour 1", text);
            Assert.Contains("hatching submitted: detail Chick: 1h 30m, x1, 3 times, key 'Start'", text);
            Assert.Contains("started: incubator Working, eggs 2, page open False", text);
            // The stop key returns the incubator to idle without giving back or using up eggs.
            Assert.Contains("stop key: incubator Idle, page open False, eggs 2", text);
        }

        // The incubator's page opens on an idle machine with its recipe list (it read a state the machine never reports
        // and showed an empty running view), and opens a second time (its texts' variables were added again, which threw).
        [Fact]
        public void IncubatorPageOpensOnItsRecipesWhenIdleAndShowsWhatIsLeftWhenOpenedAgain()
        {
            ManufactureUIJob.Setup();
            ManufactureUIJob.Incubator.OnInteract();
            // Frames are run after each interaction before any key is pressed.
            PlayerLoopRunner.RunFrames(2);
            RepairJob.Press("enter");
            Assert.Equal("detail Chick: 1h 30m, x1, 3 times, key 'Start'", ManufactureUIJob.IncubatorDetail());
            RepairJob.Press("escape");
            // The first escape leaves the detail for the list and the second closes the page.
            RepairJob.Press("escape");
            Assert.False(ManufactureUIJob.IncubatorPage.IsOpened);
            ManufactureUIJob.Incubator.OnInteract();
            PlayerLoopRunner.RunFrames(2);
            // On the second opening the list is back, with Chick selected.
            Assert.Equal("Chick*", ManufactureUIJob.Recipes(ManufactureUIJob.IncubatorPage));
            RepairJob.Press("enter");
            Assert.Equal("detail Chick: 1h 30m, x1, 3 times, key 'Start'", ManufactureUIJob.IncubatorDetail());
            RepairJob.Press("escape");
            RepairJob.Press("escape");
            Assert.False(PauseController.IsGameTimePaused);
        }
    

        [Fact]
        public void MapPageShowsTrackedMarkersPansAndShowsItsNoticeForLockedOrUnknownMaps()
        {
            var text = Run("minimappage");
            Assert.Contains("opened: Whispering Forest, map ForestMap at (-48, 9.6); markers [Gate LockedGate at (-16, -9.6); Player WitchIcon at (16, 6.4)]; paused True, forest updated True", text);
            // Holding left for a second pans the map from x -48 to -18, 30 units; the markers'
            // positions stay put.
            Assert.Contains("left held 1 s: Whispering Forest, map ForestMap at (-18, 9.6)", text);
            Assert.Contains("a gate appears at the well: Whispering Forest, map ForestMap at (-18, 9.6); markers [Gate LockedGate at (-16, -9.6); Gate OpenGate at (0, 0); Player WitchIcon at (16, 6.4)]", text);
            // Showing destinations swaps both gates' icons for the cave icon.
            Assert.Contains("gate destinations shown: Whispering Forest, map ForestMap at (-18, 9.6); markers [Gate CaveIcon at (-16, -9.6); Gate CaveIcon at (0, 0)", text);
            Assert.Contains("the well's gate gone: Whispering Forest, map ForestMap at (-18, 9.6); markers [Gate LockedGate at (-16, -9.6); Player WitchIcon at (16, 6.4)]", text);
            Assert.Contains("closed: closed, paused False, forest updated False", text);
            // A locked map shows its notice and icon instead of the map, but still pauses and
            // marks the forest as updated.
            Assert.Contains("Cave: notice 'You have no map of this place yet' (LockedMapIcon), map shown False; paused True, forest updated True", text);
            Assert.Contains("Lab: notice 'No map of this place' (UnknownMapIcon), map shown False", text);
            // Closing a notice clears the mark of its own scene; the page kept the last map's scene name, so closing the
            // locked cave's notice cleared the forest's mark.
            Assert.Contains("Cave closed: closed, paused False, forest updated True", text);
        }
    

        // A trade whose offering does not fit in the bag is refused before anything is taken: the offered items stay in
        // the bag and on the list, with the bag-full notice.
        [Fact]
        public void TradeWhoseOfferingDoesNotFitTakesNothing()
        {
            TradeJob.Setup();
            // Three single items fill the bag's three empty slots, so the bag has six stacks and
            // no free slot.
            foreach (var d in new[] { EquipJob.Broom, EquipJob.FastBroom, EquipJob.Worm }) InventoryUtility.AddItem(InventoryUtility.PlayerInventory, ItemsJob.Info(d, 1));
            TradeJob.Open();
            InventoryPageJob.Press("rightArrow");
            InventoryPageJob.Press("rightArrow");
            // Two rights reach the herbs in the third slot, and enter opens their menu.
            InventoryPageJob.Press("enter");
            InventoryPageJob.Press("downArrow");
            // Down selects "Move all" below "amount", offering both herbs for 2 × 6 = 12 points.
            InventoryPageJob.Press("enter");
            Assert.Equal("offer ×1 (12 / 10)", TradeJob.Offer());
            // The second argument holds enter for 2.5 seconds, which makes it a held submit.
            InventoryPageJob.Press("enter", 2.5f);
            Assert.Equal("The bag is full", InventoryPageJob.LastNotice());
            Assert.Equal("Pebble x7, Bread x3, Herb x2, Broom x1, FastBroom x1, Worm x1", InventoryPageJob.Bag());
            Assert.Equal("offer ×1 (12 / 10)", TradeJob.Offer());
            InventoryPageJob.Press("escape");
            Assert.False(PauseController.IsGameTimePaused);
        }

        // Moving everything out of the box stops at the first item the bag has no room for: what fits (onto a stack the
        // bag holds) moves, the rest stays in the box, with the bag-full notice instead of "emptied".
        [Fact]
        public void MovingAllOutOfAStorageBoxIntoAFullBagKeepsWhatDoesNotFit()
        {
            StoragePageJob.Setup();
            // Pebble, Bread and Herb plus these three single items fill all six bag slots.
            foreach (var d in new[] { EquipJob.Broom, EquipJob.FastBroom, ItemsJob.Apple }) InventoryUtility.AddItem(InventoryUtility.PlayerInventory, ItemsJob.Info(d, 1));
            InventoryUtility.AddItem(StoragePageJob.Shed.Inventory, ItemsJob.Info(InventoryPageJob.Herb, 4));
            // The box's 4 herbs can join the bag's 2, making 6, but the worm needs a free slot.
            InventoryUtility.AddItem(StoragePageJob.Shed.Inventory, ItemsJob.Info(EquipJob.Worm, 1));
            StoragePageJob.Shed.Open();
            InventoryPageJob.Open(null, false);
            InventoryPageJob.Press("t");
            // t then m is the move-all-to-bag from the box.
            InventoryPageJob.Press("m");
            Assert.Equal("The bag is full", InventoryPageJob.LastNotice());
            Assert.Equal("Pebble x7, Bread x3, Herb x6, Broom x1, FastBroom x1, Apple x1", InventoryPageJob.Bag());
            Assert.Equal("Worm x1", StorageJob.Contents(StoragePageJob.Shed));
            InventoryPageJob.Press("escape");
            // Half a second runs after escape before the pause is checked.
            PlayerLoopRunner.RunSeconds(0.5f);
            Assert.False(PauseController.IsGameTimePaused);
        }

        // Unequipping into a full bag fails: the broom stays equipped and the player is told.
        [Fact]
        public void UnequippingIntoAFullBagKeepsTheItemEquipped()
        {
            // Setup(4) gives a four-slot bag, and the four single items below fill it.
            InventoryPageJob.Setup(4);
            InventoryPageJob.Equipment.TryEquip(ItemsJob.Info(EquipJob.Broom, 1));
            foreach (var d in new[] { InventoryPageJob.Pebble, InventoryPageJob.Bread, InventoryPageJob.Herb, EquipJob.Worm }) InventoryUtility.AddItem(InventoryUtility.PlayerInventory, ItemsJob.Info(d, 1));
            InventoryPageJob.Open();
            InventoryPageJob.Press("tab");
            // Tab moves the cursor to the equipment, and half a second passes before enter opens
            // the broom's menu.
            PlayerLoopRunner.RunSeconds(0.5f);
            InventoryPageJob.Press("enter");
            Assert.Equal("menu [Unequip*, Cancel]", InventoryPageJob.Menu());
            InventoryPageJob.Press("enter");
            Assert.Equal("Broom x1, -", InventoryPageJob.Equipped());
            Assert.Equal("Pebble x1, Bread x1, Herb x1, Worm x1", InventoryPageJob.Bag());
            // Only checks that some notice was shown, not its wording.
            Assert.NotEqual("none", InventoryPageJob.LastNotice());
            InventoryPageJob.Press("escape");
            PlayerLoopRunner.RunSeconds(0.5f);
            // The page is checked as closed only after this second escape.
            InventoryPageJob.Press("escape");
            Assert.False(InventoryPageJob.Page.IsOpened);
        }
    }
}
