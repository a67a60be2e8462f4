using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    // Issue 33's movement, tools and effects parts (056-161), run through their jobs.
    public class MovementToolsEffectsTests
    {
        static string Run(string job, string input = "")
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(input), output));
            return output.ToString().Replace("\r", "");
        }

        [Fact]
        public void SceneHelpersSortCanvasesPlaceTheLevelAndFollowEllie()
        {
            var text = Run("scenehelpers");
            Assert.Contains("HUD canvas: layer UI, order 15, override True; Popup canvas: layer Default, order 0, override False", text);
            Assert.Contains("forest level loaded at (100.00, 0.00, 0.00)", text);
            Assert.Contains("look 0 0: light at (-0.50, 0.25, 0.00), turned 90; empty hands", text);
            Assert.Contains("look 0 1: light at (0.00, 0.75, 0.00), turned 0; lantern order -1, flipped True", text);
            Assert.Contains("look 1 0.5: light at (0.50, 0.50, 0.00), turned 297; lantern order -1, flipped False", text);
            Assert.Contains("look 0 -1: light at (0.00, -0.25, 0.00), turned 180; lantern order 1, flipped False", text);
            Assert.Contains("walk 3 0: Ellie at (3.00, 0.00, 0.00), lantern order 1, flipped False, forest level at (100.00, 0.00, 0.00); Ellie started walking, Ellie stopped", text);
            Assert.Contains("walk 0 0.005: Ellie at (3.00, 0.01, 0.00), lantern order 1, flipped False, forest level at (100.00, 0.00, 0.00); \n", text);
            Assert.Contains("reenable: Ellie at (3.00, 0.01, 0.00), empty hands, forest level at (100.00, 0.00, 0.00)", text);
        }

        [Fact]
        public void VisualCheckerPreviewsTheZoneAtItsHourAtOnce()
        {
            var text = Run("zonelighting");
            Assert.Contains("21:00 light (0.40, 0.43, 0.60) intensity 0.50\nvisual checker at 09:00, no frame run: clock 09:00:00, light (1.00, 0.90, 0.80) intensity 0.90", text);
        }
    }
}
