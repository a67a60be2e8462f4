/*
 * Runs the game's named console jobs and direct inventory calls, then checks their printed lines
 * and return values for item adding and removing, currency, button mashing, potions, equipping,
 * tile layers, item pools, item actions, drops and delivery-list text. Most tests go through Run,
 * which needs the job to exit with 0 and hands back everything it wrote. The rest call
 * ItemsJob.Setup first so each test starts from a fresh bag. Then they call InventoryUtility
 * directly. Expected lines end in "\n", so each Contains check matches a whole printed line.
 */
using System.IO;
using GameplayIngredients;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.Player;
using TalviNex.StatsAndAchievement;
using UnityEngine;
using Xunit;

namespace TalviNex.Tests
{
    public class ItemTests
    {
        /// <summary>
        /// Gives the job no arguments and empty input, so only its own setup drives the output. A
        /// non-zero exit code fails the test before any text is checked.
        /// </summary>
        static string Run(string job)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(""), output));
            return output.ToString();
        }

        [Fact]
        public void ItemsAndCurrencyAreAddedRemovedAndCountedWithinStackSizes()
        {
            // The expected lines trace one apple stack. Only 20 of 25 apples can be added, and 12
            // are actually added. Removing 5 leaves 12 - 5 = 7, and picking 2 up makes 7 + 2 = 9.
            // The same pickup also shows a toast and raises one 'Add_Apple' message. For Gem, a
            // story item that cannot fit adds nothing, and its pickup stays in the world.
            var text = Run("items");
            Assert.Contains("can add 25 Apple: 20\n", text);
            Assert.Contains("added 12 Apple: 12; Apple 12\n", text);
            Assert.Contains("Gem fits: 0; added 0; Gem 0\n", text);
            Assert.Contains("story item of 4 Gem when full: Gem 0, pickup kept True\n", text);
            Assert.Contains("removed 5 Apple: Apple 7; story item of 4 Gem: Gem 0, pickup kept True\n", text);
            Assert.Contains("money 4500, witch money 30, ritoring 0\n", text);
            Assert.Contains("2 Apple picked up: Apple 9, toast 'Apple x 2', 'Add_Apple' heard 1\n", text);
        }

        /// <summary>
        /// Added starts at -1, so a test can tell a call of Execute that reported 0 apart from no
        /// call at all. CancelAddItemIfFailed returning true asks for the add to be dropped whole
        /// when it cannot all fit.
        /// </summary>
        class AllOrNothing : IAddItemFailsafe
        {
            public int Added = -1;
            public bool CancelAddItemIfFailed => true;
            public void Execute(Inventory inventory, ItemInfo itemInfo, int addedCount, InventoryUtility.NotificationType notification, bool sendMessage) => Added = addedCount;
        }

        [Fact]
        public void AFailsafeThatCancelsAddsNothingUnlessAllFitsAndRunsEitherWay()
        {
            // With this setup, 11 apples do not all fit, so nothing is added and the failsafe
            // still runs, reporting 0. Then 10 apples fit, so all 10 are added and reported. A
            // null inventory is passed to both the add and the count, and the counts show they
            // reach the same inventory.
            ItemsJob.Setup(1);
            var failsafe = new AllOrNothing();
            InventoryUtility.AddItemWithFailsafe(null, ItemsJob.Info(ItemsJob.Apple, 11), failsafe);
            Assert.Equal(0, failsafe.Added);
            Assert.Equal(0, InventoryUtility.GetItemCount(null, ItemsJob.Apple));
            InventoryUtility.AddItemWithFailsafe(null, ItemsJob.Info(ItemsJob.Apple, 10), failsafe);
            Assert.Equal(10, failsafe.Added);
            Assert.Equal(10, InventoryUtility.GetItemCount(null, ItemsJob.Apple));
        }

        [Fact]
        public void GivingAllItemsKeepsWithTheGiverWhatFitsAloneButNotBesideTheRest()
        {
            // The chest is a separate inventory holding 5 apples and 2 gems, given into the bag
            // from Setup(1). GiveAllItems returns false because not everything moves. The summed
            // counts over both inventories check that nothing is lost or duplicated on the way: 5
            // apples and 2 gems in total.
            var bag = ItemsJob.Setup(1).MainItemCollection;
            var chest = new GameObject("Chest").AddComponent<Inventory>();
            InventoryUtility.AddItem(chest, ItemsJob.Info(ItemsJob.Apple, 5));
            InventoryUtility.AddItem(chest, ItemsJob.Info(ItemsJob.Gem, 2));
            Assert.False(InventoryUtility.GiveAllItems(chest.MainItemCollection, bag));
            Assert.Equal(5, InventoryUtility.GetItemCount(null, ItemsJob.Apple) + InventoryUtility.GetItemCount(chest, ItemsJob.Apple));
            Assert.Equal(2, InventoryUtility.GetItemCount(null, ItemsJob.Gem) + InventoryUtility.GetItemCount(chest, ItemsJob.Gem));
        }

        [Fact]
        public void MoneyOfTenThousandUnlocksBothGoldAchievementsAndWitchMoneyItsOwn()
        {
            // DeleteAll clears stored preferences, so values left by earlier tests cannot decide
            // these checks.
            ItemsJob.Setup();
            PlayerPrefs.DeleteAll();
            var achievements = Manager.Get<StatsAndAchievementManager>();
            // 4999 stays below the 5000 threshold. Adding 5001 brings the total to 10000, which
            // unlocks both gold achievements in one step. Witch money of 5000 reaches only its own
            // 5000 achievement, not the 10000 one.
            InventoryUtility.GiveMoney(4999);
            Assert.False(achievements.IsAchieved("ACH_HAVE_GOLD_5000"));
            InventoryUtility.GiveMoney(5001);
            Assert.True(achievements.IsAchieved("ACH_HAVE_GOLD_5000"));
            Assert.True(achievements.IsAchieved("ACH_HAVE_GOLD_10000"));
            InventoryUtility.GiveWitchMoney(5000);
            Assert.True(achievements.IsAchieved("ACH_HAVE_LUNACOIN_5000"));
            Assert.False(achievements.IsAchieved("ACH_HAVE_LUNACOIN_10000"));
        }

        [Fact]
        public void MashingInTurnFillsTheGaugeToSuccessAndIgnoresPressesOutOfTurn()
        {
            var text = Run("buttonmashing");
            // Carriage returns are stripped so the check holds whatever line endings the output
            // uses. From 40, each in-turn press adds about 20 while the gauge drains a little. A
            // repeated key is ignored, so the gauge only drains: 59.8 to 59.7, then 79.5 to 79.3.
            // At 99.2 success is reached, and after that a press leaves the gauge at 100 with
            // mashing off.
            Assert.Contains("start: 40, mashing True\na: 59.8, mashing True\na: 59.7, mashing True\nd: 79.5, mashing True\nd: 79.3, mashing True\na: 99.2, mashing True\nsuccess\nd: 100, mashing False\n", text.Replace("\r", ""));
            Assert.Contains("before: gauge shown False, fill 1\n", text);
            Assert.Contains("after the first key: gauge shown True, fill 0.6; at the end: gauge shown False, fill 1", text);
        }

        [Fact]
        public void APotionDrunkIsTakenFromItsStackAndOneThrownBurstsIntoItsProductAtTheTarget()
        {
            var text = Run("potions");
            // Drinking takes one potion from the stack and applies its status to the drinker. The
            // thrown bottle is part way at 0.5 s and has burst by 1.5 s, leaving the product at x
            // 3. The slime is hit twice but receives the effect once, and the player gets nothing.
            // A wall at x 2 shortens the aim line and moves the marker.
            Assert.Contains("drank one: SlimePotion 2; on the drinker: Stun(Potion SlimePotion)\n", text);
            Assert.Contains("after 0.5 s: bottle at x 1.5\n", text);
            Assert.Contains("after 1.5 s: bottle gone True, product at x 3.0\n", text);
            Assert.Contains("burst on the slime (twice) and the player: slime Stun(Potion SlimePotion), received 1; player []\n", text);
            Assert.Contains("aiming: line from x 0.0 to x 3.0, marker at x 3.0\na wall at x 2 in the way: line to x 1.25, marker at x 1.25\n", text);
        }

        [Fact]
        public void EquippingMovesItemsIntoTheirSlotsSwapsBroomsticksAndUnequippingReturnsThem()
        {
            // Equipping FastBroom over Broom puts Broom back in the bag, and the 5 worms stay as
            // bait throughout. Bait cannot be unequipped while the bag is full. Once there is
            // room, all 5 worms return.
            var text = Run("equip");
            Assert.Contains("found: True; is broomstick: True\n", text);
            Assert.Contains("equip Worm True: broomstick Broom, bait 5; bag: Broom 0, FastBroom 1, Worm 0\n", text);
            Assert.Contains("equip FastBroom True: broomstick FastBroom, bait 5; bag: Broom 1, FastBroom 0, Worm 0\n", text);
            Assert.Contains("unequip broomstick True: broomstick none, bait 5; bag: Broom 1, FastBroom 1, Worm 0\n", text);
            Assert.Contains("unequip action: broomstick allowed with no driver False, from a dismounted driver True; bait allowed True\n" +
                "bait unequipped with the bag full: broomstick Broom, bait 5; bag: Broom 0, FastBroom 1, Worm 0\nwith room: broomstick Broom, bait 0; bag: Broom 0, FastBroom 1, Worm 5\n", text);
        }

        [Fact]
        public void TheDoorShowsTheInnerFloorAndTheSecondOuterFloorsTriggerTheOuterShell()
        {
            var text = Run("layers");
            Assert.Contains("through the door: Inside\nup the roof stairs: Walls, Roof\n", text);
        }

        [Fact]
        public void LayeredRuleTilesOnBothFloorsKeepTheirDataWithoutTileFlags()
        {
            // Ground returns its rows directly, so this check needs no job run. Tiles on floor 0
            // and floor 1 report the same data.
            Assert.Equal(new[] { "ground (0, 0, 0): Floor, sprite Floor_0, collider Grid, flags None", "ground (0, 0, 1): Floor, sprite Floor_0, collider Grid, flags None",
                "ground (1, 0, 0): Path, sprite Path_0, collider None, flags LockTransform" }, LayersJob.Ground());
        }

        [Fact]
        public void ThePoolingModuleFiltersEveryDefinitionThroughItsRulesInOrder()
        {
            var text = Run("pooling");
            // Each rule narrows what the one before it kept. Keeping Worm and Apple and then food
            // leaves only Apple.
            Assert.Contains("no rules: Apple, Broom, FastBroom, Gem, Worm\n", text);
            Assert.Contains("broomsticks: Broom, FastBroom\n", text);
            Assert.Contains("Worm and Apple, then food: Apple\n", text);
        }

        [Fact]
        public void FurnitureRulesKeepItemsByTheirPropsThemeRarityAndCategories()
        {
            var text = Run("itempools");
            // Each line applies one furniture rule to the same set of definitions. Leaving out
            // colour variants still keeps LostItem.
            Assert.Contains("theme sea: Shell01Item\n", text);
            Assert.Contains("rarity Uncommon: Chair01Item, Table01Item\n", text);
            Assert.Contains("main category furniture: Chair01Item, Shell01Item\n", text);
            Assert.Contains("sub category tables: Table01Item\n", text);
            Assert.Contains("colour variants left out: Chair01Item, LostItem, Table01Item\n", text);
        }

        [Fact]
        public void TheUseActionRunsTheItemsLuaActionWhichTakesOneFromTheStack()
        {
            var text = Run("itemactions");
            // Only Cookie has a use action. Using it twice takes two cookies from the stack and
            // counts 2 in CookiesEaten.
            Assert.Contains("can use Cookie: True, Apple: False\n", text);
            Assert.Contains("used twice: Cookie 1, CookiesEaten 2\n", text);
        }

        [Fact]
        public void APickupThatDoesNotAllFitDropsTheRestAtThePlayersFeet()
        {
            var text = Run("drops");
            // Of the 15 dropped apples, only 10 fit in the bag. The other 5 are dropped again at
            // the player's feet, at x -1, and are picked up once room has been made.
            Assert.Contains("dropped: 15 Apple at x 2\n", text);
            Assert.Contains("picked up: Apple 10; on the ground: 5 Apple at x -1\n", text);
            Assert.Contains("after making room: Apple 5; on the ground: nothing\n", text);
        }

        [Fact]
        public void AListVariableJoinsItsLocalizedStringsWithItsSeparatorInsideTheText()
        {
            var text = Run("deliverylists");
            // Each list variable is joined with its own separator and placed inside the text.
            // Quantities appear as "N × item".
            Assert.Contains("Bring an apple and a gem to the shop.\n", text);
            Assert.Contains("Wanted: 5 × an apple, 2 × a gem. Pays 100 × coins and 3 × witch coins.\n", text);
        }
    }
}
