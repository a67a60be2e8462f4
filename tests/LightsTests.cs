/*
 * Runs the lights job and drives the game clock and player loop directly to check that a lamp
 * fades between 0 and 1.5 at its switch times, reaches its exact targets, and turns on at once
 * when enabled after midnight or given no fade time. The candle's intensity must stay within 0.5
 * to 1.
 */
using System.IO;
using TalviNex.Player;
using TalviNex.Time;
using TalviNex.VisualControl;
using UnityEngine;
using Xunit;

namespace TalviNex.Tests
{
    public class LightsTests
    {
        [Fact]
        public void LampFadesAtItsSwitchTimesAndCandleFlickersWithinItsRange()
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run("lights", new string[0], new StringReader(""), output));
            var text = output.ToString();
            // After 90 frames the fade is only about half done (0.74 or 0.75). By 200 frames it
            // has reached its end value.
            Assert.Contains("12:00 lamp 0.00\n18:00 +90 frames: lamp 0.74", text);
            Assert.Contains("22:00 +200 frames: lamp 1.50", text);
            Assert.Contains("05:00 +90 frames: lamp 0.75", text);
            Assert.Contains("07:00 +200 frames: lamp 0.00", text);
            Assert.InRange(LightsJob.Candle.intensity, 0.5f, 1f);
        }

        [Fact]
        public void LampEnabledAfterMidnightIsOnAtOnce()
        {
            // Setup(2) starts the clock at 02:00, inside the lamp's on period, so the lamp is at
            // full 1.5 with no fade.
            LightsJob.Setup(2);
            Assert.Equal(1.5f, LightsJob.Lamp.intensity);
        }

        [Fact]
        public void LampFadesEndOnTheirExactTargetsAndANoTimeFadeAtOnce()
        {
            LightsJob.Setup(12);
            TimeManager.SetCurrentHourAndMinute(18, 0);
            PlayerLoopRunner.RunFrames(200);
            Assert.Equal(1.5f, LightsJob.Lamp.intensity);
            TimeManager.SetCurrentHourAndMinute(5, 0);
            PlayerLoopRunner.RunFrames(200);
            Assert.Equal(0f, LightsJob.Lamp.intensity);
            // Setting the private turn-on time to 0 makes the switch immediate, so two frames are
            // enough to reach 1.5.
            Rows.Set(LightsJob.Lamp.GetComponentInParent<ProgressiveSwitcher>(), "_turnOnTime", 0f);
            TimeManager.SetCurrentHourAndMinute(18, 0);
            PlayerLoopRunner.RunFrames(2);
            Assert.Equal(1.5f, LightsJob.Lamp.intensity);
        }
    }
}
