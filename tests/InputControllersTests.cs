using System.Linq;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    // Issue 12, job 19: the per-screen input controllers (063) that the inputrouting job leaves out.
    public class InputControllersTests
    {
        [Fact]
        public void VehicleInputMountsOnlyWithTheSubmitPromptAndGetsOffOnlyWhenSlow()
        {
            var lines = InputControllersJob.RunVehicle();
            Assert.Equal(new[]
            {
                "ride key, submit prompt hidden: mounted False, map Playing, speed 0.0, movement starts 0",
                "ride key, input paused: mounted False, map Playing, speed 0.0, movement starts 0",
                "ride key: mounted True, map Playing.Broomstick, speed 0.0, movement starts 0",
            }, lines.Take(3));
            Assert.StartsWith("hold d, then w as well, 1 s: mounted True, map Playing.Broomstick, speed 4.1, movement starts 1", lines[3]);
            Assert.StartsWith("get-off key while flying: mounted True", lines[4]);
            Assert.Equal("get-off key: mounted False, map Playing, speed 0.0, movement starts 1", lines[6]);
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
        }
    }
}
