/*
 * Runs the food effects and scene helpers jobs and checks their printed reports by substring. Each
 * job goes through Run, which fails the test unless the job returns 0.
 */
using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class EffectPartsTests
    {
        /// <summary>
        /// Passes empty arguments and the given input text, and returns everything the job wrote.
        /// </summary>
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
            // With effects applied, the same 10 recovered fatigue ends 10 higher, and the player
            // gains a light.
            Assert.Contains("applied: fatigue 20 + 10 recovered = 40; light radius 3, colour RGBA(1.000, 0.922, 0.016, 1.000), intensity 0.80; drop probability read 12, from the shield -1", text);
            Assert.Contains("RecoverBoost -1s value 200, Luminous -1s, DropRate -1s value 12, SleepShield 598.9s, RitoringAlarm -1s value 0, RitoringBonus -1s value 3", text);
            Assert.Contains("max-fatigue food: max 60 -> 90, held False", text);
            // Releasing the effects drops the light's intensity to 0 but leaves its radius and
            // colour as they were.
            Assert.Contains("luminous and boost released: fatigue 20 + 10 recovered = 30; light radius 3, colour RGBA(1.000, 0.922, 0.016, 1.000), intensity 0.00", text);
        }
    

        [Fact]
        public void SceneHelpersPlaceSortFaceWatchMovementShakeAndWaitForTheBlend()
        {
            // Carriage returns are removed so that the bare line feeds in the expected text match.
            var text = Run("scenehelpers").Replace("\r", "");
            Assert.Contains("marker switched on: at (3.00, 2.00, 0.00); canvas: layer UI, order 12, override True", text);
            Assert.Contains("she looks right: torch at (0.50, 0.25, 0.00), turned 270; looking right\nshe looks down: torch at (0.00, -0.25, 0.00), turned 180; looking down", text);
            Assert.Contains("a shade right of down: [], then down-right: [looking right-down]", text);
            Assert.Contains("she walks for 0.5 s: moving\nshe stands: stopped", text);
            // The amplitude falls from 2 to 0 by 1.1 s, just past the 1 s the shake lasts.
            Assert.Contains("a shake of 2 for 1 s, at 0.1/0.5/0.8/1.1 s: amplitude 2.00/0.95/0.17/0.00", text);
            Assert.Contains("waiting on the camera's blend, 0.5 s: \nthe blend ends: blend over after 0.5 s", text);
        }
    }
}
