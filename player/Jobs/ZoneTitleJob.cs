// Job 30 (160): the zone entry set from Resources gives each scene its localised title and transition (custom or the set's default).
using System.IO;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace TalviNex.Player
{
    public static class ZoneTitleJob
    {
        static ZoneEnterEffect Entry(string scene, string title, bool custom, string type = null, float enter = 0, float exit = 0)
        {
            LocalizationSettings.RegisterString("Zones", scene, title);
            return new ZoneEnterEffect
            {
                SceneReference = Rows.Make<SceneReference>("_scenePath", $"Assets/Scenes/{scene}.unity"),
                EnterText = Rows.Asset<ZoneEnterText>(scene + "Text", "ZoneText", new LocalizedString("Zones", scene)),
                UseCustomTransition = custom, ZoneTransitionType = type, EnterTransitionDuration = enter, ExitTransitionDuration = exit,
            };
        }

        // The game reads the set once (a static of ZoneEnterEffectHandler), so every job that shows zone names registers this same one.
        public static void Register()
        {
            Resources.Unregister("ZoneEnterEffectSet");
            Resources.Register("ZoneEnterEffectSet", Rows.Asset<ZoneEnterEffectSet>("ZoneEnterEffectSet", "_zoneEnterEffects",
                new object[] { Entry("Forest", "Whispering Forest", false), Entry("Cave", "Star Sea Cave", true, "Iris", 1.5f, 0.8f) }));
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Register();
            Boot.Start("Forest", _ => { });
            var set = ZoneEnterEffectHandler.ZoneEnterEffectSet;
            foreach (var scene in new[] { "Forest", "Cave", "Village" })
            {
                if (!(set[scene] is ZoneEnterEffect e)) { output.WriteLine($"{scene}: no entry, {set.DefaultTransitionType} {set.DefaultEnterTransitionDuration}/{set.DefaultExitTransitionDuration} s"); continue; }
                var (type, enter, exit) = e.UseCustomTransition ? (e.ZoneTransitionType, e.EnterTransitionDuration, e.ExitTransitionDuration)
                    : (set.DefaultTransitionType, set.DefaultEnterTransitionDuration, set.DefaultExitTransitionDuration);
                output.WriteLine($"{scene}: \"{e.EnterText.ZoneText.GetLocalizedString()}\", {type} {enter}/{exit} s");
            }
            return 0;
        }
    }
}
