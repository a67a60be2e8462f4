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
            Assert.StartsWith("hold d, then w as well, 1 s: mounted True, map Playing.Broomstick, speed 4.4, movement starts 1", lines[3]);
            Assert.StartsWith("get-off key while flying: mounted True", lines[4]);
            Assert.Equal("get-off key: mounted False, map Playing, speed 0.0, movement starts 1", lines[6]);
        }
    }
}
