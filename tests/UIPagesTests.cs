/*
 * Tests the inventory-style pages: storage box, legacy inventory, fish and item encyclopedias, the
 * NPC quest page, the building catalog and input settings. Text tests run a job, sometimes with a
 * script of command lines read from the reader (right, wait N, catch N, open X, click X and so
 * on). They then look for the report the job prints after each command, prefixed with that
 * command. Direct tests call a job's Setup and open the page through IUIController.Open. They run
 * two player-loop frames so the page can fill its views, then drive it with helpers such as
 * StorageBoxJob.Submit and compare a summary string.
 */
using System.IO;
using System.Linq;
using UnityEngine.EventSystems;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class UIPagesTests
    {
        /// <summary>
        /// Carriage returns are stripped, so fragments written with \n match whatever line ending
        /// the job writes.
        /// </summary>
        static string Run(string job)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(""), output));
            return output.ToString().Replace("\r", "");
        }

        [Fact]
        public void StorageBoxInsertsOneAllOrSomeIntoTheSelectedTab()
        {
            var text = Run("storagebox");
            // Opening switches to the page's own action map, pauses gameplay input and puts focus
            // on the bag side.
            Assert.Contains("opened: True, map UI.ItemStorageBox, input paused True, focus Bag", text);
            // "Insert one" takes a single apple out of the first stack, leaving 9 there and 1 in
            // the box. "Insert all" then moves those 9, bringing that box stack to 10.
            Assert.Contains("insert one: bag [Apple 9, Gem 3, Apple 8], box [Apple 1] / [] [put in, inserted 1 Apple]", text);
            Assert.Contains("insert all: bag [Gem 3, Apple 8], box [Apple 10] / [] [put in, inserted 9 Apple]", text);
            // Two of the three gems go into the second tab, which is the one selected at that
            // point. The tabs are separated by " / ".
            Assert.Contains("insert 2 gems: bag [Gem 1, Apple 8], box [Apple 10] / [Gem 2]", text);
            // Once the box has no room left in its first stack of 10, the apples from the bag
            // start a second box stack.
            Assert.Contains("insert all into the full tab: bag [Apple 3, Gem 1], box [Apple 10, Apple 10] / [Gem 2]", text);
            Assert.Contains("closed: False, map Gameplay, input paused False [closed]", text);
        }
    
        [Fact]
        public void LegacyInventoryOpensTooltipsArrangesSlotsAndPicks()
        {
            var text = Run("legacyinventory");
            Assert.Contains("opened: True, map UI.Inventory, slots [Apple 4, Gem 2, -, -]", text);
            // Submitting a slot opens a tooltip with three options.
            Assert.Contains("submit the apples: tooltip [Information, SlotArrange, Cancel]", text);
            // Choosing Information closes the tooltip and opens the details view.
            Assert.Contains("information: no tooltip, details open True", text);
            // Arrange mode moves the apples from slot 0 onto slot 2 and reports a swap.
            Assert.Contains("arrange the apples onto slot 2: [-, Gem 2, Apple 4, -] [slots swapped]", text);
            Assert.Contains("picker: [-, Gem 2, Apple 4 (disabled), -]", text);
            // The picker shows the apples as disabled, so picking them is refused. Picking the
            // gems succeeds and closes the inventory.
            Assert.Contains("pick the apples, then the gems: [refused, picked Gem 2], open False", text);
        }
    
        [Fact]
        public void FishEncyclopediaListsUnlockedThemesAndUncaughtFish()
        {
            var text = Run("fishencyclopedia");
            // The list is still empty on the frame the page opens and fills on the next one. This
            // is why the direct tests run frames after opening a page.
            Assert.Contains("opened, same frame: 0 rows\nnext frame: category Unknown (all) of 3, 2 rows, detail Carp_Name", text);
            // The theme key cycles GreenForest, RainbowForest and back to all. A fish not yet
            // caught shows ??? in the detail.
            Assert.Contains("theme key: category GreenForest of 3, 1 rows, detail Carp_Name\ntheme key: category RainbowForest of 3, 1 rows, detail ???\n" +
                "theme key: category Unknown (all) of 3, 2 rows", text);
        }
    
        [Fact]
        public void NpcQuestPageOpensFromTheSequencerAndResumesTheDialogue()
        {
            var text = Run("npcquestpage");
            // The sequencer opens the page and pauses the dialogue. Closing the page resumes it,
            // and the page can then be opened again.
            Assert.Contains("page: A Cake for Anna In progress; selected selectionButtonView, map UI.IndividualNPCQuest, dialogue paused True", text);
            Assert.Contains("closed: closed; map Gameplay, dialogue paused False\nopened again: A Cake for Anna In progress\n", text);
        }
    
        [Fact]
        public void NpcQuestPageMarksTheAcceptedPotionDeliveriesOnTheThemeButtonWhichOpensThem()
        {
            var output = new StringWriter();
            // The "diane" argument picks a different setup. Its input presses enter and waits a
            // second before the page is read.
            Assert.Equal(0, Jobs.Run("npcquestpage", new[] { "diane" }, new StringReader("enter\nwait 1\n"), output));
            Assert.Contains("page: Green Forest; progress marks: MarkInProgress none; selected selectionButtonView", output.ToString());
            // Once the theme button is entered, the accepted potion delivery shows under the theme
            // as in progress.
            Assert.Contains("page: Green Forest | In progress Green Potions; progress marks: MarkInProgress none", output.ToString());
        }

        [Fact]
        public void CatalogListsThePropsOfTheFilteredThemesAndHandsThemToTheRoom()
        {
            var text = Run("catalog");
            // Slots are printed as three rows of four, separated by " / ".
            Assert.Contains("opened: True, map UI.GridBuildingCatalog; slots [Table 0/1, Vase 0/1, Rug 0/1, Clock 0/1 / Oak 0/1, -, -, - / -, -, -, -]", text);
            // Filtering on the sea theme leaves only the clock and moves it to the first slot.
            Assert.Contains("filter on the sea theme: slots [Clock 0/1, -, -, - / -, -, -, - / -, -, -, -]", text);
            // Submitting a floor such as Oak applies it at once: the page stays open, nothing is
            // held and nothing is placed.
            Assert.Contains("submit Oak: slots [Table 0/1, Vase 0/1, Rug 0/1, Clock 0/1 / Oak 1/1, -, -, - / -, -, -, -]; cursor 0,0 Normal, holding nothing; placed: none; floor Oak", text);
            // Submitting a prop such as Table puts it on the grid cursor, which switches to
            // Holding.
            Assert.Contains("submit Table: open True; cursor 0,0 Holding, holding Table Front", text);
            Assert.Contains("closed: False, map Playing.GridBuilding", text);
        }

        [Fact]
        public void CatalogShowsTheSelectedSlotsNameAndHidesItOverAnEmptySlot()
        {
            var output = new StringWriter();
            // In the "keys" setup each command is followed by "name", which reports the label.
            // Right moves from slot 0 to 1. Down adds a row of four and lands on the empty slot 5,
            // which hides the label. Left then reaches slot 4, Oak.
            Assert.Equal(0, Jobs.Run("catalog", new[] { "keys" }, new StringReader("right\nname\ndown\nname\nleft\nname\n"), output));
            Assert.Contains("selected slot 1, name shown 'Vase_Name' over slot 1\nselected slot 5, no name shown\nselected slot 4, name shown 'Oak_Name' over slot 4", output.ToString().Replace("\r", ""));
        }

        [Fact]
        public void InputSettingsRebindsAKeyAndSavesItOnClose()
        {
            var text = Run("inputsettings");
            Assert.Contains("opened: map UI, 1 group(s), 2 entries", text);
            // Rebinding only changes a draft: the live binding stays on enter until the page is
            // saved.
            Assert.Contains("rebind UI/Submit to q: draft True, waiting for a key False, UI/Submit on <Keyboard>/enter", text);
            // Cancelling with a draft pending asks whether to save, and the page stays open.
            Assert.Contains("cancel key: save popup True, page open True", text);
            Assert.Contains("save: page open False, draft False, UI/Submit on <Keyboard>/q", text);
        }

        [Fact]
        public void EncyclopediaBookTurnsUnlockedPagesAndStepsThroughVisibleCategories()
        {
            var text = Run("encyclopediabook");
            Assert.Contains("opened: category 0 page 0: Slime_Name | SlimeDrop_Name | Slime_Height | Slime_Weight | null | 0 | 1 | / | - | <mspace=0.6em>-1-</mspace> | <mspace=0.6em>-2-</mspace>, tabs [Creature, Consumable, Candy]", text);
            // Right skips the locked bat page and stays on the slime.
            Assert.Contains("right (the rainbow forest's bat is locked): category 0 page 0: Slime_Name", text);
            Assert.Contains("rainbow forest unlocked, reopened, right: category 0 page 1: Bat_Name | BatDrop_Name | Bat_Height | Bat_Weight | <mspace=0.6em>-3-</mspace> | <mspace=0.6em>-4-</mspace>\n", text);
            // The potion's page lists the berry ingredient and the amount needed.
            Assert.Contains("down: category 1 page 0: SpeedPotion_Name | Berry_Name | x 2\ndown: category 2 page 0: RainbowCandy_Name", text);
            // With the recipe tab hidden, moving down from the candy category wraps back to the
            // creature category.
            Assert.Contains("down (the recipe tab is hidden until a recipe is used): category 0 page 1: Bat_Name", text);
        }

        // A page the content holds before the encyclopedia has stored its data (it reloads the content at the next scene load).
        [Fact]
        public void EncyclopediaBookOpensWhileACategoryHoldsAnEntryWithNoDataYet()
        {
            EncyclopediaBookJob.Setup();
            var contents = Encyclopedia.ContentData.Contents;
            // The Mushroom page has an empty task container, and the encyclopedia holds no record
            // for it yet.
            contents[0].Pages = contents[0].Pages.Append(Rows.Asset<CreatureInfo>("Mushroom", "ID", "Mushroom",
                "_taskContainer", new TaskContainer<EncyclopediaTask>())).ToArray();
            Encyclopedia.UnlockOrCountUp("Slime");
            ((IUIController)EncyclopediaBookJob.Book).Open(null);
            Assert.True(EncyclopediaBookJob.Book.IsOpened);
            // Opening must still land on the first category and page.
            Assert.Equal((0, 0), (EncyclopediaBookJob.Book.CurrentCategoryIndex, EncyclopediaBookJob.Book.CurrentPageIndex));
            ((IUIController)EncyclopediaBookJob.Book).Close();
        }

        [Fact]
        public void EncyclopediaBookTakesKeysAndStampsTheTaskTierAsItRanksUp()
        {
            var output = new StringWriter();
            // The script moves between pages, catches slimes in two batches, reopens by ID and
            // finally asks for an ID that does not exist.
            var lines = "right\nwait 5\nleft\ncatch 3\nclose\nopen Slime\ncatch 5\nclose\nopen Slime\nwait 4\ndown\nclose\nopen SpeedPotion\nclose\nopen Slime\nopen Nobody\n";
            Assert.Equal(0, Jobs.Run("encyclopediabook", new string[0], new StringReader(lines), output));
            var text = output.ToString().Replace("\r", "");
            const string slime = "Slime_Name | SlimeDrop_Name | Slime_Height | Slime_Weight | null | ";
            Assert.Contains("opened: category 0 page 0: " + slime + "0 | 1 | / | - |", text);
            Assert.Contains("right: category 0 page 1: Bat_Name | BatDrop_Name | Bat_Height | Bat_Weight | <mspace", text);
            Assert.Contains("left: category 0 page 0: Slime_Name", text);
            // After catching 3 slimes, the reopened page shows 3 and tier B.
            Assert.Contains("close: closed\nopen Slime: category 0 page 0: " + slime + "3 | 5 | / | B |", text);
            // After 5 more, 8 in total, it shows 8 and tier S.
            Assert.Contains("open Slime: category 0 page 0: " + slime + "8 | 8 | / | S |", text);
            Assert.Contains("down: category 1 page 0: SpeedPotion_Name | Berry_Name | x 2\n", text);
            Assert.Contains("close: closed\nopen SpeedPotion: category 1 page 0: SpeedPotion_Name | Berry_Name | x 2\nclose: closed\nopen Slime: category 0 page 0: " + slime + "8 | 8 | / | S |", text);
            // An unknown ID is refused with a message rather than opening the book.
            Assert.Contains("open Nobody: refused, no 'Nobody'", text);
        }

        [Fact]
        public void EncyclopediaDebugDrawerRanksUpAndUnlocksOnlyWithTheCheatsOn()
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run("encyclopediabook", new string[0], new StringReader("f2\ncheats\nf2\nclick Rank up\nclick Creature\nclick Unlock\nclick Potion\nclick Candy\nclick +\nclick Consumable\n"), output));
            var text = output.ToString().Replace("\r", "");
            // Before cheats are turned on, f2 leaves the debug drawer hidden.
            Assert.Contains("f2: drawer hidden, Slime: UnlockCompletely, count 1, tier -\n", text);
            // With cheats on, Rank up moves the slime to tier C, and the open book page shows it
            // at once.
            Assert.Contains("click Rank up: drawer shown, Slime: UnlockCompletely, count 1, tier C\nclick Rank up: category 0 page 0: Slime_Name | SlimeDrop_Name | Slime_Height | Slime_Weight | null | 1 | 3 | / | C |", text);
            Assert.Contains("click Creature: drawer shown, HealPotion: Lock,", text);
            Assert.Contains("click Unlock: drawer shown, HealPotion: Unlock,", text);
            Assert.Contains("click Potion: drawer shown, RainbowCandy: Lock, count 0, tier -\n", text);
            // The category buttons change which entry the drawer shows, and "+" raises the
            // potion's use count from 3 to 4.
            Assert.Contains("click Candy: drawer shown, SpeedPotion: Unlock, count 0, tier -, uses 3\n", text);
            Assert.Contains("click +: drawer shown, SpeedPotion: Unlock, count 0, tier -, uses 4\n", text);
            Assert.Contains("click Consumable: drawer shown, Slime: UnlockCompletely, count 1, tier C\n", text);
            // The job must leave the cheat switch off when it ends, because the switch is static
            // and later tests would otherwise see it on.
            Assert.False(Cheat.CheatController.Enable);
        }

        [Fact]
        public void EncyclopediaRemotePageListsTheThemeOfTheCategoryAndPutsAnUnlockedRecipeButNoCreatureOnTheWishList()
        {
            var output = new StringWriter();
            // r opens the remote page for the book's current category and its theme. f toggles the
            // selected entry on the wish list, down and right move the selection and change the
            // theme, and esc closes the page.
            var lines = "r\nwait 1\nf\ndown\nf\nright\nesc\nwait 1\nr\nwait 1\nesc\nwait 1\ndown\nr\nwait 1\nf\nf\nesc\nwait 1\n";
            Assert.Equal(0, Jobs.Run("encyclopediabook", new[] { "remote" }, new StringReader(lines), output));
            var text = output.ToString().Replace("\r", "");
            Assert.Contains("\nr: book category 0 page 0; remote page GreenForest Creature: > Slime_Name rank 0, Mushroom_Name (undiscovered); wish list []\n", text);
            Assert.Contains("\nf: book category 0 page 0; remote page GreenForest Creature: > Slime_Name rank 0, Mushroom_Name (undiscovered); wish list []\n", text);
            // f on creatures, discovered or not, leaves the wish list empty.
            Assert.Contains("\nf: book category 0 page 0; remote page GreenForest Creature: Slime_Name rank 0, > Mushroom_Name (undiscovered); wish list []\n", text);
            Assert.Contains("\nright: book category 0 page 0; remote page RainbowForest Creature: > Bat_Name (undiscovered); wish list []\n", text);
            Assert.Contains("\nesc: book category 0 page 0; remote page closed; wish list []\nwait 1: book category 0 page 0; remote page closed; wish list []\n" +
                "r: book category 0 page 0; remote page GreenForest Creature: > Slime_Name rank 0,", text);
            // On the consumable category, f puts the unlocked SpeedPotion on the wish list and a
            // second f takes it off.
            Assert.Contains("\nr: book category 1 page 0; remote page GreenForest Consumable: > SpeedPotion_Name rank 0; wish list []\n" +
                "wait 1: book category 1 page 0; remote page GreenForest Consumable: > SpeedPotion_Name rank 0; wish list []\n" +
                "f: book category 1 page 0; remote page GreenForest Consumable: > SpeedPotion_Name rank 0; wish list [SpeedPotion]\n" +
                "f: book category 1 page 0; remote page GreenForest Consumable: > SpeedPotion_Name rank 0; wish list []\n" +
                "esc: book category 1 page 0; remote page closed; wish list []\n", text);
        }

        [Fact]
        public void StorageTooltipOffersNoQuantityForOneItemAndTabsStayWhileTheMenuHasTheFocus()
        {
            StorageBoxJob.Setup();
            // The only item in the bag is a single gem, so a quantity choice makes no sense.
            InventoryUtility.AddItem(StorageBoxJob.Bag, ItemsJob.Info(ItemsJob.Gem, 1));
            ((IUIController)StorageBoxJob.Controller).Open(new ItemStorageBoxUIData(StorageBoxJob.Bag, StorageBoxJob.Box, null, null, null, null));
            UnityEngine.PlayerLoopRunner.RunFrames(2);
            var bagSlot = StorageBoxJob.UI.GetComponentInChildren<SingleItemCollectionInventoryView>().transform.Find("Slots").GetChild(0).gameObject;
            StorageBoxJob.Submit(bagSlot);
            var items = StorageBoxJob.Controller.transform.Find("Tooltip/Items");
            // Only the two insert options may be interactable. Cancel is excluded because it is
            // always offered.
            Assert.Equal(new[] { "ItemStorageBoxInsert", "ItemStorageBoxInsertSingle" },
                items.Cast<UnityEngine.Transform>().Where(t => t.TryGetComponent<SelectableUiElement>(out var e) && e.interactable && t.name != "Cancel").Select(t => t.name).ToArray());
            EventSystem.current.SetSelectedGameObject(items.Find("ItemStorageBoxInsert").gameObject);
            // Paging while the tooltip button holds the focus must not switch tabs, so the gem
            // still lands in the first tab.
            StorageBoxJob.UI.MoveToNextPage();
            StorageBoxJob.Submit(items.Find("ItemStorageBoxInsert").gameObject);
            ((IUIController)StorageBoxJob.Controller).Close();
            Assert.Equal("bag [], box [Gem 1] / []", StorageBoxJob.Counts());
        }

        [Fact]
        public void LegacyInventoryRefusesSlotArrangingWhenTheCallerLocksIt()
        {
            LegacyInventoryJob.Setup();
            InventoryUtility.AddItem(LegacyInventoryJob.Bag, ItemsJob.Info(ItemsJob.Apple, 4));
            ((IUIController)LegacyInventoryJob.Controller).Open(new InventoryUIData { LockItemSlotSwap = true });
            UnityEngine.PlayerLoopRunner.RunFrames(2);
            var slots = LegacyInventoryJob.UI.InventoryItemSlotMenu.transform.Find("Slots");
            StorageBoxJob.Submit(slots.GetChild(0).gameObject);
            LegacyInventoryJob.Controller.SetSlotArrangeMode();
            StorageBoxJob.Submit(slots.GetChild(2).gameObject);
            UnityEngine.PlayerLoopRunner.RunFrames(2);
            // Two cancels back out of arrange mode and then the tooltip before the window is read.
            LegacyInventoryJob.Controller.Cancel();
            LegacyInventoryJob.Controller.Cancel();
            Assert.Equal("Apple 4, -, -, -", LegacyInventoryJob.Window());
        }

        [Fact]
        public void FishOfALockedThemeStayOutOfTheAllList()
        {
            FishEncyclopediaJob.Setup();
            // Moving the eel to a theme that has not been unlocked removes it from the all list,
            // leaving 1 row.
            Player.Rows.Set(FishingJob.Eel, "_themeType", LevelTheme.LevelThemeType.StarSeaCave);
            FishEncyclopediaJob.Area.OnOpen();
            UnityEngine.PlayerLoopRunner.RunFrames(2);
            Assert.Equal("category Unknown (all) of 3, 1 rows, detail ???", FishEncyclopediaJob.Shown());
        }
    }
}
