using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class Parts001To010Tests
    {
        static string Run(string job, params string[] args)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, args, new StringReader(""), output));
            return output.ToString();
        }

        [Fact]
        public void TheSavedLanguageThenTheSystemOnePicksTheLocaleAndSetLocaleSwitchesTextAndDialogue()
        {
            var text = Run("locale");
            Assert.Contains("at start (saved 'ja'): locale ja, dialogue ja; text size 24 auto False", text);
            Assert.Contains("SetLocale(\"ko\"): locale ko, dialogue ko; text size 24 auto True (18-26), colour RGBA(0.000, 0.000, 0.000, 1.000)", text);
            Assert.Contains("SetLocale(\"fr\"), not available: locale en, dialogue en; text size 30", text);
            Assert.Contains("nothing saved, system language Korean: locale ko, dialogue ko", text);
        }

        [Fact]
        public void TheCameraRigFollowsResolutionCutsToThePlayerOnEntryAndPlaysSequences()
        {
            var text = Run("camera");
            Assert.Contains("resolution 1280x576 (reference 320x180); UI camera rect (x:0.00, y:0.10, width:1.00, height:0.80)", text);
            Assert.Contains("player entered Forest: follow camera at (30.00, 12.00, 0.00), look-ahead time 0\n", text);
            Assert.Contains("a second later: look-ahead time 0.5, smoothing 10\n", text);
            Assert.Contains("sequence begins; step Bridge begins (priority 20); step Bridge ends; step Tower begins (priority 20); step Tower ends; sequence ends\n", text);
            Assert.Contains("cancelled in the first step: sequence begins; step Bridge begins (priority 20); sequence cancelled; cameras still active \n", text);
            Assert.Contains("cancelled during the warm-up: events 0, blends forced to cuts False", text);
        }
    }
}
