using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class FieldPlayTests
    {
        static string Run(string job)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(""), output));
            return output.ToString().Replace("\r", "");
        }

        [Fact]
        public void SwimmerSwimsInWaterButNotOnShallowGroundAndDashesOncePerStroke()
        {
            var text = Run("swim");
            Assert.Contains("on land: swimming False\nin water: swimming True\non shallow ground: swimming False\noff the ground: swimming True, dive guide False", text);
            Assert.Contains("sprint before the stroke ends: dash False", text);
            Assert.Contains("sprint after the stroke: dash True, again False\nleft the water: swimming False", text);
        }

        [Fact]
        public void CoroutineEventEndsWhenItsSlowestListenerHas()
        {
            var text = Run("coroutineevents");
            Assert.Contains("fade out begins at 0.0 s", text);
            Assert.Contains("fishing (sleep) done at 1.0 s\nwish list (sleep) done at 2.0 s\nfade out ends at 2.0 s", text);
            Assert.DoesNotContain("dropped", text);
            Assert.Contains("no listeners: ended True", text);
        }

        [Fact]
        public void ZoneLightFollowsTheLetterTimePresetsAcrossMidnight()
        {
            var text = Run("zonelighting");
            Assert.Contains("zone visual: ForestVisual, weather Normal", text);
            Assert.Contains("09:00 light (1.00, 0.90, 0.80) intensity 0.90", text);
            Assert.Contains("12:00 light (1.00, 1.00, 1.00) intensity 1.00", text);
            Assert.Contains("21:00 light (0.40, 0.43, 0.60) intensity 0.50", text);
        }
    

        [Fact]
        public void BroomstickWearsTwiceAsFastBoostingAndBrakeDragRisesSmoothly()
        {
            var text = Run("broomstick");
            Assert.Contains("type Unique, max durability 3, drag 1.5", text);
            Assert.Contains("cruise at 2 u/s, 1 frame: speed 2.00, drag 1.50, wear 0.050", text);
            Assert.Contains("boost at 2 u/s, 1 frame: speed 2.00, drag 1.50, wear 0.100", text);
            Assert.Contains("drag 3.09", text);
            Assert.Contains("drag 1.50, wear 0.183, durability 0.000", text);
            Assert.Contains("repaired 2: durability 2, recovery events 1\nrepaired 5: durability 3", text);
        }

        [Fact]
        public void ZoneTitleComesFromTheEntryOrTheSetDefaults()
        {
            var text = Run("zonetitle");
            Assert.Contains("Forest: \"Whispering Forest\", Fade 0.5/0.5 s\nCave: \"Star Sea Cave\", Iris 1.5/0.8 s\nVillage: no entry, Fade 0.5/0.5 s", text);
        }
    }
}
