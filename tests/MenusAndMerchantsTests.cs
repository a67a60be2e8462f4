// Parts 135-144: popups, settings, save browser, merchants, fishing flow, tool wheel.
using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class MenusAndMerchantsTests
    {
        static string Run(string job)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(""), output));
            return output.ToString();
        }

        [Fact]
        public void ToolWheelEquipsByDigitOrSubmitAndSkipsUnavailableTools()
        {
            var text = Run("toolwheel");
            Assert.Contains("tab: in hand Hand, wheel open, map UI.ToolSelector, list visible True", text);
            Assert.Contains("digit 2 in the open wheel: in hand FishingRod, wheel closed, map Playing", text);
            Assert.Contains("digit 3 (net, unavailable): in hand FishingRod", text);
            Assert.Contains("digit 4 with the wheel closed: in hand Quill, wheel closed, map Playing, list visible False", text);
        }
    
        [Fact]
        public void SettingsSwitchTabsWrappingAndSaveTheVolumeOnClose()
        {
            var text = Run("settings");
            Assert.Contains("opened: open True, tab SoundTab, page SoundPage, selected Music, map UI", text);
            Assert.Contains("right: open True, tab DisplayTab, page DisplayPage, selected ScreenMode", text);
            Assert.Contains("right again: open True, tab SoundTab, page SoundPage", text);
            Assert.Contains("cancel: open False, tab SoundTab, page SoundPage, selected none, map Gameplay", text);
            Assert.Contains("next start: music 0.6 (category 0.6)", text);
            Assert.Contains("reset: music 1 (category 1)", text);
        }
    }
}
