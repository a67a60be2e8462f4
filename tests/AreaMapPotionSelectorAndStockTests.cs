// Area map, potion selector, quest journal, trading catalogue.
using System.IO;
using System.Linq;
using TalviNex.Player;
using UnityEngine;
using Xunit;

namespace TalviNex.Tests
{
    public class AreaMapPotionSelectorAndStockTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test points TALVINEX_DATA at its own
        /// new folder under the temp path, named by a fresh GUID; the variable is set for the whole
        /// process, not just this class.
        /// </summary>
        public AreaMapPotionSelectorAndStockTests() => System.Environment.SetEnvironmentVariable("TALVINEX_DATA",
            System.IO.Path.Combine(System.IO.Path.GetTempPath(), "TalviNexTests", System.Guid.NewGuid().ToString("N")));

        /// <summary>
        /// Runs one job with no arguments and empty input and returns everything it printed; the
        /// exit code is asserted to be 0 first, so a failing job stops the test here rather than at
        /// a later Contains.
        /// </summary>
        static string Run(string job)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(""), output));
            return output.ToString();
        }

        /// <summary>
        /// Matches fragments of the minimap job's log: opening pauses game time, hides the HUD and
        /// reports the map as updated, and closing undoes all three.
        /// </summary>
        [Fact]
        public void AreaMapCentresOnThePlayerPausesAndClearsTheUpdatedMarkOnClose()
        {
            var text = Run("minimap");
            Assert.Contains("opened: Whispering Forest, map ForestMap at (-48, 9.6), marker area (32, -16) size (256, 112); markers [Gate LockedGate at (-16, -9.6); Player WitchIcon at (16, 6.4)]; paused True, HUD shown False, map updated True", text);
            // The match stops right after the gate's CaveIcon, so the gate marker's position in
            // this state is left unchecked.
            Assert.Contains("gate destinations shown: Whispering Forest, map ForestMap at (-48, 9.6), marker area (32, -16) size (256, 112); markers [Gate CaveIcon at", text);
            Assert.Contains("after close: closed, paused False, HUD shown True, map updated False", text);
        }

        /// <summary>
        /// Opens the popup directly with null as the fourth argument and checks that game time
        /// keeps running, the HUD stays shown and no marker views are created under the popup.
        /// </summary>
        [Fact]
        public void AreaMapWithoutAPlayerNeitherPausesNorHidesTheHud()
        {
            MiniMapJob.Setup();
            MiniMapPopup.Show(true, "Forest", MiniMapJob.Tiles, null, Core.MiniMap.MarkableObjectRegister.Markables.ToList());
            // 1.5 s of the simulated player loop runs before the checks, so the popup's opening
            // has played out.
            PlayerLoopRunner.RunSeconds(1.5f);
            Assert.False(PauseController.IsGameTimePaused);
            Assert.True(HUDVisibilityController.IsShowed(HUDType.All));
            // FindObjectOfType returns the popup opened above; GetComponentsInChildren must find
            // no MinimapMarkerView under it.
            Assert.Empty(Object.FindObjectOfType<MiniMapPopup>().GetComponentsInChildren<MinimapMarkerView>());
            Object.FindObjectOfType<MiniMapPopup>().Close();
            // The popup is closed and the loop run again, so the test does not end with it still
            // open.
            PlayerLoopRunner.RunSeconds(1.5f);
        }

        /// <summary>
        /// In the slot lists '&gt;' marks the cursor and '-' an empty slot; each slot reads name,
        /// count and state.
        /// </summary>
        [Fact]
        public void PotionSelectorShowsTheThemesPotionsAndUsesTheChosenOneOrAChildVariant()
        {
            var text = Run("potionselector");
            Assert.Contains("open: open True, theme 0 available True, slots [>SlimePotion 3 Normal, HealPotion 0 Disabled, -]", text);
            Assert.Contains("enter: open True, theme 0 available True, slots [SlimePotion 3 Normal, >HealPotion 0 Disabled, -]", text);
            Assert.Contains("up: open True, theme 1 available True, slots [JumpPotion 2 Normal, >-, -]", text);
            // After the selector closes, SlimePotion has dropped from 3 to 2 and bursts reads 1,
            // so one slime potion was used.
            Assert.Contains("wait: open False, theme 0 available True, slots [>SlimePotion 2 Normal, HealPotion 0 Disabled, -]; bubble none; hint none; in hands nothing; map Playing, potions 2, bursts 1", text);
            Assert.Contains("open: open True, theme 1 available True, slots [>JumpPotion 2 Normal, -, -]", text);
            // In the second round JumpPotion drops from 2 to 1 while the line gains 'big jump
            // potions 1', the child-variant case in the test name.
            Assert.Contains("enter: open False, theme 1 available True, slots [>JumpPotion 1 Normal, -, -]; bubble none; hint none; in hands nothing; map Playing, potions 2, bursts 1, big jump potions 1", text);
        }

        [Fact]
        public void PotionSelectorTutorialOffersOnlyItsPotionAndIgnoresTheCursor()
        {
            PotionSelectorJob.Setup();
            // After these two edits the first theme holds SlimePotion 3 and HealPotion 1, the
            // counts asserted below.
            InventoryUtility.RemoveItem(InventoryUtility.PlayerInventory, ItemsJob.Info(PotionSelectorJob.BigJump, 2));
            InventoryUtility.AddItem(InventoryUtility.PlayerInventory, ItemsJob.Info(PotionSelectorJob.Heal, 1));
            // The tutorial is started for Heal before opening, so on open the cursor sits on
            // HealPotion and SlimePotion shows Disabled even with 3 in the bag.
            UI.PotionSelector.ViewModels.PotionSelectorUIViewModel.PotionSelector_StartTutorial(PotionSelectorJob.Heal);
            PotionSelectorJob.Open();
            PlayerLoopRunner.RunSeconds(0.6f);
            Assert.StartsWith("open True, theme 0 available True, slots [SlimePotion 3 Disabled, >HealPotion 1 Normal, -]", PotionSelectorJob.State());
            // Left and up are pressed while the tutorial holds; the state must be unchanged, with
            // the cursor still on HealPotion.
            PotionSelectorJob.Press("leftArrow");
            PotionSelectorJob.Press("upArrow");
            Assert.StartsWith("open True, theme 0 available True, slots [SlimePotion 3 Disabled, >HealPotion 1 Normal, -]", PotionSelectorJob.State());
            PotionSelectorJob.Press("enter");
            // Enter uses the single Heal added above, leaving a count of 0.
            Assert.Equal(0, InventoryUtility.GetItemCount(null, PotionSelectorJob.Heal));
            PotionSelectorJob.Open();
            PlayerLoopRunner.RunSeconds(0.6f);
            // On reopening, left now reaches SlimePotion, which is Normal again while HealPotion
            // at 0 is Disabled, so the tutorial no longer restricts the cursor.
            PotionSelectorJob.Press("leftArrow");
            Assert.StartsWith("open True, theme 0 available True, slots [>SlimePotion 3 Normal, HealPotion 0 Disabled, -]", PotionSelectorJob.State());
            PotionSelectorJob.Press("escape");
        }

        [Fact]
        public void ReformSpendsTheVariantsDyeAndSwapsTheItemOnlyForItsOwnVariants()
        {
            var text = Run("reformitem");
            Assert.Contains("chair reformable: colour True, broomstick type False; dye False", text);
            // Going from 3 dye down to Dye x1 shows the Chair-to-RedChair reform costs 2 dye,
            // which is why the run with 1 dye is refused and leaves the bag as it was.
            Assert.Contains("with 1 dye: Chair -> RedChair: refused; bag Chair x1, Dye x1", text);
            Assert.Contains("with 3 dye: Chair -> RedChair: reformed into RedChair; bag RedChair x1, Dye x1", text);
            // Dye is not a variant of RedChair, so that reform is refused, while RedChair back to
            // its source Chair is allowed.
            Assert.Contains("not a variant: RedChair -> Dye: refused", text);
            Assert.Contains("back to the source: RedChair -> Chair: reformed into Chair; bag Chair x1", text);
            Assert.Contains("tutorial (blue chair): chair reformable False", text);
            // In the tutorial for the blue chair the reform goes through with no dye in the bag.
            Assert.Contains("tutorial (chair), no dye: Chair -> BlueChair: reformed into BlueChair; bag BlueChair x1", text);
        }

        [Fact]
        public void KeywordNotesListAcquiredKeywordsOldestFirstAndMarkOneReadWhenTheCursorLeavesIt()
        {
            var text = Run("keywordnotes");
            Assert.Contains("nothing acquired: list [], information hidden, no keyword mark True", text);
            // '>' marks the cursor and '(new)' an unread keyword; OldMap loses '(new)' once the
            // cursor moves to Moonstone, while Moonstone keeps it.
            Assert.Contains("two acquired: list [>OldMap (keyword) (new), Moonstone (keyword) (new)], information OldMap (keyword), no keyword mark False", text);
            Assert.Contains("second selected: list [OldMap (keyword), >Moonstone (keyword) (new)], information Moonstone (keyword)", text);
            // Switching to newest first puts Moonstone on top and keeps the cursor on OldMap.
            Assert.Contains("newest first: list [Moonstone (keyword) (new), >OldMap (keyword)], information OldMap (keyword)", text);
        }

        [Fact]
        public void RandomStockDrawsDistinctGoodsOnceAndLoadsTheSavedDrawBack()
        {
            var text = Run("randomstock");
            // The draw is random, so the pattern accepts any of Gem x2, Herb x4 or Shell x3 in
            // each of the two weekly slots and any word for the listed names.
            Assert.Matches(@"created: sells True, weekly \[(Gem x2|Herb x4|Shell x3), (Gem x2|Herb x4|Shell x3)\], listed \[\w+, \w+\]", text);
            // 'same True' after a second creation and 'as drawn True' after loading check that the
            // first draw is kept rather than drawn again.
            Assert.Contains("created again: same True", text);
            Assert.Contains("saved: Anna_Store_Weekly True", text);
            Assert.Contains("destroyed: sells False, no weekly collection", text);
            Assert.Contains("as drawn True", text);
        }

        [Fact]
        public void ARandomDrawLargerThanItsPoolSellsEachGoodOnce()
        {
            RandomStockJob.Setup();
            // The weekly collection's _drawCount is set to 5 by name, more than the three goods in
            // its pool.
            Rows.Set(RandomStockJob.Weekly, "_drawCount", 5);
            MerchantJob.Anna.CreateDynamicCatalog();
            // With five draws and three goods, each good is sold exactly once, so the stock lists
            // all three in a fixed order.
            Assert.Equal("sells True, weekly [Gem x2, Herb x4, Shell x3], listed [Herb, Gem, Shell]", RandomStockJob.Stock());
        }

        [Fact]
        public void BrewedWishShowsWhatIsStillWantedAndTheApplySetsOrRemovesTheWish()
        {
            var text = Run("wishlistpopup");
            // 3 wanted and 1 brewed leaves 2 still wanted, and applying shrinks the wish list from
            // 3 to 2; with 1 wanted and 1 brewed it reads complete and applying clears the list.
            Assert.Contains("3 wanted, 1 brewed: wanted ×3, still wanted ×2; paused True; wish list 3; closed for [] -> applied and closed: no popup; paused False; wish list 2; closed for [SleepPotion]", text);
            Assert.Contains("1 wanted, 1 brewed: wanted ×1, complete; paused True; wish list 1; closed for [] -> applied and closed: no popup; paused False; wish list none; closed for [SleepPotion]", text);
            // A potion that is not wanted opens no popup and leaves game time unpaused; the
            // 'closed for' list still shows the SleepPotion entry from before.
            Assert.Contains("not wanted: no popup; paused False; wish list none; closed for [SleepPotion]", text);
        }

        [Fact]
        public void SavesWithoutMetadataAreExtractedAfterTheConfirmWithProgressAndCompletion()
        {
            var text = Run("metadataextraction");
            Assert.Contains("asked: popup open, confirm shown True, gauge visible False", text);
            // With two saves lacking metadata the gauge reads 0.5 and '1 / 2' after the first,
            // then 1 and 'Done!', and the popup closes.
            Assert.Contains("gauge visible True 0.5 '1 / 2' -> popup open, confirm shown False, gauge visible True 1 'Done!' -> no popup", text);
            // After extraction the listing finds no save without metadata.
            Assert.Contains("listed: found True, saves without metadata 0", text);
        }
    }
}
