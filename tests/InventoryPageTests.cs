using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    // Issue 19, jobs 15-20: the new inventory page (129-131) with its bridges (130), the manufacture pages (125), the map page (126).
    public class InventoryPageTests
    {
        public InventoryPageTests() => System.Environment.SetEnvironmentVariable("TALVINEX_DATA",
            Path.Combine(Path.GetTempPath(), "TalviNexTests", System.Guid.NewGuid().ToString("N")));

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
            Assert.Contains("opened: map UI.NewInventory, HUD inventory shown True -> False; bag 0; bag Pebble x7, Bread x3, Broom x1, Herb x2, -, -", text);
            Assert.Contains("tap on the pebbles: menu [Drop*, Cancel]", text);
            Assert.Contains("dropped: menu closed; bag Pebble x4, Bread x3", text);
            Assert.Contains("eaten: stamina 60; bag Pebble x4, Bread x2, Broom x1", text);
            Assert.Contains("equipped: bag Pebble x4, Bread x2, -, Herb x2, -, -; equipment Broom x1, -", text);
            Assert.Contains("moved one slot right, dropped: bag Pebble x4, -, Bread x2, Herb x2, -, -", text);
            Assert.Contains("sort: bag Bread x2, Herb x2, Pebble x4, -, -, -; notice 'Bag sorted'", text);
            Assert.Contains("tap on the broom: menu [Unequip*, Cancel]", text);
            Assert.Contains("unequipped: bag Bread x2, Herb x2, Pebble x4, Broom x1, -, -; equipment -, -", text);
            Assert.Contains("closed: page open False, map Playing, HUD inventory shown True", text);
        }
    

        [Fact]
        public void StoragePageMovesStacksBothWaysRefusesUnstorableItemsAndResumesOnClose()
        {
            var text = Run("storagepage");
            Assert.Contains("opened: bag Pebble x7, Bread x3, Herb x2, -, -, -; shed ; bag 0; paused: game time True, input True", text);
            Assert.Contains("tap on the pebbles: menu [Move all*, amount, Cancel]", text);
            Assert.Contains("move all: bag -, Bread x3, Herb x2, -, -, -; shed Pebble x7; bag 0; events [put in]", text);
            Assert.Contains("tap on the breads: menu closed, notice 'That slot is not available'", text);
            Assert.Contains("amount 2 taken out: bag Pebble x2, Bread x3, Herb x2, -, -, -; shed Pebble x5; trading 0; events [put in, taken out]", text);
            Assert.Contains("back to the bag, batch move: bag -, Bread x3, Herb x2, -, -, -; shed Pebble x7", text);
            Assert.Contains("batch move again: notice 'Nothing matching to move'", text);
            Assert.Contains("box, move all to the bag: bag Pebble x7, Bread x3, Herb x2, -, -, -; shed ; trading 0; notice 'Storage emptied'", text);
            Assert.Contains("closed: page open False; events [put in, taken out, door closed]; paused: game time False, input False", text);
            Assert.Contains("as a receiver titled 'Presents': bag -, Bread x3, Herb x2, -, -, -; shed Pebble x7", text);
        }
    

        // The bag's cancel reads the caller's callback before the page closes: with no close transition the page
        // disconnects its bridge at once, and the dialogue command waiting on the cancel used to stay open.
        [Fact]
        public void PickPageOffersOnlyReformableItemsAndItsCancelEndsTheDialogueCommand()
        {
            var text = Run("pickitem");
            Assert.Contains("opened: command running True, dialogue panel alpha 0; bag Pebble x7, Chair x1, -, -; bag 0; HUD shown False", text);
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
            Assert.Contains("all offered: offer ×0 (7 / 10)", text);
            Assert.Contains("tap on them again: notice 'All of it is offered already'", text);
            Assert.Contains("2 herbs offered: offer ×1 (19 / 10); bag unchanged Pebble x7, Bread x3, Herb x2, -, -, -", text);
            Assert.Contains("held submit: bag Amulet x1, Bread x3, -, -, -, -; offer ×0 (9 / 10); popup 1 | Amulet_Name", text);
            Assert.Contains("held submit with nothing offered: notice 'Offer something first'", text);
            Assert.Contains("cancel: page open False; command running False, paused False", text);
        }
    

        [Fact]
        public void ManufacturePageListsRecipesOfUnlockedThemesCapsTheQuantityByIngredientsAndStartsTheMachine()
        {
            var text = Run("manufactureui");
            Assert.Contains("kneader interacted: page open True, map UI.Manufacture, game time paused True, HUD shown False; recipes [Dough*, ?]", text);
            Assert.Contains("the unlearnt recipe submitted: [Dough, ?*], no detail", text);
            Assert.Contains("dough submitted: detail Dough from Flour 5 / 2, quantity 1", text);
            Assert.Contains("right, start with 3: detail Dough from Flour 5 / 6 short, quantity 3; notice 'Not enough to make that many'; kneader Idle, flour 5", text);
            Assert.Contains("back to the list: no detail, recipes [Dough*, ?]", text);
            Assert.Contains("dough x2 started: page open False, map Playing, game time paused False, HUD shown True; kneader Working, flour 1", text);
        }
    }
}
