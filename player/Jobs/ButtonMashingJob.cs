// The button-mashing minigame. Two actions (a, d) pressed in turn fill a gauge that drains each
// second; full is success, empty is failure. Input lines are keys (default: a a d d a d), "wait <s>" waits. Its UI
// shows the gauge while mashing, filled to the value, and hides it at the end.
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex.Player
{
    /// <summary>
    /// Builds and drives the button-mashing minigame from text lines, printing the gauge value and
    /// the mashing flag after each key or wait.
    /// </summary>
    public static class ButtonMashingJob
    {
        /// <summary>
        /// Boots with no scene, binds a "Mashing" action map with Left on key a and Right on key d,
        /// and wires the controller, value controller and UI applier while their object is still
        /// inactive.
        /// </summary>
        public static ButtonMashingController Setup(MashingType type = MashingType.Sequential)
        {
            Boot.Start(null, null);
            var asset = ScriptableObject.CreateInstance<InputActionAsset>();
            var map = asset.AddActionMap("Mashing");
            var left = map.AddAction("Left", InputActionType.Button, "<Keyboard>/a");
            var right = map.AddAction("Right", InputActionType.Button, "<Keyboard>/d");
            GameInputManager.PlayerInput.actions = asset;
            GameInputManager.SwitchCurrentActionMapWithBinding("Mashing", false);
            var go = new GameObject("ButtonMashing");
            // The object stays inactive until every Rows.Set below is done, so the components'
            // Awake and OnEnable run only after their references are in place.
            go.SetActive(false);
            var controller = go.AddComponent<ButtonMashingController>();
            Rows.Set(controller, "_inputActionReferences", new[] { InputActionReference.Create(left), InputActionReference.Create(right) });
            Rows.Set(controller, "_mashingType", type);
            var value = go.AddComponent<ButtonMashingValueController>();
            Rows.Set(value, "_buttonMashingController", controller);
            // The gauge starts at 40, each counted press adds 20, MinusValue 10 is what it loses,
            // and 100 is full; with no drain, three counted presses take 40 to 100.
            value.PlusValue = 20; value.MinusValue = 10; value.DefaultValue = 40; value.MaxValue = 100;
            var gauge = UIJobs.Child(go, "Gauge").AddComponent<UnityEngine.UI.Image>();
            // The gauge image starts hidden; Run prints it before the start, after the first line
            // and at the end.
            gauge.gameObject.SetActive(false);
            // The applier is found again with GetComponent for its other two fields, since only
            // the first AddComponent call returns it.
            Rows.Set(go.AddComponent<ButtonMashingUIApplier>(), "ButtonMashingController", controller);
            Rows.Set(go.GetComponent<ButtonMashingUIApplier>(), "ButtonMashingValueController", value);
            Rows.Set(go.GetComponent<ButtonMashingUIApplier>(), "_mashingCurrentValueIndicator", gauge);
            go.SetActive(true);
            return controller;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            // Success and failure are reported through the controller's completion and failure
            // events.
            var controller = Setup();
            var value = controller.GetComponent<ButtonMashingValueController>();
            controller.OnMashingComplete += () => output.WriteLine("success");
            controller.OnMashingFailed += () => output.WriteLine("failure");
            var gauge = controller.transform.Find("Gauge").GetComponent<UnityEngine.UI.Image>();
            string Gauge() => $"gauge shown {gauge.gameObject.activeSelf}, fill {gauge.fillAmount:0.##}";
            output.WriteLine($"before: {Gauge()}");
            // Mashing starts here; the input lines only drive keys and waits.
            controller.InvokeMashingStartEvent();
            output.WriteLine($"start: {value.CurrentValue:0.#}, mashing {controller.ButtonMashing.IsMashing}");
            string during = null;
            // Reads lines from the input and falls back to the six default keys; each line is
            // either "wait <seconds>" or a key name.
            Jobs.Lines(input, output, new[] { "a", "a", "d", "d", "a", "d" }, line =>
            {
                // float.Parse throws if the text after "wait " is not a number.
                if (line.StartsWith("wait ")) PlayerLoopRunner.RunSeconds(float.Parse(line.Substring(5)));
                else { InputSystem.QueueKey(line); PlayerLoopRunner.RunFrames(1); }
                output.WriteLine($"{line}: {value.CurrentValue:0.#}, mashing {controller.ButtonMashing.IsMashing}");
                // ??= keeps only the gauge state seen after the first line, which the final output
                // line contrasts with the state at the end.
                during ??= Gauge();
            });
            output.WriteLine($"after the first key: {during}; at the end: {Gauge()}");
            return 0;
        }
    }
}
