// Job 32 (074 part): the button-mashing minigame. Two actions (a, d) pressed in turn fill a gauge that drains each
// second; full is success, empty is failure. Input lines are keys (default: a a d d a d), "wait <s>" waits.
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex.Player
{
    public static class ButtonMashingJob
    {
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
            go.SetActive(false);
            var controller = go.AddComponent<ButtonMashingController>();
            Rows.Set(controller, "_inputActionReferences", new[] { InputActionReference.Create(left), InputActionReference.Create(right) });
            Rows.Set(controller, "_mashingType", type);
            var value = go.AddComponent<ButtonMashingValueController>();
            Rows.Set(value, "_buttonMashingController", controller);
            value.PlusValue = 20; value.MinusValue = 10; value.DefaultValue = 40; value.MaxValue = 100;
            go.SetActive(true);
            return controller;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            var controller = Setup();
            var value = controller.GetComponent<ButtonMashingValueController>();
            controller.OnMashingComplete += () => output.WriteLine("success");
            controller.OnMashingFailed += () => output.WriteLine("failure");
            controller.InvokeMashingStartEvent();
            output.WriteLine($"start: {value.CurrentValue:0.#}, mashing {controller.ButtonMashing.IsMashing}");
            Jobs.Lines(input, output, new[] { "a", "a", "d", "d", "a", "d" }, line =>
            {
                if (line.StartsWith("wait ")) PlayerLoopRunner.RunSeconds(float.Parse(line.Substring(5)));
                else { InputSystem.QueueKey(line); PlayerLoopRunner.RunFrames(1); }
                output.WriteLine($"{line}: {value.CurrentValue:0.#}, mashing {controller.ButtonMashing.IsMashing}");
            });
            return 0;
        }
    }
}
