using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class PuzzlePartsTests
    {
        static string Run(string job, string input = "")
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(input), output));
            return output.ToString();
        }

        [Fact]
        public void OnTheIceThePlayerAndAThrownBallSlideUntilAWallAndThePuzzlePauseHoldsOnlyWhileSheSlides()
        {
            var text = Run("icyroad", "s\n");
            Assert.Contains("onto the ice holding right, 0.5 s: Ellie slips; Ellie at 2.5,0.0, ball at 0.0,-1.0; paused True, release allowed False, input on False", text);
            Assert.Contains("2.5 s: Ellie stops; Ellie at 9.1,0.0, ball at 0.0,-1.0; paused False, release allowed True, input on True", text);
            Assert.Contains("key s, 1 s: Ellie slips; Ellie at 9.1,-5.0", text);
            Assert.Contains("off the ice: Ellie stops; Ellie at 9.1,-5.0, ball at 0.0,-1.0; paused False, release allowed True, input on True", text);
            Assert.Contains("Ellie throws it right, 4 s: ball slips, ball stops; Ellie at 0.0,0.0, ball at 9.3,0.0;", text);
        }
    }
}
