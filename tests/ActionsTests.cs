/*
 * Runs the "actions" job end to end through Jobs.Run with no arguments and empty input, then
 * checks that it exits with 0 and prints exactly three expected lines.
 */
using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class ActionsTests
    {
        [Fact]
        public void DoorChainCountsVisitsUnlocksTheRegularAchievementAndTeleportsOnlyEllie()
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run("actions", new string[0], new StringReader(""), output));
            // TrimEnd drops the last line break, so Split('\n') yields these three lines and no
            // trailing empty entry.
            Assert.Equal(new[] {
                "Ellie at the door: visits 1, stat 1, regular False, sign lit False, Ellie at (4.00, 1.00, 0.00)",
                "Cat at the door: visits 1, stat 1, regular False, sign lit False, Cat at (0.00, 0.00, 0.00)",
                "Ellie at the door: visits 2, stat 2, regular True, sign lit True, Ellie at (4.00, 1.00, 0.00)" },
                output.ToString().TrimEnd().Split('\n'));
        }
    }
}
