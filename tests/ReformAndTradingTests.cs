// The reform page, the trading catalogue, the quest journal.
using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class ReformAndTradingTests
    {
        /// <summary>
        /// Runs a job with empty input and fails the test unless the job returns 0.
        /// </summary>
        static string Run(string job)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(""), output));
            return output.ToString();
        }

        [Fact]
        public void ReformPagePicksAColourShowsItsCostAndReformsOnlyWhenPaid()
        {
            // One dye pays for no recolour: red needs 2, so it is refused and the page stays open.
            // Submitting the chair's own colour is refused before any cost is checked. With 3 dye
            // the red chair is made and 2 dye are spent. The workstation stays hidden until the
            // effect ends, and then the page closes. The swift broom needs 1 of 3 dye, leaving 2.
            var text = Run("reformitem");
            Assert.Contains("with 1 dye, page on bag offers Chair: Recolour: picker [>source (owned), red, blue]; result Chair | Forest | 1 | 2; Dye 0 of 1", text);
            Assert.Contains("with 1 dye, submit the chair itself: notice 'It is already this colour'; bag Chair x1, Dye x1", text);
            Assert.Contains("with 1 dye, right at the end, left: Recolour: picker [source (owned), >red, blue]; result Red chair | Forest | 1 | 2; Dye 2 of 1", text);
            Assert.Contains("with 1 dye, submit red: notice 'Not enough dye'; page open True; workstation shown True, page submit enabled True", text);
            Assert.Contains("with 1 dye, after the effect: page open True; workstation shown True, page submit enabled True; events [bag offers Chair]; bag Chair x1, Dye x1", text);
            Assert.Contains("with 3 dye, submit red: notice 'none'; page open True; workstation shown False, page submit enabled False", text);
            Assert.Contains("with 3 dye, after the effect: page open False; workstation shown True, page submit enabled False; events [bag offers Chair]; bag RedChair x1, Dye x1", text);
            Assert.Contains("broom page on bag offers OakBroom: Broom type: picker [>'Oak broom handles Balanced' icon (owned), 'Swift broom handles Speedy' icon, 'Sturdy broom handles Durable' icon]; result Oak broom; Dye 0 of 3", text);
            Assert.Contains("submit: page open False; workstation shown True, page submit enabled False; events [bag offers OakBroom]; bag SwiftBroom x1, Dye x2", text);
        }

        [Fact]
        public void PurchaseLimitLevelComesFromLuaIsShownWhileSellingAndIsSavedWithWhatIsLeft()
        {
            // The level is set from Lua, and selling lowers the shown remainder.
            // ResetPurchaseLimit restores the full 40 while the save holds the 10 that were left,
            // so loading shows 10 again. Adding a level past the last one keeps level 1.
            var text = string.Join("\n", PurchaseLimitJob.Run());
            Assert.Contains("Lua SetPurchaseLimitLevel(Anna, 1): level 1, shown '<sprite name=WitchMoney>40 남음.'", text);
            Assert.Contains("sell 3 Herb at 6: done: shown '<sprite name=WitchMoney>10 남음.'", text);
            Assert.Contains("saved, Lua ResetPurchaseLimit(Anna): level 1, shown '<sprite name=WitchMoney>40 남음.'", text);
            Assert.Contains("loaded: level 1, shown '<sprite name=WitchMoney>10 남음.'", text);
            Assert.Contains("Lua AddPurchaseLimitLevel(Anna) past the last level: level 1", text);
        }
        [Fact]
        public void QuestJournalShowsChapterMarksTheDetailsGoalAndStepsAndTheLockConditions()
        {
            // Rewards stay Hidden and the goal shows only until the quest succeeds. Finished steps
            // are grey and the current step red. The lock page switches to image 1 only once every
            // condition is met.
            var text = Run("questjournal");
            Assert.Contains("given: chapters Chapter 1 (new) [1-1. Fresh bread]; Requests (empty) []", text);
            Assert.Contains("saved top-priority quest: 'Fresh bread' (category 0)", text);
            Assert.Contains("read, flour bought: chapters Chapter 1 (unread) [1-1. Fresh bread]", text);
            Assert.Contains("detail: 'Fresh bread': 'The baker needs flour', rewards [Hidden, Hidden], goal 'Bake at the oven', steps [<color=#8C8C8C>1. Buy flour</color>, <color=#ff0000>2. Bake the bread</color>], scroll 1", text);
            Assert.Contains("finished (Successful): 'Fresh bread': 'The baker needs flour', rewards [Normal, Normal], goal '', steps [<color=#8C8C8C>1. Buy flour</color>, <color=#8C8C8C>2. Bake the bread</color>]", text);
            Assert.Contains("lock page: [Finish chapter 1 met, Ring the bell not met], image 0", text);
            Assert.Contains("lock page: [Finish chapter 1 met, Ring the bell met], image 1", text);
        }

        [Fact]
        public void TheJournalsKeywordDotFollowsTheGeneralKeywordsItLists()
        {
            // Nothing is dirty after setup; acquiring OldMap alone marks the journal dirty.
            KeywordNotesJob.Setup();
            Assert.False(KeywordNotesJob.Journal.IsDirty);
            KeywordNotesJob.Acquire("OldMap", 7);
            Assert.True(KeywordNotesJob.Journal.IsDirty);
        }
        [Fact]
        public void TradingCatalogueListsTheAvailableOffersAndHandsThePickOrTheCloseToItsCaller()
        {
            // Opening pauses and hides the HUD, and both tap and cancel undo that. A tap reports
            // the picked Ring and puts it in the bag; a cancel reports closed and leaves the bag
            // at 2. Allowing the crown adds it to the list, where Ring appears twice.
            var text = string.Join("\n", TradingCatalogJob.Run());
            Assert.Contains("opened: open True, paused True, HUD shown False; bag 0; info 'Brooch'; phrase 'Anything catch your eye?'; events []", text);
            Assert.Contains("tap: open False, paused False, HUD shown True; bag 1; info 'Ring'; phrase 'Anything catch your eye?'; events [picked Ring]", text);
            Assert.Contains("crown allowed, opened, right x3: [Brooch, Crown, Ring, Ring]", text);
            Assert.Contains("cancel: open False, paused False, HUD shown True; bag 2; info 'Ring'; phrase 'Anything catch your eye?'; events [closed]", text);
        }
    }
}
