// Hold a button to progress a staged action. A cauldron's stir takes three stages of 1, 1 and 2
// seconds; holding "h" presses the hold and letting go releases it (as the player's graph does), so progress falls back
// to the last finished stage; its radial gauge and the stir animation follow. A confirm prompt fills its UI gauge while
// "enter" is held (a 1-second hold action). Input lines: "hold <key>", "let <key>", "wait <seconds>".
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace TalviNex.Player
{
    public static class HoldingJob
    {
        public static Holdable Stir;
        public static HoldingIndicator Gauge;
        public static Image Prompt;
        public static Animator Animator;
        /// <summary>
        /// Every Holdable and prompt listener appends to this list; Run clears it before each input
        /// line, so each printed line shows only that step's events.
        /// </summary>
        public static readonly List<string> Events = new List<string>();

        public static void Setup()
        {
            // Boot.Start is given no scene and no build callback; everything this job needs is
            // created below.
            Boot.Start(null, null);
            Events.Clear();
            var asset = ScriptableObject.CreateInstance<InputActionAsset>();
            var map = asset.AddActionMap("Playing");
            var stir = map.AddAction("Stir", InputActionType.Button, "<Keyboard>/h");
            // The hold(duration=1) interaction means Confirm counts as held only after a full
            // second, so a 0.65-second press ends early while a 1.1-second press gets through.
            var confirm = map.AddAction("Confirm", InputActionType.Button, "<Keyboard>/enter", "hold(duration=1)");
            GameInputManager.PlayerInput.actions = asset;
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);

            var cauldron = new GameObject("Cauldron");
            // The cauldron is inactive while its components are added and filled, so their Awake
            // and OnEnable only run at SetActive(true), after every field is set.
            cauldron.SetActive(false);
            // The stages last 1, 1 and 2 seconds, 4 in total. The per-stage ratio array starts as
            // three zeros, and the non-public OnValidate is then invoked by reflection because
            // Unity only calls it in the editor.
            Stir = UIJobs.Add<Holdable>(cauldron, "_durationsPerStage", new object[] { 1f, 1f, 2f }, "_stages", 3, "_durationRatiosPerStage", new float[3], "<ConsumeFatiguePerStage>k__BackingField", true);
            typeof(Holdable).GetMethod("OnValidate", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(Stir, null);
            Stir.OnHoldingStart.AddListener(() => Events.Add("start"));
            Stir.OnHoldingStageSuccess.AddListener(stage => Events.Add($"stage {stage} done"));
            Stir.OnHoldingCancel.AddListener(() => Events.Add("cancel"));
            Stir.OnHoldingEnded.AddListener(() => Events.Add("ended"));
            Stir.OnHoldingCompleted.AddListener(() => Events.Add("completed"));
            Stir.OnHoldingFailure.AddListener(() => Events.Add("failed"));
            var view = UIJobs.Child(cauldron, "Gauge");
            Gauge = UIJobs.Add<HoldingIndicator>(view, "_holdable", Stir);
            Player.Setup.Fill(Gauge, 1);
            Rows.Set(Gauge, "_fx", UIJobs.Child(view, "SuccessFx").AddComponent<Animator>());
            ((GameObject)Player.Setup.Get(Gauge, "_indicatorObject")).SetActive(false);
            Animator = UIJobs.Child(cauldron, "Ellie").AddComponent<Animator>();
            UIJobs.Add<PlayAnimationByHoldingProgress>(Animator.gameObject, "_holdable", Stir, "_animator", Animator,
                "_progressAnimationStateName", "Stir", "_onCompleteAnimationStateName", "StirDone");
            cauldron.SetActive(true);
            // The h action's started and canceled phases map to Press and Release, so holding the
            // key holds the stir and letting go releases it.
            stir.started += _ => Stir.Press();
            stir.canceled += _ => Stir.Release();
            stir.Enable();

            var prompt = new GameObject("ConfirmPrompt", typeof(Image));
            // The prompt is built inactive for the same reason as the cauldron: its indicator's
            // fields must be set before it wakes.
            prompt.SetActive(false);
            Prompt = prompt.GetComponent<Image>();
            var indicator = UIJobs.Add<UIHoldProgressIndicator>(prompt, "_actionReference", InputActionReference.Create(confirm),
                "_onStartHold", new UnityEvent(), "_onEndHold", new UnityEvent(), "_onReset", new UnityEvent());
            ((UnityEvent)Player.Setup.Get(indicator, "_onEndHold")).AddListener(() => Events.Add("confirmed"));
            prompt.SetActive(true);
        }

        /// <summary>
        /// Reads the stir's state, progress and reset point, the gauge's visibility and success
        /// fill, the animator's motion time and the prompt's fill in one line.
        /// </summary>
        public static string State() =>
            $"stir {Stir.State} {Stir.Progress:0.00} (back to {Stir.ResetPoint:0.00}), gauge {(((GameObject)Player.Setup.Get(Gauge, "_indicatorObject")).activeSelf ? "shown" : "hidden")} " +
            $"success {((Image)Player.Setup.Get(Gauge, "_successGauge")).fillAmount:0.00}, motion {Animator.GetFloat("ProgressAnimationMotionTime"):0.00}, prompt {Prompt.fillAmount:0.00}";

        /// <summary>
        /// Handles hold and let by pressing or releasing the key and advancing one frame. A wait
        /// line runs that many seconds instead, and any other first word just advances one frame.
        /// </summary>
        public static void Do(string line)
        {
            var words = line.Split(' ');
            if (words[0] == "hold") InputSystem.PressKey(words[1]);
            else if (words[0] == "let") InputSystem.ReleaseKey(words[1]);
            if (words[0] == "wait") PlayerLoopRunner.RunSeconds(float.Parse(words[1]));
            else PlayerLoopRunner.RunFrames(1);
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine("start: " + State());
            var text = input.ReadToEnd().Trim();
            // In the default script, 0.5 s is short of the first 1-second stage and 1.7 s passes
            // it. The third h hold is never released, so h is still down while enter is held for
            // 0.65 s, under the 1-second hold, and then for 1.1 s.
            var lines = text.Length > 0 ? text.Split('\n') : new[] { "hold h", "wait 0.5", "let h", "wait 1", "hold h", "wait 1.7", "let h", "wait 1",
                "hold h", "wait 2.5", "hold enter", "wait 0.65", "let enter", "hold enter", "wait 1.1", "let enter" };
            // Lines are trimmed, which also drops any trailing \r, and blank lines are skipped.
            foreach (var line in lines.Select(l => l.Trim()).Where(l => l.Length > 0))
            {
                Events.Clear();
                Do(line);
                output.WriteLine($"{line}: {State()}" + (Events.Count > 0 ? "; " + string.Join(", ", Events) : ""));
            }
            return 0;
        }
    }
}
