/*
 * Checks workbench stats, developer helpers, the item grid and the wish-list pages. Most tests
 * match fragments of a job's log. The direct tests rebuild a job's scene with its Setup, feed
 * stacks to ItemGridJob.Grid, select the view through the EventSystem, and read each cursor move
 * as "Direction -> index (item...)".
 */
using System.IO;
using PixelCrushers.DialogueSystem;
using TalviNex.Player;
using TalviNex.Utility;
using UnityEngine.EventSystems;
using Xunit;

namespace TalviNex.Tests
{
    public class GridWishListAndWorkbenchTests
    {
        /// <summary>
        /// Runs a job with no input, requires exit code 0, and strips carriage returns so
        /// multi-line fragments match on any line ending.
        /// </summary>
        static string Run(string job, params string[] args)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, args, new StringReader(""), output));
            return output.ToString().Replace("\r", "");
        }

        [Fact]
        public void PlacedMachineTakesItsPropsTableStatsAndKeepsItsOwnOtherwise()
        {
            var text = Run("workbenchstats");
            // Placement as KneaderProp replaces the machine's own 1 quantity, speed 1 and 5 steps
            // of 5 s with the prop table's 4, 2.5 and 6 steps of 3 s.
            Assert.Contains("not placed: quantity 1, speed 1, 5 steps of 5 s\nplaced as KneaderProp: quantity 4, speed 2.5, 6 steps of 3 s\n", text);
            Assert.Contains("juicer placed as JuicerProp: quantity 3, speed 1.5", text);
            Assert.Contains("juicer placed as OddJuicerProp: quantity 2, speed 0.5", text);
            // OddJuicerProp and UnlistedProp both give quantity 2 and speed 0.5, which differs
            // from JuicerProp's 3 and 1.5.
            Assert.Contains("juicer placed as UnlistedProp: quantity 2, speed 0.5", text);
            Assert.Contains("kneader in no prop: quantity 2, speed 1", text);
        }

        [Fact]
        public void BetaBuildIsToldByItsVersionAndQuestBranchesByTheirLiveConditions()
        {
            var text = Run("devhelpers");
            Assert.Contains(": beta False, watermark shown 0\nversion 4.30.0b2: beta True, watermark shown 1", text);
            Assert.Contains("Bakery_Talk, no bread order: False", text);
            Assert.Contains("Bakery_Talk, bread ordered: True", text);
            Assert.Contains("Greeting (no In entry): False", text);
            Assert.Contains("Unknown conversation: False", text);
        }

        [Fact]
        public void QuestBranchesLinkedIntoAnotherConversationAreLeftOut()
        {
            DevHelpersJob.Setup();
            // The In entry leads to the chat here and to two entries of Greeting; Greeting's ID 3 is also the bread order's here.
            var inEntry = DialogueManager.MasterDatabase.GetConversation("Bakery_Talk").GetDialogueEntry("In");
            // The In entry's link to this conversation's ID 3 is removed. Links to Greeting's new
            // entries 3 and 7 are then added, so the only quest branches left sit in another
            // conversation.
            inEntry.outgoingLinks.RemoveAll(link => link.destinationDialogueID == 3);
            foreach (var id in new[] { 3, 7 })
            {
                DialogueManager.MasterDatabase.GetConversation("Greeting").dialogueEntries.Add(new DialogueEntry(2, id, 0, 0, "Q_Wave") { Title = "Q_Wave" });
                inEntry.outgoingLinks.Add(new Link(1, 1, 2, id));
            }
            // Even with the bread order set, the check must be false, because branches reached
            // through a link into Greeting are not counted, even when an ID matches one of this
            // conversation's own.
            DialogueLua.SetVariable("BreadOrder", true);
            Assert.False(ConversationConditionChecker.CheckAnySuccessQuestConversationCondition("Bakery_Talk"));
        }

        [Fact]
        public void GridShowsStacksLocksTheRestAndTheCursorStopsAtItsEdges()
        {
            var text = Run("itemgrid");
            // Five stacks fill slots 0 to 4 and slot 5 is locked. Starting at 0, None and Left
            // both stay at 0, and Right stops at 2, the end of the first row.
            Assert.Contains("5 stacks: 6 slots, cells 0:3 | 1:12 | 2:1 | 3:7 | 4:2 | 5:Locked\nNone -> 0 (Bread, stamina 10~15)\nLeft -> 0 (", text);
            Assert.Contains("Right -> 2 (Glue, repairs 20)\nRight -> 2 (Glue, repairs 20)\nDown -> 2 (", text);
            Assert.Contains("Left -> 1 (Plum, stamina 4)\nDown -> 4 (Honey, stamina 6)\nUp -> 1 (", text);
            Assert.Contains("2 stacks: 6 slots, cursor 1, cells 0:3 | 1:12 | 2:Locked | 3:Locked | 4:Locked | 5:Locked", text);
            Assert.Contains("fish rank (10-30 cm): 20 cm 0, 25 cm 1, 27 cm 3, 29.5 cm 3, 12 cm 3; 12 cm on the large side only: 0", text);
        }

        [Fact]
        public void WishListOutputPageListsEveryEntryAndSortsPotionsBeforeCollectibles()
        {
            var text = Run("wishlistoutput");
            Assert.Contains("opened (4/20): Vase x1, Lamp x2, HealPotion x3, SleepPotion x1", text);
            Assert.Contains("sort RegisterDescending: Vase x1, HealPotion x3, Lamp x2, SleepPotion x1", text);
            Assert.Contains("sort OutputItemTypeAscending: HealPotion x3, SleepPotion x1, Vase x1, Lamp x2", text);
        }

        [Fact]
        public void WishListIngredientsSumExpandCraftedOnesTakeOffHeldAndSortByTheme()
        {
            var text = Run("wishlistingredients");
            // Two cakes and a cookie need 5 flour. With 1 held, the Ingredient page expands the
            // other 4 into Wheat 12 and Salt 4, which is 3 wheat and 1 salt each. With 11 held no
            // flour is missing, so Wheat and Salt fall to 0/0.
            Assert.Contains("Ingredient, cake x2 + cookie x1, 1 flour held (4 rows): Wheat 0/12, Sugar 0/1, Salt 0/4, Egg 0/2", text);
            Assert.Contains("sort sortThemAscendingMessage: Wheat 0/12, Egg 0/2, Salt 0/4, Sugar 0/1", text);
            Assert.Contains("Manufactured, cake x2 + cookie x1, 1 flour held (3 rows): Sugar 0/1, Flour 1/5, Egg 0/2", text);
            Assert.Contains("sort sortThemAscendingMessage: Flour 1/5, Egg 0/2, Sugar 0/1", text);
            Assert.Contains("11 flour held: Sugar 0/1, Salt 0/0, Egg 0/2, Wheat 0/0", text);
        }

        [Fact]
        public void WrappingGridGoesToTheColumnsLastItemSkippingAPartialLastRow()
        {
            ItemGridJob.Setup(wrapRows: true);
            ItemGridJob.Grid.SetItemStacks(ItemGridJob.Bag.MainItemCollection.GetAllItemStacks());
            EventSystem.current.SetSelectedGameObject(ItemGridJob.View.gameObject);
            // 5 stacks in 3 columns: column 0 holds 0 and 3, column 1 holds 1 and 4, column 2 only 2.
            Assert.StartsWith("Up -> 3 ", ItemGridJob.Move(MoveDirection.Up));
            Assert.StartsWith("Down -> 0 ", ItemGridJob.Move(MoveDirection.Down));
            Assert.StartsWith("Right -> 1 ", ItemGridJob.Move(MoveDirection.Right));
            Assert.StartsWith("Up -> 4 ", ItemGridJob.Move(MoveDirection.Up));
            // Right from 4 stays at 4, because slot 5 holds no stack. Down from the last row wraps
            // to 1 at the top of column 1.
            Assert.StartsWith("Right -> 4 ", ItemGridJob.Move(MoveDirection.Right));
            Assert.StartsWith("Down -> 1 ", ItemGridJob.Move(MoveDirection.Down));
            Assert.StartsWith("Right -> 2 ", ItemGridJob.Move(MoveDirection.Right));
            // Up from 2 stays at 2, since column 2 holds only that item.
            Assert.StartsWith("Up -> 2 ", ItemGridJob.Move(MoveDirection.Up));
        }

        [Fact]
        public void WishListPageOpensWithoutTheEntryWhoseRecipeIsGoneAndSwitchesPages()
        {
            var text = Run("wishlistpage");
            Assert.Contains("opened: map UI.WishList, page Ingredient: Nettle 4, Moss 2\nsorted (sortThemAscendingMessage): Moss 2, Nettle 4", text);
            Assert.Contains("page OutputItem: TonicPotion_Name x2, DreamPotion_Name x1", text);
            Assert.Contains("closed: map Playing", text);
            Assert.Contains("HUD hidden while opening: box x 0, key guide False", text);
        }

        [Fact]
        public void ShrinkingTheGridKeepsTheCursorOnItsLastItem()
        {
            ItemGridJob.Setup();
            var stacks = ItemGridJob.Bag.MainItemCollection.GetAllItemStacks();
            ItemGridJob.Grid.SetItemStacks(stacks);
            EventSystem.current.SetSelectedGameObject(ItemGridJob.View.gameObject);
            ItemGridJob.Move(MoveDirection.Down);
            Assert.StartsWith("Right -> 4 ", ItemGridJob.Move(MoveDirection.Right));
            // The cursor was on 4. With only two stacks left it settles on 1, the new last item,
            // Plum.
            ItemGridJob.Grid.SetItemStacks(System.Linq.Enumerable.Take(stacks, 2));
            Assert.StartsWith("None -> 1 (Plum,", ItemGridJob.Move(MoveDirection.None));
        }

        [Fact]
        public void WorkbenchItemDetailShowsItsPropAndLevelAndHidesForOtherItems()
        {
            var text = Run("workbenchinfo");
            Assert.Contains("Kneader: workbench info: Bakery / Kneaders, Lv. 3, high speed True, more per batch False, no options False\nRye: no workbench info", text);
        }
    }
}
