/*
 * Exercises swimming, coroutine events, zone lighting from letter-time presets, the broomstick,
 * zone titles, the wish list, night flowers, wall climbing, the adjust counter and selectors. Most
 * tests run a named job and match substrings of its output. Run here also passes text to the job's
 * standard input and strips carriage returns, so expected strings can use '\n' alone. The other
 * tests build state with a job's Setup or with Rows.Asset and check values directly, using
 * tolerances where the running clock makes exact values unreliable.
 */
using System.IO;
using System.Linq;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class FieldPlayTests
    {
        static string Run(string job, string input = "")
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(input), output));
            // Replace removes every carriage return, not only those at line ends, before any text
            // is searched.
            return output.ToString().Replace("\r", "");
        }

        /// <summary>
        /// Shallow ground inside water stops swimming, and leaving it resumes swimming. A sprint
        /// dashes only after the stroke ends, and only once per stroke. Deep water allows a dive.
        /// </summary>
        [Fact]
        public void SwimmerSwimsInWaterButNotOnShallowGroundAndDashesOncePerStroke()
        {
            var text = Run("swim");
            Assert.Contains("on land: swimming False\nin water: swimming True\non shallow ground: swimming False\noff the ground: swimming True, dive guide False", text);
            Assert.Contains("sprint before the stroke ends: dash False", text);
            Assert.Contains("sprint after the stroke: dash True, again False\ninto deep water: dive allowed True\nleft the water: swimming False", text);
        }

        [Fact]
        public void SwimmerLeavingShallowGroundSwitchedOffMeanwhileSwimsAgain()
        {
            SwimJob.Setup();
            SwimJob.Touch(SwimJob.Water, true);
            SwimJob.Touch(SwimJob.Ground, true);
            // The ground is switched off while the swimmer still touches it. Leaving it
            // afterwards, with the water still touched, must return the swimmer to swimming.
            SwimJob.Ground.GetComponent<SwimmingAreaGroundChecker>().IsEnabled = false;
            SwimJob.Touch(SwimJob.Ground, false);
            Assert.True(SwimJob.Swimmer.IsSwimming);
        }

        [Fact]
        public void CoroutineEventEndsWhenItsSlowestListenerHas()
        {
            // The fade out begins at 0 s and ends at 2 s, when the slower listener finishes, after
            // the 1 s one. No listener's result is dropped, and an event with no listeners reports
            // ended.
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
        public void ZoneLightBlendsNightIntoMorningPastMidnight()
        {
            ZoneLightingJob.Setup();
            // Night (0.2, 0.3, 0.6) at 18:00 to morning (1, 0.8, 0.6) at 06:00; the clock runs on a few minutes meanwhile.
            foreach (var (h, m, r, g) in new[] { (0, 0, 0.60f, 0.55f), (3, 10, 0.81f, 0.68f) })
            {
                // At 00:00, 6 of the 12 hours from 18:00 to 06:00 have passed, so red is 0.2 + 0.5
                // × 0.8 = 0.6 and green 0.3 + 0.5 × 0.5 = 0.55. At 03:10 the fraction is 9 h 10 m
                // / 12 h ≈ 0.764, giving about 0.81 and 0.68.
                TalviNex.Time.TimeManager.SetCurrentHourAndMinute(h, m);
                UnityEngine.PlayerLoopRunner.RunSeconds(1.1f);
                var c = ZoneLightingJob.Light.color;
                // The ±0.02 tolerance absorbs the minutes the clock advances during the 1.1 s of
                // play.
                Assert.InRange(c.r - r, -0.02f, 0.02f);
                Assert.InRange(c.g - g, -0.02f, 0.02f);
            }
        }

        [Fact]
        public void ALetterTimeOverTwelveHoursBlendsByTheTimeSinceItsStart()
        {
            // Day 06:00-20:00 (intensity 1) into night 20:00-06:00 (intensity 0): noon is 6 of the day's 14 hours, 01:00 5 of the night's 10.
            var letters = Rows.Asset<TalviNex.Time.LetterTimeSet>("LetterTimeSet", "_letterTimes", new object[] {
                new TalviNex.Time.LetterTime("Day", 6, 0, 20, 0), new TalviNex.Time.LetterTime("Night", 20, 0, 6, 0) });
            var presets = Rows.Asset<TalviNex.VisualControl.LetterTimeDefinedVisualPresets>("LongDay", "_letterTimeSet", letters, "_visualPresets", new object[] {
                new TalviNex.VisualControl.VisualPreset(new TalviNex.VisualControl.LightData(UnityEngine.Color.white, 1f)),
                new TalviNex.VisualControl.VisualPreset(new TalviNex.VisualControl.LightData(UnityEngine.Color.black, 0f)) });
            // The expected intensities are 1 - 6/14 ≈ 0.571 at noon and 5/10 = 0.5 at 01:00,
            // compared to three decimal places.
            foreach (var (hour, intensity) in new[] { (12, 1f - 6f / 14f), (1, 0.5f) })
            {
                var result = new TalviNex.VisualControl.VisualPreset();
                // The method fills result through ref rather than returning a new preset.
                presets.GetVisualPresetByCurrentLetterTimeAndPreviousLetterTimeOfGameTime(ref result, new TalviNex.Time.GameTime(hour, 0));
                Assert.Equal(intensity, result.LightData.LightIntensity, 3);
            }
        }
    

        [Fact]
        public void BroomstickWearsTwiceAsFastBoostingAndBrakeDragRisesSmoothly()
        {
            // Cruising for a frame wears 0.050 and boosting wears 0.097, about twice as much, with
            // speed falling to 1.94. Once wear reaches 1.017, durability reads 0. A repair of 2
            // raises one recovery event, and a repair of 5 stops at the maximum of 3.
            var text = Run("broomstick");
            Assert.Contains("type Unique, max durability 3, drag 1.5", text);
            Assert.Contains("cruise at 2 u/s, 1 frame: speed 2.00, drag 1.50, wear 0.050", text);
            Assert.Contains("boost at 2 u/s, 1 frame: speed 1.94, drag 1.50, wear 0.097", text);
            Assert.Contains("drag 3.09", text);
            Assert.Contains("drag 1.50, wear 1.017, durability 0.000", text);
            Assert.Contains("repaired 2: durability 2, recovery events 1\nrepaired 5: durability 3", text);
        }

        [Fact]
        public void BrakingSlowsTheBroomAndTheBoostLevelsOffUnderItsDrag()
        {
            var lines = Run("broomstick").Split('\n');
            // The speed is the text after "speed " up to the next comma, parsed with the invariant
            // culture. First throws if no line has the prefix.
            float Speed(string start) => float.Parse(lines.First(l => l.StartsWith(start)).Split("speed ")[1].Split(',')[0], System.Globalization.CultureInfo.InvariantCulture);
            // Braking for 0.5 s must bring the speed below the 2 u/s cruise, and boosting until
            // broken must level off between 1 and 8.
            Assert.InRange(Speed("brake 0.5 s"), 0.1f, 1.9f);
            Assert.InRange(Speed("boost until broken"), 1f, 8f);
        }

        [Fact]
        public void ZoneTitlesAreShownByTheZoneNoticeTheMapPopupAndTheMapPage()
        {
            // Cave's title appears in all three places. Village has none: entering shows nothing,
            // the popup is empty, and the map page shows its notice instead.
            var text = Run("zonetitle");
            Assert.Contains("Cave: entering shows \"Star Sea Cave\"; the map popup \"Star Sea Cave\"; the map page Star Sea Cave\n", text);
            Assert.Contains("Village: entering shows nothing; the map popup \"\"; the map page notice 'No map of this place'", text);
        }
    

        [Fact]
        public void WishListMarksARecipeAndBrewingResultsSetOrClearTheWantedAmount()
        {
            // Registering a recipe again returns False and keeps 3 wanted. Brewing 2 of 3 leaves 1
            // wanted and sets changed. Asking for 150 stops at 99. Once none are wanted, the
            // marker clears and the list has no entries.
            var text = Run("wishlist");
            Assert.Contains("before: marker 0, wanted none, changed False\nregistered x3: True, marker 1, wanted 3, changed False\nregistered again: False, marker 1, wanted 3", text);
            Assert.Contains("brewed 2, 1 still wanted: marker 1, wanted 1, changed True\nasked for 150: marker 1, wanted 99", text);
            Assert.Contains("popup closed at once for Lamp\nnone left wanted: marker 0, wanted none, changed False, entries 0", text);
        }
    

        [Fact]
        public void NightFlowerBloomsAtItsDrawnTimeAndStaysOpenUntilTwo()
        {
            // A flower that has not bloomed by 01:00 reads as bloomed then and closed at 03:00.
            // Loading keeps the drawn 18:00 bloom time. Lamps switch lit off and on.
            var text = Run("nightflowers");
            Assert.Contains("17:00: bloom time 18:00:00, bloomed False, motion Idle_Closed, glow 0.00", text);
            Assert.Contains("at the bloom time, 3 s later: bloomed True, motion Blooming, glow 0.80", text);
            Assert.Contains("01:00, not yet bloomed: bloomed True, motion Idle_Bloom, glow 0.80\n03:00: bloomed False, motion Idle_Closed, glow 0.00", text);
            Assert.Contains("loaded: bloom time 18:00:00, bloomed True, motion Idle_Bloom, glow 0.80\nlamps turned off: lit False; on: lit True", text);
        }
    

        [Fact]
        public void FallingAnimationFitsTheLandingIntoTheHighLandingDuration()
        {
            // The landing plays at speed 2.28 from the moment of landing until the finish state
            // 0.53 s later. Speed is back to 1 when the task succeeds at 0.80 s. Without a finish
            // clip the task fails.
            var text = Run("wallclimb");
            Assert.Contains("falling: Running, state High, speed 0", text);
            Assert.Contains("still slipping after 0.5 s: Running, speed 0\nlanded +0.00 s: state High, speed 2.28", text);
            Assert.Contains("landed +0.53 s: state Finish, speed 2.28\ndone +0.80 s: Success, speed 1", text);
            Assert.Contains("without a finish clip: Failure", text);
        }

        [Fact]
        public void ClimberStartsFromTheEntranceAndASlipLandsHerByTheFallsHeight()
        {
            // The input supplies two lines: "foo" is refused as an unknown keyboard control, and
            // "w" is held to climb from the entrance. Positions, z and foot heights are compared
            // exactly. A low slip lands within 2 s. Sticky hands still hold on 1 s after a slip,
            // and a slip from high up is Medium.
            var text = Run("wallclimb", "foo\nw");
            Assert.Contains("foo: refused, No input control '<Keyboard>/foo'", text);
            Assert.Contains("onto the entrance holding w, 1 s: Climbing, at 0.00,1.34 z 2, foot 0.9 high\nlet go, 0.5 s: at 0.00,1.40, a physics step later at 0.00,1.40\n" +
                "holding s 1 s: Waiting, at 0.00,-1.54 z 0, foot 0.3 high\n", text);
            Assert.Contains("a slip: Slipping, at 0.00,-0.03 z 1, foot 0.9 high; slips (Low)\n2 s later: Waiting, at 0.00,-0.15 z 0, foot 0.3 high; lands", text);
            Assert.Contains("the bubble sets her on the wall high up: Climbing, at 0.50,6.10 z 7, foot 0.9 high\n" +
                "with sticky hands (StickyHands), 1 s after a slip: Climbing, at 0.50,6.10 z 7, foot 0.9 high\n3 s after a slip", text);
            Assert.Contains("3 s after a slip: Waiting, at 0.50,-0.27 z 0, foot 0.3 high; slips (Medium), lands", text);
            Assert.Contains("the wall vanishes, 3 s: Waiting, at -0.50,-0.27 z 0, foot 0.3 high; slips (Low), lands", text);
        }
    

        [Fact]
        public void AdjustCounterShowsItsRowsClampsAndMarksAShortfall()
        {
            // A lump sum of 5000 shows 999. The bottom row is red when the amount held is below
            // the 4 needed, as with 3 or 1, and white otherwise. A division of 2 shows both rows.
            var text = Run("adjustcounter");
            Assert.Contains("lump sum 3 of 4: rows bottom, top , bottom 3 / 4, red\nlump sum 5000 of 4: rows bottom, top , bottom 999 / 4, white", text);
            Assert.Contains("division 2, stash 4 of 4: rows top+bottom, top 2, bottom 4 / 4, white\ndivision 2, stash 1 of 4: rows top+bottom, top 2, bottom 1 / 4, red", text);
        }
    

        [Fact]
        public void SelectorsPickTheNearestPointByPlanarOrFullDistance()
        {
            // In 2D, (1, 1, 9) is nearest despite its z, while full distance picks (-2, 2, 0).
            // Flattening sets z to 0 in the drawn bowl position.
            var text = Run("selectors");
            Assert.Contains("nearest in 2D: (1.00, 1.00, 9.00), in 3D: (-2.00, 2.00, 0.00)", text);
            Assert.Contains("bowl position, 2D: (4.00, 5.00, 0.00), 3D: (4.00, 5.00, 6.00)", text);
            Assert.Contains("20 draws: (4.00, 5.00, 0.00) (4.00, 5.00, 6.00)\nflattened: (4.00, 5.00, 0.00)", text);
        }
    }
}
