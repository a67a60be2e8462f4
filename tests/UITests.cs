using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class UITests
    {
        static string Run(string job)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(""), output));
            return output.ToString();
        }

        [Fact]
        public void CreditsRollFadeOutAndLoadTheTitle()
        {
            var text = Run("credits");
            Assert.Contains("opened: True, alpha 1, map UI, header size 14", text);
            Assert.Contains("rows: Credits | Programming | Ada | Linus", text);
            Assert.Contains("closed: active False, alpha 0, map Gameplay", text);
            Assert.Contains("scene: Title", text);
        }

        [Fact]
        public void IndicatorGroupShowsTheQualifiedIndicatorOfHighestPriority()
        {
            var text = Run("indicators");
            Assert.Contains("start: none\nrefreshed: [talk bubble]\nafter 2 s: none\nholding: [hold gauge]\n", text);
            Assert.Contains("input paused: none\nresumed: [hold gauge]\nhold completed: [talk bubble]\nafter 2 s: none", text);
        }
    }
}
