/*
 * Runs the gates job. It checks that each gate puts the player in the linked scene at a set
 * position and records the exit used. It also checks that the unlock flag and use counts come back
 * in a new session only after loading.
 */
using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class GatesTests
    {
        [Fact]
        public void GatesCarryThePlayerBetweenScenesAndTheirUseIsSaved()
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run("gates", new string[0], new StringReader(""), output));
            var text = output.ToString();
            Assert.Contains("through Village_Forest: now in Forest at (8.00, 2.00, 0.00), last exit Village_Forest_Exit", text);
            Assert.Contains("through Forest_Village: now in Village at (-3.00, 0.00, 0.00), last exit Forest_Village_Exit", text);
            Assert.Contains("new session: unlocked False\nloaded: unlocked True, uses A 2, B 1", text);
        }
    }
}
