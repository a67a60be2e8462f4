/*
 * Runs the notebook, position transistor, recipe, quick slot, console and quest read jobs through
 * Jobs.Run and checks substrings of their printed reports. It then works the quick slot, recipe
 * and quest metadata setups directly. Those direct tests first call the job's Setup and then read
 * its static fields.
 */
using System.IO;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class QuestsRecipesAndQuickSlotsTests
    {
        /// <summary>
        /// Runs the named job with no arguments, feeding input as its standard input. The test
        /// fails unless the job returns 0, and the whole report comes back as one string.
        /// </summary>
        static string Job(string name, string input = "")
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(name, new string[0], new StringReader(input), output));
            return output.ToString();
        }

        [Fact]
        public void TheNotebookMarksLevelUpsLikedPresentsOnceUniqueFishAsTheirFishAndTheMemosOfCompletedQuests()
        {
            var text = Job("notebook");
            Assert.Contains("Anna's friendship level up: level updated True, name updated False, unread presents [], unlocked [], unread memos []", text);
            // Five presents go in, but only two are unread: the second Cake is listed once, Rock
            // and Rose are absent, and Trout_Unique counts as Trout. The unlocked list keeps both
            // fish names. Starting the Bakery quest changes neither the name nor the memos;
            // completing it does both.
            Assert.Contains("presents Cake, Rock, Rose, Cake, Trout_Unique unlocked: level updated True, name updated False, unread presents [Cake, Trout], unlocked [Cake, Trout_Unique, Trout], unread memos []", text);
            Assert.Contains("her Bakery quest started: level updated True, name updated False,", text);
            Assert.Contains("her Bakery quest completed: level updated True, name updated True, unread presents [Cake, Trout], unlocked [Cake, Trout_Unique, Trout], unread memos [Bakery]", text);
        }

        [Fact]
        public void PositionTransistorMovesAtOnceAndResumesTheEnvironmentAfterASecond()
        {
            // With no fade, the position changes on the first frame and stays put. Game time is
            // still paused half a second in and is resumed only by the callback.
            var text = Job("positiontransistor");
            Assert.Contains("to marker Well, no fade:\n  started: Mira at (3.00, 4.00, 0.00), game time paused True\n  after 0.5 s: Mira at (3.00, 4.00, 0.00), game time paused True\n  callback: Mira at (3.00, 4.00, 0.00), game time paused False\n", text);
            Assert.Contains("  started: Mira at (7.00, 8.00, 0.00), game time paused True", text);
            Assert.Contains("  started: Mira at (0.00, 0.00, 0.00), game time paused True", text);
        }

        [Fact]
        public void RecipeUnlocksStayWithTheirItemAndSurviveSaveAndLoad()
        {
            // The loaded line must match the one taken right after Carrot, so a save and load
            // neither adds nor loses an unlock.
            var text = Job("recipes");
            Assert.Contains("table: 3 items x 2 recipes", text);
            Assert.Contains("Carrot (item 1) got: item 1 recipe 10: unlocked, item 1 recipe 11: unlocked, item 2 recipe 10: locked, item 2 recipe 11: locked", text);
            Assert.Contains("loaded: item 1 recipe 10: unlocked, item 1 recipe 11: unlocked, item 2 recipe 10: locked, item 2 recipe 11: locked", text);
        }

        [Fact]
        public void QuickSlotsMergeStacksWrapAroundAndStayOnAFilledSlotWhenTheListShrinks()
        {
            var text = Job("quickslots");
            // Moving next from JumpPotion lands back on HealPotion, so the list wraps. Removing
            // both JumpPotions leaves the current slot on SpeedPotion, which still holds
            // something.
            Assert.Contains("start: slots updated, current HealPotion x5;", text);
            Assert.Contains("> next: changed JumpPotion x2 -> HealPotion x5 (1);", text);
            Assert.Contains("> use: use JumpPotion x2;", text);
            Assert.Contains("> remove JumpPotion 2: slots updated, current SpeedPotion x1;", text);
            Assert.DoesNotContain("Apple", text.Substring(text.IndexOf("start:")));
            // A removal takes from every stack of the potion (3 + 2).
            Assert.Contains("> remove HealPotion 5: slots updated, current HealPotion x3; slots updated, current SpeedPotion x1; current SpeedPotion x1", Job("quickslots", "remove HealPotion 5"));
        }

        [Fact]
        public void ConsoleSwapsEventSystemsPausesAndRunsReservedActionsAfterRestoringOnClose()
        {
            // Closing undoes everything opening changed. The action reserved while the console was
            // open runs only after input and pause are restored, and so does a second action that
            // the first reserves during that run.
            var text = Job("console");
            Assert.Contains("open: game EventSystem enabled False, console EventSystem active True enabled True, paused True/False, player input False, cursor visible True", text);
            Assert.Contains("reserved while open, ran so far: 0", text);
            Assert.Contains("closed again: game EventSystem enabled True, console EventSystem active False enabled False, paused False/False, player input True, cursor visible False", text);
            Assert.Contains("ran on close: first (input True, paused False); second, reserved by the first", text);
        }

        [Fact]
        public void QuestReadStateTracksUnreadNodesSurvivesSaveAndListenerSkipsTheSuccessNode()
        {
            // Reading clears the new flag and unread nodes. Finishing Bake brings unread nodes
            // back, and a load restores that state even after a read. The success event raises no
            // step event, while finishing Buy raises one and marks the quest new again.
            var text = Job("questread");
            Assert.Contains("quest information: Bread -> BreadInfo\n", text);
            Assert.Contains("given: events [Bread active, step active], new True, unread nodes True; logged [Bread Active (Main)]", text);
            Assert.Contains("read: events [], new False, unread nodes False", text);
            Assert.Contains("Bake done: events [], new False, unread nodes True", text);
            Assert.Contains("saved, read, loaded: events [], new False, unread nodes True", text);
            Assert.Contains("finished: events [Bread successful], new False, unread nodes True; logged [Bread Successful (Main)]", text);
            Assert.Contains("Buy done: events [step active], new True, unread nodes True\n", text);
        }

        [Fact]
        public void QuickSlotsWithNothingToSelectRaiseNoUseAndEquipOnlyWhatTheyHold()
        {
            QuickSlotsJob.Setup();
            var used = 0;
            QuickSlotsJob.Slots.OnUseQuickSlot += _ => used++;
            Assert.False(QuickSlotsJob.Slots.EquipDesignatedItem(ItemsJob.Apple));
            // The flag blocks the first use. It is set back before the second use, so that use is
            // refused only because every potion is gone and the slot holds none.
            QuickSlotsJob.Slots.CanUseQuickSlot = false;
            QuickSlotsJob.Slots.UseQuickSlot();
            QuickSlotsJob.Slots.CanUseQuickSlot = true;
            foreach (var potion in new[] { QuickSlotsJob.Heal, QuickSlotsJob.Speed, QuickSlotsJob.Jump })
                while (QuickSlotsJob.Bag.GetItemCount(potion) > 0) QuickSlotsJob.Bag.RemoveItem(ItemsJob.Info(potion, 1));
            QuickSlotsJob.Slots.MovePreviousSlot();
            QuickSlotsJob.Slots.UseQuickSlot();
            Assert.Equal("none", QuickSlotsJob.Name(QuickSlotsJob.Slots.CurrentSlotItem));
            Assert.Equal(0, used);
        }

        [Fact]
        public void RecipesOfAnItemOutsideTheTableStayLocked()
        {
            RecipesJob.Setup();
            RecipeManager.Instance.Register(ItemDefinition.Create("Comet", ItemCategory.Create("Sky"), 7));
            Assert.False(RecipeManager.Instance.IsRecipeUnlocked(7, 10));
            // Registering Pear under id 2 unlocks item 2's recipe 11. Item 1 stays locked, and so
            // does recipe 99, which lies outside the 3 x 2 table. Comet's id 7 is outside it too,
            // so registering Comet unlocks nothing.
            RecipeManager.Instance.Register(ItemDefinition.Create("Pear", ItemCategory.Create("Food"), 2));
            Assert.True(RecipeManager.Instance.IsRecipeUnlocked(2, 11));
            Assert.False(RecipeManager.Instance.IsRecipeUnlocked(1, 11));
            Assert.False(RecipeManager.Instance.IsRecipeUnlocked(2, 99));
        }

        [Fact]
        public void QuestMetaDataOfAQuestNoJournalHoldsStaysNewAndAnEmptyIdHasNone()
        {
            // Before Bread is given, clearing its flags keeps it new and it has no unread nodes,
            // and an empty id yields no data. Once the quest is given it has unread nodes, and
            // ClearFlags then resets the new flag.
            QuestReadJob.Setup();
            var asset = PixelCrushers.QuestMachine.QuestMachine.GetQuestAsset("Bread");
            var data = TalviNex.Quest.QuestMetaDataManager.GetData("Bread");
            data.ClearFlags(asset);
            Assert.True(data.IsNewUpdated);
            Assert.False(data.HasUnreadNodes(asset));
            Assert.Null(TalviNex.Quest.QuestMetaDataManager.GetData(""));
            PixelCrushers.QuestMachine.QuestMachine.GiveQuest("Bread");
            Assert.True(data.HasUnreadNodes(asset));
            data.ClearFlags(asset);
            Assert.False(data.IsNewUpdated);
        }
    }
}
