// Escape when stuck. After a level entry the escape manager knows the last gate's
// exit; each escape (from the menu's popup caller, confirmed in its popup, which closes the menu) writes an unstuck log,
// fades and teleports there, spends a use kept in a global variable and restarts the cooldown; with no uses left it jumps
// the clock to the forced-sleep time instead, and the end of a sleep's fade-in refills the uses. A stuck zone offers a
// safe place after the player lingers in it.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameplayIngredients;
using TalviNex.Core.EmergencyEscape;
using TalviNex.Core.WallClimbing;
using TalviNex.Time;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.Localization.Settings;

namespace TalviNex.Player
{
    public static class EscapeJob
    {
        public static EmergencyEscapeManager Manager;

        /// <summary>
        /// Adds a child with a TextMeshProUGUI and a LocalizeStringEvent bound to the given entry
        /// in the "UI" table.
        /// </summary>
        static LocalizeStringEvent Text(GameObject parent, string name, string entry)
        {
            var go = UIJobs.Child(parent, name);
            go.AddComponent<TMPro.TextMeshProUGUI>();
            var text = go.AddComponent<LocalizeStringEvent>();
            text.StringReference = new LocalizedString("UI", entry);
            return text;
        }

        /// <summary>The escape popup's prefab (texts, yes/no buttons, the locked-yes mark) and its strings.</summary>
        public static void Popup()
        {
            // The {0} in Escape.Remain and Escape.Cooldown takes the remaining count or the
            // seconds to wait.
            foreach (var (key, text) in new[] { ("Escape.Remain", "Uses left: {0}"), ("Escape.Cooldown", "Wait: {0} s"), ("Escape.Use", "Escape to the last gate?"),
                ("Stuck.Title", "Stuck?"), ("Stuck.Ask", "Move to a safe place?"), ("Stuck.Yes", "Yes"), ("Stuck.No", "Not yet"),
                ("Escape.Home", "Escape to the witch house?"), ("Escape.Event", "Not now."), ("Escape.Wait", "Still cooling down."), ("Escape.Sleep", "You will fall asleep.") })
                LocalizationSettings.RegisterString("UI", key, text);
            TalviNex.Player.Setup.Prefab("PopupCanvas/PopupCanvas", go => go.AddComponent<ViewportBorder>());
            // Left is the yes button and Right the no button; the first selection is yes.
            // StuckZone presses them by these child names.
            TalviNex.Player.Setup.Prefab("DefaultPopupPrefabs/TwoButtonPopup", go =>
            {
                UIJobs.Child(go, "Background");
                var yes = UIJobs.Child(go, "Left").AddComponent<SelectableUiElement>();
                var no = UIJobs.Child(go, "Right").AddComponent<SelectableUiElement>();
                var animator = go.AddComponent<Animator>();
                animator.runtimeAnimatorController = new RuntimeAnimatorController();
                UIJobs.Add<TwoButtonPopup>(go, "_id", "TwoButtonPopup", "_windowAnimator", animator, "_firstSelection", yes, "_leftButton", yes, "_rightButton", no,
                    "_popupTitleText", UIJobs.Child(go, "Title").AddComponent<TMPro.TextMeshProUGUI>(), "_contentsText", Text(go, "Contents", "Stuck.Ask"),
                    "_leftButtonText", Text(yes.gameObject, "Label", "Stuck.Yes"), "_rightButtonText", Text(no.gameObject, "Label", "Stuck.No"));
            });
            // The first selection is No, so Run reaches Yes by following No's right navigation.
            TalviNex.Player.Setup.Prefab("DefaultPopupPrefabs/EmergencyEscapePopup", go =>
            {
                UIJobs.Child(go, "Background");
                var no = UIJobs.Child(go, "No").AddComponent<SelectableUiElement>();
                var yes = UIJobs.Child(go, "Yes").AddComponent<SelectableUiElement>();
                var animator = go.AddComponent<Animator>();
                animator.runtimeAnimatorController = new RuntimeAnimatorController();
                UIJobs.Add<EmergencyEscapePopup>(go, "_id", "EmergencyEscapePopup", "_windowAnimator", animator, "_firstSelection", no, "_yesButton", yes, "_noButton", no,
                    "_remainCountLocalizeStringEvent", Text(go, "Remain", "Escape.Remain"), "_cooldownLocalizeStringEvent", Text(go, "Cooldown", "Escape.Cooldown"),
                    "_informationLocalizeStringEvent", Text(go, "Information", "Escape.Use"), "_yesButtonDeactivateIndicator", UIJobs.Child(go, "YesLocked"),
                    "_useCheckString", new LocalizedString("UI", "Escape.Use"), "_teleportWitchHouseString", new LocalizedString("UI", "Escape.Home"),
                    "_cannotEscapeEventString", new LocalizedString("UI", "Escape.Event"), "_cannotEscapeCooldownString", new LocalizedString("UI", "Escape.Wait"),
                    "_cannotEscapeForceSleepString", new LocalizedString("UI", "Escape.Sleep"));
            });
        }

        public static void Setup()
        {
            Popup();
            // The popup prefabs are registered first, then the gates and player, then the input
            // maps.
            GatesJob.Setup();
            UIJobs.InputMaps("Gameplay", "UI");
            // The climber (not climbing; its own update needs the body the wall-climb job builds).
            var climberObject = new GameObject("Climber");
            climberObject.SetActive(false);
            climberObject.AddComponent<NewWallClimber>().enabled = false;
            climberObject.transform.SetParent(GatesJob.Player.transform);
            climberObject.SetActive(true);
            // Each variable is in use and starts from its InitialValue.
            GlobalVariableMetadata Variable(GlobalVariableData data) => new GlobalVariableMetadata { Use = true, InitialValue = data };
            // The bundle holds one int variable starting at 2, which matches _maxEscapeCount.
            Rows.Set(GameplayIngredients.Manager.Get<GlobalVariableHandler>(), "_metadata", Rows.Asset<GlobalVariableMetadataBundle>("GlobalVariables", "_bundle",
                new object[] { Variable(new GlobalVariableData { ValueType = GlobalVariableData.Type.Int, IntValue = 2 }) }));
            // Resets the global variables so the stored use count starts from its initial value.
            GlobalVariable.Reset();
            var go = new GameObject("EmergencyEscape");
            go.SetActive(false);
            Manager = go.AddComponent<EmergencyEscapeManager>();
            Rows.Set(Manager, "_maxEscapeCount", 2);
            Rows.Set(Manager, "_remainEscapeCountID", 1);
            // A 3 s cooldown; Run waits this long between the menu escape and the direct Escape
            // calls.
            Rows.Set(Manager, "_escapeCooldown", 3f);
            // Kept across scene loads so that the manager outlives the level change made by
            // GatesJob.Pass.
            Object.DontDestroyOnLoad(go);
            go.SetActive(true);
            // The game menu's panel with the escape entry's popup caller.
            var menu = new GameObject("GameMenu").AddComponent<UIPanel>();
            menu.Initialize(null, true);
            // The caller gets the menu panel, which the escape closes.
            Rows.Set(menu.gameObject.AddComponent<EmergencyEscapePopupCaller>(), "_menuUIPanel", menu);
            Object.DontDestroyOnLoad(menu.gameObject);
            // Fixes the clock, so the forced-sleep jump shows as a change in CurrentTime.
            TimeManager.SetCurrentTime(new GameDateTime(1000, 6, 10, 15, 0, 0));
        }

        public static List<string> Run()
        {
            Setup();
            var lines = new List<string>();
            var logs = new List<string>();
            // Keeps only unstuck-teleport logs, each converted to one JSON line.
            LogManager.OnLogWritten += log => { if (log is Log_UnstuckTeleport) logs.Add(JsonlLogWriter.ConvertToJsonLine(log)); };
            var cooldowns = new List<int>();
            // Records each rounded-up cooldown value as it changes.
            Manager.OnCeilCooldownChanged.AddListener(cooldowns.Add);
            var player = GatesJob.Player;
            string State() => $"{player.scene.name} at {player.transform.position}, uses left {Manager.RemainEscapeCount}, cooldown {Manager.CurrentCeilCooldown}";

            lines.Add($"start: exit known {Manager.ExitPositionExist}");
            // Passing the gate makes the exit known; the player is then moved away, to where it is
            // stuck.
            GatesJob.Pass();
            player.transform.position = new Vector3(30, -12, 0);
            lines.Add($"through the gate and stuck: exit known {Manager.ExitPositionExist}; {State()}");
            var menu = Object.FindObjectOfType<EmergencyEscapePopupCaller>();
            // The menu is opened first, so the escape can be seen closing it.
            menu.GetComponent<UIPanel>().Open();
            menu.OpenPopup();
            // 1.5 s lets the popup open and fill its texts.
            PlayerLoopRunner.RunSeconds(1.5f);
            var no = EventSystem.current.currentSelectedGameObject.GetComponent<SelectableUiElement>();
            lines.Add($"menu open {menu.GetComponent<UIPanel>().IsOpened}, popup: {string.Join(" | ", Program.ScreenTexts())}; selected {no.name}, right of it {no.navigation.selectOnRight?.name ?? "nothing"}");
            // Throws if No has no right neighbour.
            EventSystem.current.SetSelectedGameObject(no.navigation.selectOnRight.gameObject);
            // Submitting Yes confirms the escape.
            ExecuteEvents.Execute(EventSystem.current.currentSelectedGameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
            // 2 s covers the fade and the teleport to the exit.
            PlayerLoopRunner.RunSeconds(2f);
            lines.Add($"yes: menu open {menu.GetComponent<UIPanel>().IsOpened}; escaped: {State()}");
            // Another 3 s lets the cooldown finish before the direct calls.
            PlayerLoopRunner.RunSeconds(3f);
            lines.Add($"cooldown steps {string.Join(" ", cooldowns)}");
            // Escape called directly skips the popup and spends the last of the two uses.
            Manager.Escape();
            PlayerLoopRunner.RunSeconds(1.5f);
            lines.Add($"escaped again: {State()}");
            // With no uses left, the clock jumps to the forced-sleep time instead of teleporting.
            Manager.Escape();
            PlayerLoopRunner.RunSeconds(1.5f);
            lines.Add($"no uses left: {State()}, clock {TimeManager.CurrentTime}");
            var done = false;
            // Waits on the end-of-fade-in sleep event, whose end refills the uses, then sets done;
            // RunUntil stops at a limit of 100.
            System.Collections.IEnumerator Wake() { yield return SleepCoroutineEvent.Coroutine_OnEndFadeIn.Invoke(); done = true; }
            Manager.StartCoroutine(Wake());
            PlayerLoopRunner.RunUntil(() => done, 100);
            lines.Add($"after the sleep: uses left {Manager.RemainEscapeCount}");
            // logs[0] throws if no unstuck log was written.
            lines.Add($"unstuck logs: {logs.Count}, first {logs[0]}");
            return lines;
        }

        /// <summary>The stuck zone: the player stays in it (the physics stand-in's stay messages each frame); after the threshold a
        /// popup offers a safe place; a refusal doubles the wait, a yes moves the player there after the delay if still inside.</summary>
        public static List<string> StuckZone()
        {
            Setup();
            var lines = new List<string>();
            var player = GatesJob.Player;
            // The player's collider is the argument of every trigger message sent to the zone.
            var body = player.AddComponent<BoxCollider2D>();
            var zone = new GameObject("StuckZone", typeof(BoxCollider2D)).AddComponent<TalviNex.Puzzles.Common.StuckEscapeZone>();
            var safe = new GameObject("SafeSpot").transform;
            safe.position = new Vector3(0, 5, 0);
            // Stuck threshold 3 s, teleport delay 1 s and a maximum of 2 repeats.
            foreach (var (field, value) in new (string, object)[] { ("_stuckThreshold", 3f), ("_teleportDelay", 1f), ("_maxRepeatCount", 2), ("_safePosition", safe),
                ("_popupTitle", new LocalizedString("UI", "Stuck.Title")), ("_popupContents", new LocalizedString("UI", "Stuck.Ask")),
                ("_popupLeftButtonText", new LocalizedString("UI", "Stuck.Yes")), ("_popupRightButtonText", new LocalizedString("UI", "Stuck.No")) })
                Rows.Set(zone, field, value);
            player.transform.position = new Vector3(7, -3, 0);
            // Starts the stay from the player's spot at (7, -3).
            zone.SendMessage("OnTriggerEnter2D", body);
            float start = UnityEngine.Time.time;
            string Popup() => string.Join(" | ", Program.ScreenTexts());
            // Sends a stay message and runs one frame, repeatedly, until the game time has
            // advanced by the given seconds.
            void Stay(float seconds) { var end = UnityEngine.Time.time + seconds; while (UnityEngine.Time.time < end) { zone.SendMessage("OnTriggerStay2D", body); PlayerLoopRunner.RunFrames(1); } }
            void Press(string button)
            {
                // Selects the popup's child by name, Left for yes and Right for no, and submits
                // it. It throws if no TwoButtonPopup exists.
                EventSystem.current.SetSelectedGameObject(Object.FindObjectOfType<TwoButtonPopup>().transform.Find(button).gameObject);
                ExecuteEvents.Execute(EventSystem.current.currentSelectedGameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
            }
            // At 2.5 s, which is under the 3 s threshold, no popup is shown yet.
            Stay(2.5f);
            lines.Add($"in the zone 2.5 s: popup '{Popup()}'");
            // By 4.5 s the threshold has passed and the popup asks.
            Stay(2f);
            lines.Add($"4.5 s: popup '{Popup()}'");
            // Refusing doubles the wait to 6 s: 5 s later no popup, and by 8 s it is back.
            Press("Right");
            Stay(5f);
            lines.Add($"refused, 5 s later: popup '{Popup()}'");
            Stay(3f);
            lines.Add($"8 s after refusing: popup '{Popup()}'");
            // Accepting starts the 1 s delay: at 0.5 s the player is still at (7, -3), and by 1.5
            // s at the safe spot (0, 5).
            Press("Left");
            Stay(0.5f);
            lines.Add($"accepted, 0.5 s: at {player.transform.position}");
            Stay(1f);
            lines.Add($"1.5 s: at {player.transform.position}");
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run().Concat(StuckZone())) output.WriteLine(line);
            return 0;
        }
    }
}
