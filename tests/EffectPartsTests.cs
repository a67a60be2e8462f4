using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class EffectPartsTests
    {
        static string Run(string job, string input = "")
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(input), output));
            return output.ToString();
        }

        [Fact]
        public void FoodEffectsBoostRecoveryLightThePlayerGiveTheirValuesAndAnInstantOneEndsAtOnce()
        {
            var text = Run("foodeffects");
            Assert.Contains("none: fatigue 20 + 10 recovered = 30; no light", text);
            Assert.Contains("applied: fatigue 20 + 10 recovered = 40; light radius 3, colour RGBA(1.000, 0.922, 0.016, 1.000), intensity 0.80; drop probability read 12, from the shield -1", text);
            Assert.Contains("RecoverBoost -1s value 200, Luminous -1s, DropRate -1s value 12, SleepShield 598.9s, RitoringAlarm -1s value 0, RitoringBonus -1s value 3", text);
            Assert.Contains("max-fatigue food: max 60 -> 90, held False", text);
            Assert.Contains("luminous and boost released: fatigue 20 + 10 recovered = 30; light radius 3, colour RGBA(1.000, 0.922, 0.016, 1.000), intensity 0.00", text);
        }
    }
}
