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

        [Fact]
        public void RootUIOpensSaveProgressAroundASaveAndPanelsMoveTheSelection()
        {
            var text = Run("screens");
            Assert.Contains("ParseUIAddress: DefaultUI SaveProgress; opened: False", text);
            Assert.Contains("save begins: DefaultUI has an opened UI True, input paused True", text);
            Assert.Contains("saving: alpha 1, texts Saving...", text);
            Assert.Contains("save ends: alpha 0, input paused False", text);
            Assert.Contains("menu opened: selected Play", text);
            Assert.Contains("options opened: selected Back, menu active True", text);
            Assert.Contains("options closed: selected Play, options active False", text);
            Assert.Contains("menu closed: selected none", text);
        }

        [Fact]
        public void PopupTakesSelectionAndMapUntilSubmittedThenGivesThemBack()
        {
            var text = Run("popup");
            Assert.Contains("before: selected Play, map Gameplay", text);
            Assert.Contains("shown: selected OK, map UI, background True, texts ", text);
            Assert.Contains("OK | Notice | Could not save.", text);
            Assert.Contains("submitted: callback True, popup gone True, selected Play, map Gameplay", text);
        }
    }
}
