using System.IO;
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
            Assert.Equal(0, Jobs.Run("collectibles", new string[0], new StringReader(""), output));
            var text = output.ToString();
            Assert.Contains("can craft before registering: False", text);
            Assert.Contains("register: True, again: False; recipe items 1, wood 5, chairs 0, money 80", text);
            Assert.Contains("Lua GetRegisteredGridBuildingPropCraftingRecipeCount() = 1", text);
            Assert.Contains("craft: True (Chair); recipe items 1, wood 2, chairs 1, money 30", text);
            Assert.Contains("craft again: False (wood and money short); crafted 1 time(s)", text);
            Assert.Contains("after a new session: registered False; loaded: registered True, crafted 1", text);
            Assert.Contains("crafting effect: interactable False, Move enabled False, Accelerate enabled True, speed 0; " +
                "accelerate pressed: interactable False, Move enabled False, Accelerate enabled True, speed 1.5; after: interactable True, Move enabled True, Accelerate enabled True, speed 1", text);
        }
    }
}
