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
    }
}
