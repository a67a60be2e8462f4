/*
 * Runs movement, tool and effect jobs and checks parts of their text reports. Each job prints
 * labelled snapshots of positions, colours and flags. Many expectations span several consecutive
 * lines, so the wording, the line order and the number format must stay exact.
 */
using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    // The game's movement, tools and effects, run through their jobs.
    public class MovementToolsEffectsTests
    {
        /// <summary>
        /// Fails the test unless the job returns 0. Carriage returns are stripped so that expected
        /// strings joined with "\n" match whatever line endings the platform writes.
        /// </summary>
        static string Run(string job, string input = "")
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(input), output));
            return output.ToString().Replace("\r", "");
        }

        [Fact]
        public void VisualCheckerPreviewsTheZoneAtItsHourAtOnce()
        {
            var text = Run("zonelighting");
            // The 21:00 light and the 09:00 preview must be on adjacent lines, so the checker has
            // to apply the hour's light at once, before any frame runs.
            Assert.Contains("21:00 light (0.40, 0.43, 0.60) intensity 0.50\nvisual checker at 09:00, no frame run: clock 09:00:00, light (1.00, 0.90, 0.80) intensity 0.90", text);
        }

        [Fact]
        public void CreatureSpawnerTurnsGoldenByThePagesTierAndThePoolReusesUntilTheLevelIsLeft()
        {
            var text = Run("creaturespawn");
            // Reads the count from a line such as "page locked: 0 of 20 golden", where the number
            // follows the round's label.
            int Golden(string round) => int.Parse(System.Text.RegularExpressions.Regex.Match(text, round + @": (\d+) of 20 golden").Groups[1].Value);
            Assert.Equal(0, Golden("page locked"));
            // Golden sparkles are random, so only ranges are checked: 2 to 11 of 20 at tier 0, and
            // at least 14 at tier 3.
            Assert.InRange(Golden("page unlocked, tier 0"), 2, 11);
            Assert.InRange(Golden("task scored, tier 3"), 14, 20);
            // The returned first sparkle is the one handed out next, moved to the new spot and
            // made active again.
            Assert.Contains("two sparkles, the first returned: first active False, second active True\nnext sparkle reuses the first: True, at (5.00, 5.00, 0.00), active True", text);
            Assert.Contains("left the level: pooled sparkles destroyed True, a new one made True", text);
        }

        [Fact]
        public void MachineAnimationEventsReachTheirMachinesAndTheRoasterTimerShowsOnItsUI()
        {
            var text = Run("machinesignals");
            // The speed follows the clip's events: it rises to the juicer's working speed of 3 at
            // 0.5 s and is back to 1 by 1.6 s.
            Assert.Contains("juicer (working speed 3), animator speed: 1 at clip time 0.0 s; 3 at clip time 0.5 s; 1 at clip time 1.6 s; juiced 1 dough, logged Dough x1 from Flour x1 by JuicerProp", text);
            // The trigger reads False after an early flush and True after a later one in the same
            // step, so the timing of the flush inside the step matters.
            Assert.Contains("flush early in the step: trigger False", text);
            Assert.Contains("flush later in the step: trigger True", text);
            // Halfway through a 2 s roast the gauge reads 0.50. Once the roast ends, the icon
            // switches from beans to coffee.
            Assert.Contains("roasting, 1 s of 2: shown True, gauge 0.50, icon BeansIcon, quantity 'X3', complete False", text);
            Assert.Contains("roasted (timer ended 1): shown True, gauge 1.00, icon CoffeeIcon, quantity 'X3', complete True", text);
            Assert.Contains("taken out: running False, shown False", text);
        }

        [Fact]
        public void APropsInteractionCyclesItsStatesWithItsAnimatorAndStateEvents()
        {
            var text = Run("propstates");
            // Each use moves the state one step around a cycle of three, and the glow is on only
            // in State2 and State3. Right after placing, the animator reads State 0. After that
            // its number matches the state.
            Assert.Contains("placed: state State1, animator State 0, glow False\nuse: state State2, animator State 2, glow True\nuse: state State3, animator State 3, glow True\nuse: state State1, animator State 1, glow False", text);
            // A request for state 4, beyond the three, leaves the state at State3.
            Assert.Contains("reset: state State1, animator State 1, glow False\nset 3: state State3, animator State 3, glow True\nset 4: state State3", text);
        }

        [Fact]
        public void TheRoomWidensWithItsExpansionLevelAndItsBorderFollows()
        {
            var text = Run("roomexpand");
            // The right-up corner is half the bounds: width 4 and height 6 give (2, 3), and at
            // level 1 width 6 gives x 3.
            Assert.Contains("level 0: bounds (x:0, y:0, width:4, height:6), right-up corner (2.00, 3.00, 0.00), left-down corner (0.00, 1.00, 0.00)", text);
            Assert.Contains("level 1: bounds (x:0, y:0, width:6, height:6), right-up corner (3.00, 3.00, 0.00)", text);
        }

        [Fact]
        public void StepsSoundTwiceACycleAndTheWallSlideDustTakesTheTerrainsColour()
        {
            var text = Run("footsteps");
            // Every step cycle gives two step sounds at the player's x. An empty step name falls
            // back to the grass sound, while the dust stays white.
            Assert.Contains("x 1: steps [Ellie_Step_Grass at x 1, Ellie_Step_Grass at x 1], dust colour RGBA(0.000, 1.000, 0.000, 1.000)", text);
            Assert.Contains("stone step set, x 3: steps [Ellie_Step_Stone at x 3, Ellie_Step_Stone at x 3], dust colour RGBA(1.000, 1.000, 1.000, 1.000)", text);
            Assert.Contains("empty step name, x 10: steps [Ellie_Step_Grass at x 10, Ellie_Step_Grass at x 10], dust colour RGBA(1.000, 1.000, 1.000, 1.000)", text);
        }
    }
}
