using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    /// <summary>The UI framework's prefab parts (110) on the pages nearest them, one case a part.</summary>
    public class UIPartsTests
    {
        static string Run(string job, string input, params string[] args)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, args, new StringReader(input), output));
            return output.ToString().Replace("\r", "");
        }

        [Fact]
        public void HandInSlotsShowItemOrCurrencyPickTheirQuantityAndSnapIntoView()
        {
            var text = Run("delivery", "right\nright\ndown\nright\ndown\ndown\nup\nup\n", "slots");
            Assert.Contains("right: selected 0, scroll 1; Apple_Name x5, quantity 3 (weighted 3) | - x8, quantity 1 (weighted 3) | - (MoneyIcon)", text);
            Assert.Contains("right: selected 1, scroll 1; - x5, quantity 3 (weighted 3) | Apple_Name x8, quantity 2 (weighted 6) |", text);
            Assert.Contains("down: selected 2, scroll 0.5; - x5, quantity 3 (weighted 3) | - x8, quantity 2 (weighted 6) | Money (MoneyIcon), quantity 1", text);
            Assert.Contains("down: selected 3, scroll 0; ", text);
            Assert.Contains("| Witch money (WitchMoneyIcon), quantity 1 (weighted 1)\nup: selected 2, scroll 0;", text);
            Assert.Contains("up: selected 1, scroll 0.5;", text);
        }
    }
}
