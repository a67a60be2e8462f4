// Lights (with ProgressiveSwitcher): a street lamp switched by the time of day (on from 18:00, off at 05:00;
// fading at the switch times, at once otherwise) and a candle flickering at random.
using System.IO;
using TalviNex.Time;
using TalviNex.VisualControl;
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace TalviNex.Player
{
    /// <summary>
    /// Builds a street lamp and a candle, then prints their light values after jumps to set hours,
    /// so the time-driven switching and the random flicker can both be checked.
    /// </summary>
    public static class LightsJob
    {
        /// <summary>
        /// Setup assigns both and Run reads them; each Setup call replaces them with new lights.
        /// </summary>
        public static Light2D Lamp, Candle;

        /// <summary>
        /// The clock is set to hour before the lamp's toggler is added, so the toggler starts out
        /// seeing that hour.
        /// </summary>
        public static void Setup(int hour)
        {
            Boot.Start(null, null);
            // The fixed seed makes the candle's random intensities and radii repeat from one run
            // to the next.
            Random.InitState(3);
            TimeManager.SetCurrentHourAndMinute(hour, 0);
            var lamp = new GameObject("StreetLamp");
            // The object stays inactive while its components and fields are filled, so their Awake
            // and OnEnable run only when SetActive(true) is reached, with the references already
            // in place.
            lamp.SetActive(false);
            Lamp = new GameObject("Bulb").AddComponent<Light2D>();
            Lamp.intensity = 1.5f;
            Lamp.transform.SetParent(lamp.transform);
            Rows.Set(lamp.AddComponent<ProgressiveSwitcher>(), "_light2Ds", new object[] { Lamp });
            lamp.AddComponent<ProgressiveSwitcherTogglerByTime>();
            lamp.SetActive(true);
            var candle = new GameObject("Candle");
            candle.SetActive(false);
            Candle = candle.AddComponent<Light2D>();
            // The changer is added once here, and the loop below reads it back with GetComponent
            // to fill its other ranges.
            Rows.Set(candle.AddComponent<LightLevelRandomChanger>(), "_intensityMinValue", 0.5f);
            foreach (var (field, value) in new[] { ("_intensityMaxValue", 1f), ("_outerRadiusMinValue", 2f), ("_outerRadiusMaxValue", 3f), ("_innerRadiusMaxValue", 1f), ("_minTime", 0.1f), ("_maxTime", 0.3f) })
                Rows.Set(candle.GetComponent<LightLevelRandomChanger>(), field, value);
            candle.SetActive(true);
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup(12);
            output.WriteLine($"12:00 lamp {Lamp.intensity:F2}");
            // Each pair is an hour to jump to and how many frames to run there: 18 and 5 are the
            // switch times, where the lamp fades, and 22 and 7 lie between them.
            foreach (var (hour, frames) in new[] { (18, 90), (22, 200), (5, 90), (7, 200) })
            {
                TimeManager.SetCurrentHourAndMinute(hour, 0);
                PlayerLoopRunner.RunFrames(frames);
                output.WriteLine($"{hour:00}:00 +{frames} frames: lamp {Lamp.intensity:F2}, candle {Candle.intensity:F2} r {Candle.pointLightInnerRadius:F2}-{Candle.pointLightOuterRadius:F2}");
            }
            return 0;
        }
    }
}
