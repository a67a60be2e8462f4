/*
 * Checks recipe crafting on the collectibles job's shared setup. The first fact runs the job and
 * reads its report, which covers registering a recipe, crafting, the Lua counts, saving and
 * loading, and the input effect while crafting. The second fact stocks the player bag by hand to
 * show how room for the crafted item is counted. Money is read in witch money throughout.
 */
using System.IO;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.Core.CollectiblesCraftingSystem;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class CraftingTests
    {
        [Fact]
        public void RecipeItemRegistersTheRecipeAndACraftSpendsIngredientsAndMoney()
        {
            var output = new StringWriter();
            // Runs the job with no arguments and empty input, and requires exit code 0 before
            // reading the report.
            Assert.Equal(0, Jobs.Run("collectibles", new string[0], new StringReader(""), output));
            var text = output.ToString();
            Assert.Contains("can craft before registering: False", text);
            Assert.Contains("recipe items of craftable outputs (pool rule): ChairRecipe", text);
            // A second registration of the same recipe returns False. The balances printed here
            // are the base for the craft line below, where wood drops from 5 to 2 and money from
            // 80 to 30, so one chair costs 3 wood and 50 money.
            Assert.Contains("register: True, again: False; recipe items 1, wood 5, chairs 0, money 80", text);
            Assert.Contains("Lua GetRegisteredGridBuildingPropCraftingRecipeCount() = 1", text);
            Assert.Contains("conversation's Lua: unlocked: furniture false, broomstick true, skin false; recipes: furniture 1, broomstick 0, skin 0", text);
            Assert.Contains("craft: True (Chair); recipe items 1, wood 2, chairs 1, money 30", text);
            // With 2 wood and 30 money left, both are short of 3 and 50, so the next craft fails
            // and the craft count stays at 1.
            Assert.Contains("craft again: False (wood and money short); crafted 1 time(s)", text);
            // A new session forgets the registration; loading brings back both the registration
            // and the craft count.
            Assert.Contains("after a new session: registered False; loaded: registered True, crafted 1", text);
            // While crafting, speed is 0 and Move and interaction are off, but Accelerate stays
            // enabled. Holding accelerate raises the speed to 1.5, and after the craft Move,
            // interaction and a speed of 1 return.
            Assert.Contains("crafting effect: interactable False, Move enabled False, Accelerate enabled True, speed 0; " +
                "accelerate pressed: interactable False, Move enabled False, Accelerate enabled True, speed 1.5; after: interactable True, Move enabled True, Accelerate enabled True, speed 1", text);
        }

        [Fact]
        public void ACraftNeedsRoomForItsOutputCountingTheStacksItsIngredientsEmpty()
        {
            CollectiblesJob.Setup();
            var bag = InventoryUtility.PlayerInventory;
            // Wraps a newly created item of the given definition with an amount, so each AddItem
            // gets a fresh item.
            ItemInfo Info(ItemDefinition definition, int amount) => new ItemInfo(InventorySystemManager.CreateItem(definition), amount);
            // Two recipe items, five wood and 80 witch money: enough wood and money for one chair
            // at 3 wood and 50 money.
            InventoryUtility.AddItem(bag, Info(CollectiblesJob.ChairRecipe, 2));
            InventoryUtility.AddItem(bag, Info(CollectiblesJob.Wood, 5));
            InventoryUtility.PlayerCurrencyOwner.AddCurrency(InventorySystemManager.GetCurrency(InventoryUtility.CURRENCY_NAME_WITCH_MONEY), 80);
            // The recipe must be registered before TryCraft will accept it.
            Assert.True(CollectiblesCraftingSystemManager.TryRegisterRecipe(Info(CollectiblesJob.ChairRecipe, 1)));
            foreach (var name in new[] { "Stone", "Shell" })
            {
                // Each filler is a new definition in wood's category and is registered before use,
                // so it takes a bag stack of its own.
                var filler = ItemDefinition.Create(name, CollectiblesJob.Wood.Category);
                InventorySystemManager.RegisterItemDefinition(filler);
                InventoryUtility.AddItem(bag, Info(filler, 1));
            }
            // Four stacks taken (recipe item, wood, stone, shell): five wood keep their stack after the craft, so the chair has no room.
            Assert.False(CollectiblesCraftingSystemManager.TryCraft(CollectiblesJob.Recipe, out var refused));
            // A refused craft hands back no item.
            Assert.Null(refused);
            // A craft refused for lack of room spends nothing: wood stays at 5 and money at 80.
            Assert.Equal((5, 80), (InventoryUtility.GetItemCount(bag, CollectiblesJob.Wood), InventoryUtility.GetCurrency(InventoryUtility.CURRENCY_NAME_WITCH_MONEY)));
            // Exactly the three wood the recipe takes: their stack empties, and the chair goes there.
            InventoryUtility.RemoveItem(bag, new ItemInfo(CollectiblesJob.Wood, 2));
            // With only three wood left, the craft now has room.
            Assert.True(CollectiblesCraftingSystemManager.TryCraft(CollectiblesJob.Recipe, out var crafted));
            // Wood 3 − 3 = 0, one chair, and money 80 − 50 = 30.
            Assert.Equal((0, 1, 30), (InventoryUtility.GetItemCount(bag, CollectiblesJob.Wood), InventoryUtility.GetItemCount(bag, CollectiblesJob.Chair),
                InventoryUtility.GetCurrency(InventoryUtility.CURRENCY_NAME_WITCH_MONEY)));
        }
    }
}
