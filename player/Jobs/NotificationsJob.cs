// Issue 19 job 22 (133): on-screen notifications. Boot instantiates the "Notification" prefab (NotificationCenter's
// BeforeSceneLoad hook), whose Awake gives each path one GameNotification with a channel per priority; Notify puts a
// message in its path's channel, the system presenter shows one line at a time, most urgent first, each line fading
// in, holding and fading out; a path that does not take the message's type refuses it, Verify clears a path.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;

namespace TalviNex.Player
{
    public static class NotificationsJob
    {
        public static readonly List<string> Shown = new List<string>();

        /// <summary>The hub prefab as Resources holds it: system and setting lines one on screen at a time, 0.2 s fades, 1 s hold.</summary>
        public static void Setup()
        {
            Shown.Clear();
            var line = Player.Setup.Prefab("UI/NotificationLine", go =>
            {
                var ui = Player.Setup.Fill(go.AddComponent<NotificationSingleLineUI>(), 1);
                foreach (var (field, value) in new[] { ("_fadeInDuration", 0.2f), ("_fadeOutDuration", 0.2f), ("_duration", 1f) }) Rows.Set(ui, field, value);
            }).GetComponent<NotificationSingleLineUI>();
            Player.Setup.Prefab("Notification", go =>
            {
                var hub = Player.Setup.Fill(go.AddComponent<NotificationCenter>(), 2);
                foreach (var field in new[] { "_systemNotificationPresenter", "_settingSystemNotificationPresenter" })
                {
                    Rows.Set(Player.Setup.Get(hub, field), "_maxQueue", 1f);
                    Rows.Set(Player.Setup.Get(hub, field), "_viewerPrefab", line);
                }
            });
            Object.FindObjectsOfType<NotificationCenter>().ToList().ForEach(o => Object.DestroyImmediate(o.gameObject));
            Boot.Start("Village", _ => { });
            Resources.Unregister("Notification");
        }

        static Transform Pivot(string presenter) => (Transform)Player.Setup.Get(Player.Setup.Get(Object.FindObjectOfType<NotificationCenter>(), presenter), "_activePivot");

        /// <summary>The lines on screen of a presenter, with their alpha.</summary>
        public static string Screen(string presenter = "_systemNotificationPresenter") =>
            string.Join(", ", Pivot(presenter).GetComponentsInChildren<NotificationSingleLineUI>().Select(l => $"'{l.GetComponentInChildren<TextMeshProUGUI>(true).text}' {((CanvasGroup)Player.Setup.Get(l, "_canvasGroup")).alpha:0.##}"));

        /// <summary>Runs frames for the given time, noting each line as it comes up.</summary>
        public static void Watch(float seconds, string presenter = "_systemNotificationPresenter")
        {
            string Key(NotificationSingleLineUI l) => l.GetInstanceID() + ":" + l.GetComponentInChildren<TextMeshProUGUI>(true).text;
            var seen = new HashSet<string>(Pivot(presenter).GetComponentsInChildren<NotificationSingleLineUI>().Select(Key));
            for (var t = 0f; t < seconds; t += 0.05f)
            {
                PlayerLoopRunner.RunSeconds(0.05f);
                var now = Pivot(presenter).GetComponentsInChildren<NotificationSingleLineUI>().ToList();
                foreach (var l in now)
                    if (seen.Add(Key(l))) Shown.Add(l.GetComponentInChildren<TextMeshProUGUI>(true).text);
                seen.IntersectWith(now.Select(Key));
            }
        }

        public static List<string> Run()
        {
            Setup();
            var lines = new List<string>();
            var sent = new[] { (Priority.Low, "Bag is full"), (Priority.Urgent, "Saving failed"), (Priority.Default, "Mail arrived") }
                .Select(m => NotificationCenter.Notify(NotificationPath.SystemMessage, m.Item1, new SystemMessageFormat(m.Item2)));
            lines.Add($"three system messages (Low, Urgent, Default) sent: {string.Join(", ", sent)}");
            Watch(0.3f);
            lines.Add($"0.3 s: on screen {Screen()}");
            Watch(1.5f);
            lines.Add($"1.8 s: on screen {Screen()}");
            Watch(3f);
            lines.Add($"4.8 s: shown in order [{string.Join(", ", Shown)}], on screen now [{Screen()}]");
            lines.Add($"a system message on the item path: {NotificationCenter.Notify(NotificationPath.AcquirementItemMessage, Priority.High, new SystemMessageFormat("wrong path"))}");
            NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.High, new SystemMessageFormat("Quest accepted"));
            NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.Low, new SystemMessageFormat("Door locked"));
            Watch(0.5f);
            lines.Add($"two more sent: on screen {Screen()}");
            lines.Add($"verify the system path: {NotificationCenter.Verify<SystemMessageFormat>(NotificationPath.SystemMessage)}");
            Watch(2f);
            lines.Add($"2 s later: on screen [{Screen()}], shown [{string.Join(", ", Shown)}]");
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
