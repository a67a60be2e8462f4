/*
 * Checks the vehicle, broom, encyclopedia and NPC marker controllers through InputControllersJob
 * helpers. Each helper returns one printed line per scripted step. Assertions compare whole lines
 * or line prefixes, so the wording and order of each step's line are fixed by these tests.
 */
using System.Linq;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    // The per-screen input controllers that the inputrouting job leaves out.
    public class InputControllersTests
    {
        [Fact]
        public void VehicleInputMountsOnlyWithTheSubmitPromptAndGetsOffOnlyWhenSlow()
        {
            var lines = InputControllersJob.RunVehicle();
            // The first three steps show mounting needs both the shown submit prompt and unpaused
            // input.
            Assert.Equal(new[]
            {
                "ride key, submit prompt hidden: mounted False, map Playing, speed 0.0, movement starts 0",
                "ride key, input paused: mounted False, map Playing, speed 0.0, movement starts 0",
                "ride key: mounted True, map Playing.Broomstick, speed 0.0, movement starts 0",
            }, lines.Take(3));
            // After holding d and adding w for a second the speed is 4.1, yet movement starts
            // stays at 1: adding a second key does not count as a new start.
            Assert.StartsWith("hold d, then w as well, 1 s: mounted True, map Playing.Broomstick, speed 4.1, movement starts 1", lines[3]);
            // While flying the get-off key is refused, so the rider stays mounted.
            Assert.StartsWith("get-off key while flying: mounted True", lines[4]);
            // lines[5] is not checked. The get-off at lines[6] succeeds once speed is 0.0, and the
            // start count is still 1.
            Assert.Equal("get-off key: mounted False, map Playing, speed 0.0, movement starts 1", lines[6]);
        }

        [Fact]
        public void BroomEffectsFollowTheFlightOnceUnblockedAndTheHudGaugeShowsTheWear()
        {
            var lines = InputControllersJob.RunBroom();
            Assert.Equal("equipped: effects move on, boost on, breakdown on; HUD shown True, gauge 1.00 green, can't-mount icon False", lines[0]);
            Assert.EndsWith("can't-mount icon True", lines[1]);
            Assert.StartsWith("effects unblocked (the broom's animation event): effects move on, boost off, breakdown off", lines[2]);
            Assert.StartsWith("boost (shift) 3 frames: effects move off, boost on, breakdown off", lines[3]);
            // After a second of boost the wear gauge reads 0.00 in red and the breakdown effect is
            // on.
            Assert.Equal("boost 1 s: effects move off, boost off, breakdown on; HUD shown True, gauge 0.00 red, can't-mount icon True", lines[4]);
        }

        [Fact]
        public void EncyclopediaInputSkipsThePlayingAnimationBeforeTogglingAndOpensTheRemotePageOnlyWhileBound()
        {
            Assert.Equal(new[]
            {
                "t, book closed: book closed, animation done, toggles 0, remote page closed",
                "slime unlocked, book opened: book open, animation playing, toggles 0, remote page closed",
                "t: book open, animation done, toggles 0, remote page closed",
                "t: book open, animation done, toggles 1, remote page closed",
                "r: book open, animation done, toggles 1, remote page open",
                "book closed, t: book closed, animation done, toggles 1, remote page closed",
                "reopened (nothing new to animate), t: book open, animation done, toggles 2, remote page closed",
            }, InputControllersJob.RunEncyclopedia());
        }

        [Fact]
        public void NpcInteractionMarkerIsHeldForTheScheduleAndReadByTheCondition()
        {
            Assert.Equal(new[]
            {
                "schedule started: baker interacting True, condition True, events [start with Mira]",
                "31 s (game minutes) later: baker interacting False, condition False, events [finish]",
            }, InputControllersJob.RunMarker());
            // RunMarker(true) stops the graph instead of waiting out the schedule; the marker and
            // condition are cleared the same way.
            Assert.Equal("graph stopped: baker interacting False, condition False, events [finish]", InputControllersJob.RunMarker(true)[1]);
        }
    }
}
