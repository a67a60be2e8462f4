using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class Parts145To161Tests
    {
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
            Assert.Contains("not placed: quantity 1, speed 1, 5 steps of 5 s\nplaced as KneaderProp: quantity 4, speed 2.5, 6 steps of 3 s, step indicators rebuilt for 6", text);
            Assert.Contains("juicer placed as JuicerProp: quantity 3, speed 1.5", text);
            Assert.Contains("juicer placed as OddJuicerProp: quantity 2, speed 0.5", text);
            Assert.Contains("juicer placed as UnlistedProp: quantity 2, speed 0.5", text);
            Assert.Contains("kneader in no prop: quantity 2, speed 1", text);
        }

        [Fact]
        public void BetaBuildIsToldByItsVersionAndQuestBranchesByTheirLiveConditions()
        {
            var text = Run("devhelpers");
            Assert.Contains("version 4.29.0.0: beta False, watermark shown 0\nversion 4.30.0b2: beta True, watermark shown 1", text);
            Assert.Contains("Bakery_Talk, no bread order: False", text);
            Assert.Contains("Bakery_Talk, bread ordered: True", text);
            Assert.Contains("Greeting (no In entry): False", text);
            Assert.Contains("Unknown conversation: False", text);
        }
    }
}
