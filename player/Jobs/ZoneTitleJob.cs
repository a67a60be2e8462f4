// The zone entry set from Resources gives each scene its localised title, shown by
// its readers: the dialogue's ShowZoneEnterText command (the large centre notice), the map popup and the map page (the
// cave's map unlocked; a scene with no entry has no title, and one with no map data shows the page's notice).
using System.IO;
using System.Linq;
using TMPro;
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

        // The zone notice the sequencer command sent, as the large centre presenter will take it.
        static string Announced()
        {
            var queue = Setup.Get(Setup.Get(Object.FindObjectOfType<NotificationCenter>(), "_largeCenterNotificationPresenter"), "<Queue>k__BackingField");
            return queue is INotificationQueue<INotificationArgument> q && q.HasAny() && q.Pull() is ZoneEnterMessageFormat f ? $"\"{f.ZoneEnterText.GetLocalizedString()}\"" : "nothing";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            MiniMapPageJob.Setup();
            Setup.Notifications();
            TalviNex.Core.MiniMap.MiniMapDataHandler.UnlockMap("Cave");
            foreach (var scene in new[] { "Forest", "Cave", "Village" })
            {
                SequencerJobs.Play($"ShowZoneEnterText({scene})");
                var notice = Announced();
                MiniMapPopup.Show(true, scene, MiniMapJob.Tiles, MiniMapJob.Witch, Core.MiniMap.MarkableObjectRegister.Markables.ToList());
                PlayerLoopRunner.RunSeconds(1.5f);
                var popup = Object.FindObjectOfType<MiniMapPopup>();
                var popupTitle = popup.transform.Find("ZoneName").GetComponent<TextMeshProUGUI>().text;
                popup.Close();
                PlayerLoopRunner.RunSeconds(1.5f);
                MiniMapPageJob.Open(scene);
                var page = MiniMapPageJob.State().Split(", map ")[0].Split("; ")[0];
                UIManager.GetRootUI("DefaultUI").Close();
                GameInputManager.SwitchCurrentActionMapToPreviousActionMap();
                PlayerLoopRunner.RunFrames(2);
                output.WriteLine($"{scene}: entering shows {notice}; the map popup \"{popupTitle}\"; the map page {page}");
            }
            return 0;
        }
    }
}
