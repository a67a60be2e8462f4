// The player enters a zone; the global light follows its weather's letter-time presets through the day;
// the scene's VisualChecker previews the zone at 09:00 at once (clock and light).
using System.IO;
using TalviNex.Time;
using TalviNex.VisualControl;
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace TalviNex.Player
{
    public static class ZoneLightingJob
    {
        /// <summary>
        /// Set inside the Boot.Start callback, so it is null until Setup has run.
        /// </summary>
        public static Light2D Light;

        static VisualPreset Preset(Color color, float intensity) => Rows.Make<VisualPreset>("_lightData", new LightData(color, intensity));

        public static void Setup()
        {
            // Night runs from 18:00 to 06:00, crossing midnight, so 21:00 falls in it.
            var letters = Rows.Asset<LetterTimeSet>("LetterTimeSet", "_letterTimes", new object[] {
                new LetterTime("Morning", 6, 0, 12, 0), new LetterTime("Day", 12, 0, 18, 0), new LetterTime("Night", 18, 0, 6, 0) });
            // One preset per letter time, listed in the same order: warm at 0.8 for Morning, white
            // at 1 for Day, blue at 0.4 for Night.
            var presets = Rows.Asset<LetterTimeDefinedVisualPresets>("ForestNormal", "_letterTimeSet", letters,
                "_visualPresets", new object[] { Preset(new Color(1f, 0.8f, 0.6f), 0.8f), Preset(Color.white, 1f), Preset(new Color(0.2f, 0.3f, 0.6f), 0.4f) });
            // Profiles are keyed by weather name; only "Normal" is given.
            var zone = Rows.Asset<ZoneVisual>("ForestVisual", "_letterTimeVisualProfileDictionary", new StringLetterTimeVisualProfileDictionary { ["Normal"] = presets });
            Resources.Register("GroupVisuals/Forest", Rows.Asset<GroupVisual>("Forest", "_zoneVisual", zone,
                "_sceneReferences", new object[] { Rows.Make<SceneReference>("_scenePath", "Assets/Scenes/Forest.unity") }));
            // Each runtime profile is unregistered before being registered again, so a repeated
            // Setup replaces the old profile rather than adding a second one.
            foreach (var profile in new[] { "Previous", "Next", "Current" })
            {
                Resources.Unregister("RuntimeVisualApplier_Profile_" + profile);
                Resources.Register("RuntimeVisualApplier_Profile_" + profile, ScriptableObject.CreateInstance<UnityEngine.Rendering.VolumeProfile>());
            }
            Boot.Start("Forest", _ =>
            {
                // The global light carries a Volume beside the applier, and the applier is given
                // this light to drive.
                var go = new GameObject("GlobalLight");
                Light = go.AddComponent<Light2D>();
                go.AddComponent<UnityEngine.Rendering.Volume>();
                UIJobs.Add<RuntimeVisualPresetApplier>(go, "_light2D", Light);
            });
            // The zone visual is chosen only after Boot.Start has built the light and applier.
            ZoneVisualSelector.SetCurrentVisual("Forest");
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine($"zone visual: {ZoneVisualSelector.CurrentZoneVisual?.name}, weather {ZoneVisualSelector.Weather}");
            foreach (var (h, m) in new[] { (6, 0), (9, 0), (12, 0), (15, 0), (21, 0) })
            {
                // Each step moves the clock straight to the given time, then runs a little over a
                // second of frames before the light is read.
                TimeManager.SetCurrentHourAndMinute(h, m);
                PlayerLoopRunner.RunSeconds(1.1f);
                var c = Light.color;
                output.WriteLine($"{h:00}:{m:00} light ({c.r:0.00}, {c.g:0.00}, {c.b:0.00}) intensity {Light.intensity:0.00}");
            }
            var checker = Light.gameObject.AddComponent<VisualChecker>();
            (checker.Hour, checker.ZoneVisualToCheck, checker.Applier, checker.Activate) = (9, ZoneVisualSelector.CurrentZoneVisual, Light.GetComponent<RuntimeVisualPresetApplier>(), true);
            // UpdateVisual is called directly with no frame run, so the printed clock and light
            // are what this one call sets.
            checker.UpdateVisual();
            output.WriteLine($"visual checker at 09:00, no frame run: clock {TimeManager.CurrentTime.TimeOfDay}, light ({Light.color.r:0.00}, {Light.color.g:0.00}, {Light.color.b:0.00}) intensity {Light.intensity:0.00}");
            return 0;
        }
    }
}
