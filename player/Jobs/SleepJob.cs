// Sleep, dream and wake up. A bed's graph calls SleepProcessor.Sleep: pauses and UI are reset, the screen
// fades out, the clock moves on by the data's time, the sleep is logged and the ForceSleep variable written, the game is
// saved while asleep (the sleep flag set, then cleared), and after the fade-in "OnSleeping" and "OnAwake" go out. A save
// made while asleep wakes the player when it is loaded; forced sleep moves the clock to 2 a.m. Last the bed's popup
// (SleepHelper): at 06:30 it offers sleep until 08:00 today, refused; at 23:30 until 08:00 tomorrow, accepted: the bed's
// fade sleeps her to 08:00 with fatigue full, and the wake-up event puts her by the bed.
using System.Collections.Generic;
using System.IO;
using GameplayIngredients;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Exchange;
using TalviNex.AudioControl;
using TalviNex.Contents;
using TalviNex.Save;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.Player
{
    public static class SleepJob
    {
        public static readonly List<string> Events = new List<string>();
        public static SleepProcessor Processor;
        public static SleepDataSaver Saver;
        static bool _listening;

        public static void Setup()
        {
            Events.Clear();
            TitleScene.Assets();
            // $0004: the house's level (false: the first house).
            GlobalVariablesJob.Setup(GlobalVariablesJob.Variable(GlobalVariableData.Type.Boolean, false));
            InventorySystemManager.Clear();
            _ = InventorySystemManager.Instance;
            foreach (var name in new[] { InventoryUtility.CURRENCY_NAME_MONEY, InventoryUtility.CURRENCY_NAME_WITCH_MONEY, InventoryUtility.CURRENCY_NAME_RITORING })
                InventorySystemManager.RegisterCurrency(Currency.Create(name));
            var player = TalviNex.Player.Setup.Player("Player");
            player.SetActive(false);
            player.AddComponent<Animator>();
            Rows.Set(player.AddComponent<Inventory>(), "m_ItemCollections", new List<ItemCollection> { new ItemCollection { Name = "Bag" } });
            player.AddComponent<CurrencyOwner>();
            player.AddComponent<InventoryIdentifier>();
            UIJobs.Child(player, "Driver").AddComponent<VehicleDriver>();
            player.SetActive(true);
            // The player and the sleep processor live in the persistent gameplay objects, which a load keeps.
            Object.DontDestroyOnLoad(player);
            InventoryUtility.PlayerCurrencyOwner.AddCurrency(InventorySystemManager.GetCurrency(InventoryUtility.CURRENCY_NAME_MONEY), 120);
            UIJobs.InputMaps("Gameplay", "UI");

            var go = new GameObject("SleepProcessor");
            go.SetActive(false);
            var notifier = go.AddComponent<EventNotifier>();
            Saver = go.AddComponent<SleepDataSaver>();
            go.AddComponent<LocationalAudioPlayer>();
            go.AddComponent<DreamAnimationPlayer>();
            Processor = UIJobs.Add<SleepProcessor>(go, "ForceSleepGlobalVariable", 1, "HouseLevelGlobalVariable", 4, "_forceSleepFader", go.AddComponent<ForceSleepFader>(),
                "_releaseAllGridBuildingResourcesAction", go.AddComponent<ReleaseAllAddressableLoadersAction>());
            Rows.Set(Saver, "_sleepProcessor", Processor);
            go.SetActive(true);
            Object.DontDestroyOnLoad(go);
            // The messenger's listeners outlive a boot: registered once a process.
            if (!_listening) foreach (var name in new[] { "OnSleeping", "OnAwake" }) Messager.RegisterMessage(name, _ => Events.Add(name));
            _listening = true;
            LogManager.OnLogWritten += log => { if (log is Log_Save save) Events.Add($"log {JsonlLogWriter.ConvertToJsonLine(save)}"); };
            PlayerLoopRunner.Frame();
        }

        /// <summary>The bed (SleepHelper): its popup names the wake-up time (today's or tomorrow's); yes runs the bed's fade,
        /// whose fade-out (as the bed's prefab wires it) sleeps: the clock to the wake-up time, fatigue full, and after the wake-up
        /// event the player by the bed.</summary>
        public static List<string> Bed(GameDateTime now, bool yes)
        {
            Setup();
            EscapeJob.Popup();
            LocalizationSettings.RegisterString("UI", "Bed.Today", "Sleep until {0}?");
            LocalizationSettings.RegisterString("UI", "Bed.Tomorrow", "Sleep until {0} tomorrow?");
            var player = PlayerCharacterFinder.GameObject;
            var fatigue = player.AddComponent<Fatigue>();
            fatigue.CurrentValue = 10f;
            var light = new GameObject("GlobalLight");
            light.SetActive(false);
            light.AddComponent<UnityEngine.Rendering.Volume>();
            UIJobs.Add<TalviNex.VisualControl.RuntimeVisualPresetApplier>(light, "_light2D", light.AddComponent<UnityEngine.Rendering.Universal.Light2D>());
            light.SetActive(true);
            new GameObject("BedSide").transform.position = new Vector3(4, 2, 0);
            var bed = new GameObject("Bed");
            bed.SetActive(false);
            var fade = UIJobs.Add<FadeInOutHelper>(bed, "_startDelay", 0.1f, "_endDelay", 0.1f, "_waitTime", 0.2f);
            var helper = UIJobs.Add<SleepHelper>(bed, "_awakenPositionTag", "BedSide", "_wakeUpHour", 8, "_popupTodayText", new LocalizedString("UI", "Bed.Today"),
                "_popupTomorrowText", new LocalizedString("UI", "Bed.Tomorrow"), "_fadeInOutHelper", fade);
            ((UnityEngine.Events.UnityEvent)TalviNex.Player.Setup.Get(fade, "_onFadeOut")).AddListener(() => helper.Sleep("WakeUp"));
            bed.SetActive(true);
            var lines = new List<string>();
            System.Action woke = () => lines.Add($"wake-up event: clock {TimeManager.CurrentTime}, fatigue {fatigue.CurrentValue}/{fatigue.MaxValue}");
            EventTriggerManager.AddListener("WakeUp", woke);
            TimeManager.SetCurrentTime(now);
            helper.SleepPopup();
            PlayerLoopRunner.RunSeconds(1.5f);
            lines.Add($"{now.Hour:00}:{now.Minute:00}, the bed: {string.Join(" | ", Program.ScreenTexts())}");
            EventSystem.current.SetSelectedGameObject(Object.FindObjectOfType<TwoButtonPopup>().transform.Find(yes ? "Left" : "Right").gameObject);
            ExecuteEvents.Execute(EventSystem.current.currentSelectedGameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
            PlayerLoopRunner.RunSeconds(3f);
            lines.Add($"{(yes ? "yes" : "no")}, 3 s: clock {TimeManager.CurrentTime}, fatigue {fatigue.CurrentValue}/{fatigue.MaxValue}, player at {player.transform.position}");
            EventTriggerManager.RemoveListener("WakeUp", woke);
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            TimeManager.SetCurrentTime(new GameDateTime(1000, 3, 7, 23, 30, 0));
            GlobalVariable.Set(1, true);
            Processor.Sleep(new Timepass.Data(new GameTime(8, 30, 0)), false);
            PlayerLoopRunner.RunUntil(() => Events.Contains("OnAwake"), 3000);
            output.WriteLine($"slept at 23:30 for 8 h 30: now {TimeManager.CurrentTime}; ForceSleep {GlobalVariable.Get(1)}; sleeping flag saved {SaveFunction.Load("System_Sleep_IsSleepData", out bool asleep) && asleep}");
            output.WriteLine(string.Join("\n", Events));

            // A session saved while asleep (and with sleep stopped), loaded back.
            Events.Clear();
            Saver.IsSleepFlag = Saver.SleepStopFlag = true;
            Saver.Save();
            var path = SaveJob.SaveSession();
            Saver.SleepStopFlag = Processor.StopSleep = false;
            SaveJob.Load(path);
            SaveFunction.Load("System_Sleep_StopSleepFlag", out bool stopSaved);
            SaveFunction.Load("System_Sleep_IsSleepData", out bool asleepSaved);
            output.WriteLine($"loaded a save made asleep: {string.Join(", ", Events)}; sleep stopped {Processor.StopSleep}, saved again as stopped {stopSaved}, asleep {asleepSaved}");

            TimeManager.SetCurrentTime(new GameDateTime(1000, 3, 8, 23, 0, 0));
            SleepUtility.SetTimeToForceSleepTime();
            var late = TimeManager.CurrentTime;
            SleepUtility.SetTimeToForceSleepTime();
            output.WriteLine($"forced sleep time from 23:00: {late}; from there again: {TimeManager.CurrentTime}");
            foreach (var line in Bed(new GameDateTime(1000, 3, 9, 6, 30, 0), false)) output.WriteLine(line);
            foreach (var line in Bed(new GameDateTime(1000, 3, 9, 23, 30, 0), true)) output.WriteLine(line);
            return 0;
        }
    }
}
