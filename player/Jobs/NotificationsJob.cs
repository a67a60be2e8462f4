// On-screen notifications. Boot instantiates the "Notification" prefab (NotificationCenter's
// BeforeSceneLoad hook), whose Awake gives each path one GameNotification with a channel per priority; Notify puts a
// message in its path's channel, the system presenter shows one line at a time, most urgent first, each line fading
// in, holding and fading out; a path that does not take the message's type refuses it, Verify clears a path.
// `notifications presenters`: the hub's other presenters, sent to as the game sends: a reward's money (InventoryUtility.
// GiveCurrency) comes up as an acquire line, a zone's name
// (ZoneEnterNotificationUtility, which clears what the large centre still shows) and a quest's acceptance (QuestNotificationHelper) one after the other in the large centre, the dialogue's Lua NotifyQuestHeaderMessage
// as the quest header, a tutorial line slides in and out; then each line of standard input is a key, `wait` or `dump`.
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

        public static void Setup(System.Action<NotificationCenter> more = null)
        {
            Shown.Clear();
            Hub(more);
            Object.FindObjectsOfType<NotificationCenter>().ToList().ForEach(o => Object.DestroyImmediate(o.gameObject));
            Boot.Start("Village", _ => { });
            Resources.Unregister("Notification");
        }

        /// <summary>The hub prefab as Resources holds it: system and setting lines one on screen at a time, 0.2 s fades, 1 s hold.</summary>
        public static void Hub(System.Action<NotificationCenter> more = null)
        {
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
                more?.Invoke((NotificationCenter)hub);
            });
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

        static T Viewer<T>(string path, System.Action<GameObject> build = null) where T : Component => Player.Setup.Prefab(path, go =>
        {
            go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { clips = new[] { "Enter", "Accept", "Complete" }.Select(n => new AnimationClip { name = n, length = 3f }).ToArray() };
            build?.Invoke(go);
            Player.Setup.Fill(go.AddComponent<T>(), 1);
        }).GetComponent<T>();

        /// <summary>The acquire, large centre, quest header and tutorial presenters with their viewers, as the hub prefab holds them.</summary>
        internal static void Presenters(NotificationCenter hub)
        {
            var acquire = (Component)Player.Setup.Get(hub, "_acquireNotificationPresenter");
            var children = Player.Setup.Add<TweeningChildren>(acquire.transform, "Active");
            Rows.Set(children, "_pivot", (RectTransform)children.transform);
            Rows.Set(acquire, "_tweeningChildren", children);
            Rows.Set(acquire, "_curve", AnimationCurve.Linear(0, 0, 1, 1));
            var line = Viewer<AcquireSingleLineUI>("UI/AcquireLine", go => Player.Setup.Fill(go.AddComponent<TweenableUIElement>(), 1));
            foreach (var (field, value) in new[] { ("_fadeInDuration", 0.2f), ("_fadeOutDuration", 0.2f), ("_duration", 2f) }) Rows.Set(line, field, value);
            Rows.Set(acquire, "_prefab", line);
            var center = (Component)Player.Setup.Get(hub, "_largeCenterNotificationPresenter");
            Rows.Set(center, "_questNotificationViewerPrefab", Viewer<QuestNotificationViewer>("UI/QuestCenter"));
            Rows.Set(center, "_zoneEnterNotificationViewerPrefab", Viewer<ZoneEnterNotificationViewer>("UI/ZoneCenter"));
            var header = (Component)Player.Setup.Get(hub, "_questHeaderNotificationPresenter");
            Rows.Set(header, "_questGroupConverter", ScriptableObject.CreateInstance<TalviNex.Quest.QuestGroupConverter>());
            Rows.Set(header, "_viewer", Player.Setup.Add<QuestHeaderNotificationViewer>(header.transform, "Header"));
            var tutorial = (Component)Player.Setup.Get(hub, "_tutorialNotificationPresenter");
            Rows.Set(tutorial, "_tutorialNotificationViewerPrefab", Viewer<TutorialNotificationViewer>("UI/TutorialLine"));
            Rows.Set(tutorial, "_slideTime", 0.3f);
            Rows.Set(tutorial, "_maintainTime", 2f);
        }

        public static void Screens(TextReader input, TextWriter output)
        {
            Setup(Presenters);
            // The player's purse (inventory 1) in witch money, and the coin icons.
            Resources.Unregister("StaticVariables");
            Resources.Register("StaticVariables", ScriptableObject.CreateInstance(Boot.Game.GetType("TalviNex.StaticVariableAsset")));
            var coins = Opsive.UltimateInventorySystem.Exchange.Currency.Create(InventoryUtility.CURRENCY_NAME_WITCH_MONEY);
            Opsive.UltimateInventorySystem.Core.InventorySystemManager.RegisterCurrency(coins);
            var player = new GameObject("Player");
            player.SetActive(false);
            player.AddComponent<Opsive.UltimateInventorySystem.Core.InventoryCollections.Inventory>();
            player.AddComponent<Opsive.UltimateInventorySystem.Exchange.CurrencyOwner>();
            player.AddComponent<Opsive.UltimateInventorySystem.Core.InventoryCollections.InventoryIdentifier>();
            player.SetActive(true);
            PixelCrushers.QuestMachine.QuestMachine.UnregisterAllQuestAssets();
            var quest = ScriptableObject.CreateInstance<PixelCrushers.QuestMachine.Quest>();
            quest.name = quest.id.value = "LostCat";
            quest.title = new PixelCrushers.StringField("The lost cat");
            quest.group = new PixelCrushers.StringField("Errand");
            quest.SetRuntimeReferences();
            PixelCrushers.QuestMachine.QuestMachine.RegisterQuestAsset(quest);
            new GameObject("Dialogue Manager").AddComponent<CustomDialogueLuaFunctions>();
            UnityEngine.Localization.Settings.LocalizationSettings.RegisterString("Zones", "Forest", "Whispering Forest");

            InventoryUtility.GiveCurrency(new Opsive.UltimateInventorySystem.Exchange.CurrencyAmount(coins, 250));
            ZoneEnterNotificationUtility.Notify(new ZoneEnterMessageFormat(new UnityEngine.Localization.LocalizedString("Zones", "Forest")));
            new GameObject("Quests").AddComponent<QuestNotificationHelper>().NotifyAccept(quest);
            PixelCrushers.DialogueSystem.Lua.Run("NotifyQuestHeaderMessage(\"LostCat\")");
            NotificationCenter.Notify<INotificationArgument>(NotificationPath.TutorialMessage, Priority.High, new TutorialMessageFormat("Hold the key to run."));
            Program.Play(input, output);
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            if (args.Length > 0 && args[0] == "presenters") { Screens(input, output); return 0; }
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
