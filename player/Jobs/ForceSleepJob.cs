// Forced sleep: staying up past the forced-sleep hour puts Ellie to sleep where she stands. Time stops
// while a copy of her falls asleep in front of the darkening screen (the screen's UI closed, the HUD hidden,
// notifications dropped); once it is dark she is taken to the witch house, wakes at its awake position, and the
// ForceSleep variable says it was a forced sleep. She is up with the note page open and three messages queued: only the
// first is ever shown.
using System.IO;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.Player
{
    public static class ForceSleepJob
    {
        public static void Setup()
        {
            // The scene's notification hub (its prefab, which the boot below instantiates) shows system lines one at a time.
            NotificationsJob.Shown.Clear();
            NotificationsJob.Hub();
            CameraJob.Rig();
            SleepJob.Setup();
            Resources.Unregister("Notification");
            UIJobs.DefaultUI();
            new GameObject("AwakePosition").transform.position = new Vector3(12, 4, 0);
            Object.DontDestroyOnLoad(GameObject.Find("AwakePosition"));
            var house = UIJobs.Add<TeleportAction>(new GameObject("ToWitchHouse"), "_teleportInstigator", true, "_destinationScene", null, "_destinationPosition", new Vector3(10, 4, 0));
            Object.DontDestroyOnLoad(house.gameObject);
            Rows.Set(SleepJob.Processor, "_level0HouseTeleportActions", house);
            Rows.Set(SleepJob.Processor, "_forceSleepAnimation", new AnimationClip { name = "ForceSleep" });
            Rows.Set(SleepJob.Processor, "_keyGuideHiderObject", UIJobs.Child(SleepJob.Processor.gameObject, "KeyGuideHider"));
            var sprite = UIJobs.Child(GameObject.Find("Player"), "Body").AddComponent<SpriteRenderer>();
            sprite.sortingOrder = 3;
        }

        static string Screen() => $"UI open [{UIManager.GetRootUI("DefaultUI").GetOpenedUI()}], HUD shown {HUDVisibilityController.IsShowed(HUDType.All)}, " +
            $"notifications on screen [{NotificationsJob.Screen()}]";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var ellie = GameObject.Find("Player");
            ellie.transform.position = new Vector3(-3, 1, 0);
            TimeManager.SetCurrentTime(new GameDateTime(1000, 3, 9, 2, 0, 0));
            UIManager.GetRootUI("DefaultUI").Open("Note");
            foreach (var text in new[] { "Bag is full", "Mail arrived", "Door locked" })
                NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.Default, new SystemMessageFormat(text));
            NotificationsJob.Watch(0.3f);
            output.WriteLine($"up at 2 a.m.: {Screen()}");
            SleepJob.Processor.Sleep(new Timepass.Data(new GameTime(8, 0, 0)), true);
            PlayerLoopRunner.RunFrames(30);
            output.WriteLine($"falling asleep: time scale {UnityEngine.Time.timeScale}, dummy {(GameObject.Find("Ellie dummy") ? "shown" : "none")}, Ellie at {ellie.transform.position}; {Screen()}");
            PlayerLoopRunner.RunUntil(() => SleepJob.Events.Contains("OnAwake"), 5000);
            output.WriteLine($"awake: {TimeManager.CurrentTime}, time scale {UnityEngine.Time.timeScale}, dummy {(GameObject.Find("Ellie dummy") ? "shown" : "none")}, Ellie at {ellie.transform.position}, " +
                $"ForceSleep {GlobalVariable.Get(1)}; {string.Join(", ", SleepJob.Events)}");
            NotificationsJob.Watch(4f);
            output.WriteLine($"4 s later: notifications ever shown [{string.Join(", ", NotificationsJob.Shown)}]");
            return 0;
        }
    }
}
