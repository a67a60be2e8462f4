using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class BrewingTests
    {
        [Fact]
        public void BrewsTurnIngredientsIntoPotionsAFailedOneDestroysSomeAndAWrongPickCostsScore()
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run("brewing", new string[0], new StringReader(""), output));
            var text = output.ToString().Replace("Log_InputType, ", "");
            Assert.Contains("auto brew x2 ended: herbs 2, mushrooms 2, slime 1, heal potions 2; pot durability 900; task scores: accumulated 59, perfect brews 0; " +
                "events success HealPotionRecipe score 59 x2; logs Log_EncyclopediaTask, Log_Brewing(score 59, total 2, succeeded True)", text);
            Assert.Contains("auto brew x1 on a worn pot ended: herbs 1, mushrooms 1, slime 1, heal potions 2; pot durability 0; task scores: accumulated 59, perfect brews 0; " +
                "events ; logs Log_Brewing(score 100, total 0, succeeded False)", text);
            Assert.Contains("brew x1 by hand ended: herbs 0, mushrooms 0, slime 1, heal potions 3; pot durability 0; task scores: accumulated 102, perfect brews 0; " +
                "events success HealPotionRecipe score 43 x1; logs Log_EncyclopediaTask, Log_Brewing(score 43, total 1, succeeded True)", text);
        }
    }
}
