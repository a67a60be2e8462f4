// The time picker (hour and minute cursors wrapping at the bounds), the two-button confirm popup (a button's callback at the hide's start, or after the popup has
// completely closed with the complete-close callback), and the emergency-escape confirmation (its reason text, Yes
// reachable or not, the cooldown counting down while it is open, Yes running the escape once closed).
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.Localization.Settings;

namespace TalviNex.Player
{
    /// <summary>
    /// Builds the popup prefabs and drives the time picker, confirm and escape popups through
    /// selection and submit events.
    /// </summary>
    public static class PopupsJob
    {
        /// <summary>
        /// A child with a TextMeshPro label and a LocalizeStringEvent; the event is returned, since
        /// the popups set their localized texts through it.
        /// </summary>
        static LocalizeStringEvent Text(GameObject parent, string name)
        {
            var go = UIJobs.Child(parent, name);
            go.AddComponent<TextMeshProUGUI>();
            return go.AddComponent<LocalizeStringEvent>();
        }

        /// <summary>
        /// An Animator with an empty controller, enough to fill each popup's window animator field.
        /// </summary>
        static Animator Animator(GameObject go)
        {
            var animator = go.AddComponent<Animator>();
            animator.runtimeAnimatorController = new RuntimeAnimatorController();
            return animator;
        }

        /// <summary>
        /// Only references a "UI" key; the text must already be registered, which Setup does.
        /// </summary>
        static LocalizedString S(string key) => new LocalizedString("UI", key);

        public static void Setup()
        {
            // All popup strings are registered at once. "Uses" and "Cooldown" carry a {0} slot for
            // the count.
            foreach (var (key, text) in new[] { ("Quit", "Quit the game?"), ("Yes", "Yes"), ("No", "No"), ("Uses", "Uses left: {0}"),
                ("Cooldown", "Wait {0} s"), ("Escape", "Escape to the last gate?"), ("Home", "Go back to the witch's house?"),
                ("Event", "You cannot escape now."), ("CoolingDown", "You cannot escape yet."), ("Sleep", "No escapes left: you will fall asleep."), ("WakeUp", "Wake up at?") })
                LocalizationSettings.RegisterString("UI", key, text);
            // The popup canvas prefab carries a ViewportBorder.
            TalviNex.Player.Setup.Prefab("PopupCanvas/PopupCanvas", go => go.AddComponent<ViewportBorder>());
            // Both buttons get Label children for their texts, and the left button takes the first
            // selection.
            TalviNex.Player.Setup.Prefab("DefaultPopupPrefabs/TwoButtonPopup", go =>
            {
                var left = UIJobs.Child(go, "Left").AddComponent<SelectableUiElement>();
                var right = UIJobs.Child(go, "Right").AddComponent<SelectableUiElement>();
                UIJobs.Add<TwoButtonPopup>(go, "_id", "TwoButtonPopup", "_windowAnimator", Animator(go), "_onCloseStarted", new UnityEvent(),
                    "_onCompletelyClosed", new UnityEvent(), "_popupTitleText", UIJobs.Child(go, "Title").AddComponent<TextMeshProUGUI>(),
                    "_contentsText", Text(go, "Contents"), "_leftButton", left, "_leftButtonText", Text(left.gameObject, "Label"),
                    "_rightButton", right, "_rightButtonText", Text(right.gameObject, "Label"), "_firstSelection", left);
            });
            // No is the first selection. Yes has a "Locked" child as its deactivate indicator, and
            // the cannot-escape strings cover an event, a cooldown and forced sleep.
            TalviNex.Player.Setup.Prefab("DefaultPopupPrefabs/EmergencyEscapePopup", go =>
            {
                var yes = UIJobs.Child(go, "Yes").AddComponent<SelectableUiElement>();
                var no = UIJobs.Child(go, "No").AddComponent<SelectableUiElement>();
                UIJobs.Add<EmergencyEscapePopup>(go, "_id", "EmergencyEscapePopup", "_windowAnimator", Animator(go), "_onCloseStarted", new UnityEvent(),
                    "_onCompletelyClosed", new UnityEvent(), "_remainCountLocalizeStringEvent", Text(go, "Uses"), "_cooldownLocalizeStringEvent", Text(go, "Cooldown"),
                    "_informationLocalizeStringEvent", Text(go, "Information"), "_statusTextColor", Color.red, "_useCheckString", S("Escape"),
                    "_teleportWitchHouseString", S("Home"), "_cannotEscapeEventString", S("Event"), "_cannotEscapeCooldownString", S("CoolingDown"),
                    "_cannotEscapeForceSleepString", S("Sleep"), "_yesButton", yes, "_noButton", no, "_yesButtonDeactivateIndicator", UIJobs.Child(yes.gameObject, "Locked"),
                    "_firstSelection", no);
                ((LocalizeStringEvent)TalviNex.Player.Setup.Get(go.GetComponent<EmergencyEscapePopup>(), "_remainCountLocalizeStringEvent")).StringReference = S("Uses");
                ((LocalizeStringEvent)TalviNex.Player.Setup.Get(go.GetComponent<EmergencyEscapePopup>(), "_cooldownLocalizeStringEvent")).StringReference = S("Cooldown");
            });
            // Hour and minute are movable elements, each showing its value in a Value child.
            TalviNex.Player.Setup.Prefab("DefaultPopupPrefabs/TimePickerPopup", go =>
            {
                var hour = UIJobs.Child(go, "Hour").AddComponent<SelectableUiElementWithMove>();
                var minute = UIJobs.Child(go, "Minute").AddComponent<SelectableUiElementWithMove>();
                UIJobs.Add<TimePickerPopup>(go, "_id", "TimePickerPopup", "_windowAnimator", Animator(go), "_onCloseStarted", new UnityEvent(),
                    "_onCompletelyClosed", new UnityEvent(), "_contentsText", Text(go, "Question"), "_hourElement", hour, "_minuteElement", minute,
                    "_hourText", UIJobs.Child(hour.gameObject, "Value").AddComponent<TextMeshProUGUI>(),
                    "_minuteText", UIJobs.Child(minute.gameObject, "Value").AddComponent<TextMeshProUGUI>(), "_firstSelection", hour);
            });
            // The "Village" scene boots with a "Menu" selectable that holds selection before any
            // popup opens.
            Boot.Start("Village", _ => new GameObject("Menu").AddComponent<SelectableUiElement>());
            UIJobs.InputMaps("Gameplay", "UI");
            // Menu is selected so the event system already has a selection when a popup opens.
            EventSystem.current.SetSelectedGameObject(GameObject.Find("Menu"));
        }

        /// <summary>
        /// GameObject.Find sees only active objects, so the button must be showing under a unique
        /// name. It sends cancel when asked, submit otherwise.
        /// </summary>
        public static void Press(string button, bool cancel = false)
        {
            var target = GameObject.Find(button);
            EventSystem.current.SetSelectedGameObject(target);
            if (cancel) ExecuteEvents.Execute(target, new BaseEventData(EventSystem.current), ExecuteEvents.cancelHandler);
            else ExecuteEvents.Execute(target, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        }

        /// <summary>Shows the confirm popup, presses <paramref name="button"/> and returns the order of the callbacks with the
        /// popup's state at each.</summary>
        public static string Confirm(string button, bool afterCompletelyClose)
        {
            var log = new List<string>();
            // Declared before Show so the callbacks' State reads the popup once Show has assigned
            // it.
            UIPanel popup = null;
            string State() => popup.IsOpened ? "popup open" : "popup closed";
            // Yes and No get their texts and logging callbacks, plus a complete-close callback.
            // afterCompletelyClose goes to both of the last two parameters.
            popup = TwoButtonPopup.Show(null, true, S("Quit"), S("Yes"), () => log.Add("yes: " + State()), S("No"), () => log.Add("no: " + State()),
                () => log.Add("complete close: " + State()), afterCompletelyClose, afterCompletelyClose);
            // 1.5 s pass before the shown texts are read, and again after the press.
            PlayerLoopRunner.RunSeconds(1.5f);
            log.Add("shown: " + string.Join(" | ", Program.ScreenTexts()));
            Press(button);
            PlayerLoopRunner.RunSeconds(1.5f);
            // Logs which object holds selection once the popup is gone, or "none".
            log.Add($"selected {EventSystem.current.currentSelectedGameObject?.name ?? "none"}");
            return string.Join("; ", log);
        }

        /// <summary>Shows the escape popup; returns its texts and whether Yes can be reached from No.</summary>
        public static string Escape(int uses, int cooldown, bool exit, UnityEvent<int> cooldownChanged, System.Action execute)
        {
            // The shared cooldown event is handed to the popup, so a later Invoke reaches it while
            // it is open.
            EmergencyEscapePopup.Show(true, uses, cooldown, exit, cooldownChanged, execute);
            PlayerLoopRunner.RunSeconds(1.5f);
            return EscapeState();
        }

        public static string EscapeState()
        {
            // A missing "No" object means no escape popup is active.
            var no = GameObject.Find("No")?.GetComponent<SelectableUiElement>();
            // Yes counts as reachable when No's navigation to the right points to something.
            return no == null ? "closed" : string.Join(" | ", Program.ScreenTexts()) + $"; yes reachable {no.navigation.selectOnRight != null}";
        }

        /// <summary>
        /// Selects the element, sends one move event, then reads both Value texts as "hour:minute".
        /// </summary>
        static string Move(string element, MoveDirection direction)
        {
            var target = GameObject.Find(element);
            EventSystem.current.SetSelectedGameObject(target);
            ExecuteEvents.Execute(target, new AxisEventData(EventSystem.current) { moveDir = direction }, ExecuteEvents.moveHandler);
            return $"{GameObject.Find("Hour").GetComponentInChildren<TextMeshProUGUI>().text}:{GameObject.Find("Minute").GetComponentInChildren<TextMeshProUGUI>().text}";
        }

        /// <summary>Picks a wake-up time between 9:00 and 18:00 from 17:30 with the hour and minute cursors; returns the
        /// time shown after each move and the time handed back.</summary>
        public static string PickTime()
        {
            var picked = "none";
            // Times are minutes since midnight: 540 is 9:00, 1080 is 18:00 and 1050 is 17:30. The
            // callback prints minutes as two digits.
            TimePickerPopup.Show(true, S("WakeUp"), 540, 1080, 1050, time => picked = $"{time.Hours}:{time.Minutes:00}");
            PlayerLoopRunner.RunSeconds(1.5f);
            // The moves are minute up twice, hour up, hour down, then minute left, with the time
            // shown after each.
            var moves = string.Join(", ", Move("Minute", MoveDirection.Up), Move("Minute", MoveDirection.Up), Move("Hour", MoveDirection.Up),
                Move("Hour", MoveDirection.Down), Move("Minute", MoveDirection.Left));
            // Submit on Minute confirms the shown time into picked.
            Press("Minute");
            PlayerLoopRunner.RunSeconds(1.5f);
            return $"{moves}; picked {picked}";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine("time picker: " + PickTime());
            // Left carries the Yes text; Right, the No button, is tried with the complete-close
            // flag set.
            output.WriteLine("confirm, yes: " + Confirm("Left", false));
            output.WriteLine("confirm, no after the popup has closed: " + Confirm("Right", true));
            // One cooldown event and one counter are shared by every escape popup below.
            var cooldown = new UnityEvent<int>();
            var escaped = 0;
            // Two uses, no cooldown and an exit gate, the case where Yes should be usable.
            output.WriteLine("escape, ready: " + Escape(2, 0, true, cooldown, () => escaped++));
            // Pressing Yes should run execute after the close, which the escaped count shows.
            Press("Yes");
            PlayerLoopRunner.RunSeconds(1.5f);
            output.WriteLine($"yes: {EscapeState()}, escaped {escaped}");
            output.WriteLine("escape, no exit gate: " + Escape(1, 0, false, cooldown, () => escaped++));
            // This popup is dismissed with cancel on No rather than submit.
            Press("No", cancel: true);
            PlayerLoopRunner.RunSeconds(1.5f);
            // It opens with a cooldown of 3, then the event pushes 2 and then 0 while it stays
            // open.
            output.WriteLine("escape, cooling down: " + Escape(1, 3, true, cooldown, () => escaped++));
            cooldown.Invoke(2);
            output.WriteLine("cooldown 2: " + EscapeState());
            cooldown.Invoke(0);
            output.WriteLine("cooldown over: " + EscapeState());
            Press("No");
            PlayerLoopRunner.RunSeconds(1.5f);
            output.WriteLine("escape, no uses left: " + Escape(0, 0, true, cooldown, () => escaped++));
            Press("No");
            PlayerLoopRunner.RunSeconds(1.5f);
            // A cutscene pause named "Event" is applied before the last popup and is not resumed
            // within this run.
            PauseController.Pause(PauseType.Cutscene, new PauseResumeExecuteInfo("Event"));
            output.WriteLine("escape, during an event: " + Escape(2, 0, true, cooldown, () => escaped++));
            Press("No");
            PlayerLoopRunner.RunSeconds(1.5f);
            output.WriteLine($"escaped {escaped} time(s)");
            return 0;
        }
    }
}
