using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class Part003Tests
    {
        static string Run(string job)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(""), output));
            return output.ToString();
        }

        [Fact]
        public void StaminaGaugeSizesDrainsBlinksLocksAndFades()
        {
            var text = Run("stamina");
            Assert.Contains("start: frame 32 (), fill 1 (Normal, alpha 1), shown 0", text);
            Assert.Contains("spent 60: frame 32 (), fill 0.6 (Normal, alpha 1), shown 1, stamina 90/150", text);
            Assert.Contains("faded: frame 32 (), fill 0.6 (Normal, alpha 1), shown 0", text);
            Assert.Contains("invincible, spent 30: frame 32 (LockFrame), fill 0.6 (Normal, alpha 1), shown 1, stamina 90/150", text);
            Assert.Contains("invincible, faded: frame 32 (LockFrame), fill 0.6 (Normal, alpha 1), shown 0", text);
            Assert.Contains("spent all: frame 32 (NormalFrame), fill 0 (Exhausted, alpha 0.71), shown 1, stamina 0/150 exhausted", text);
            Assert.Contains("blinking: frame 32 (NormalFrame), fill 0 (Exhausted, alpha 1), shown 1", text);
            Assert.Contains("recovered: frame 32 (NormalFrame), fill 1 (Normal, alpha 1), shown 0, stamina 150/150", text);
            Assert.Contains("max 200: frame 42", text);
        }
    }
}
