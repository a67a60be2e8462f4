// Jobs 26-29 (040): dialogue sequencer commands run by name through the Dialogue System replacement's sequencer; each
// sequence counts as finished once every command in it called Stop().
using System.Collections.Generic;
using System.IO;
using PixelCrushers.DialogueSystem;
using TalviNex.Time;
using TalviNex.VisualControl;
using UnityEngine;
using UnityEngine.Rendering;

namespace TalviNex.Player
{
    public static class SequencerJobs
    {
        static Sequencer _sequencer;

        /// <summary>Plays <paramref name="sequence"/> and runs frames until it ends (at most <paramref name="seconds"/>).</summary>
        public static string Play(string sequence, float seconds = 3f)
        {
            if (!_sequencer) _sequencer = new GameObject("Sequencer").AddComponent<Sequencer>();
            _sequencer.PlaySequence(sequence);
            var end = UnityEngine.Time.unscaledTime + seconds;
            while (_sequencer.isPlaying && UnityEngine.Time.unscaledTime < end) PlayerLoopRunner.Frame();
            return _sequencer.isPlaying ? "still running" : "done";
        }

        static List<string> Lines(TextWriter output, List<string> lines)
        {
            foreach (var line in lines) output.WriteLine(line);
            return lines;
        }

        // Job 28: the clock set and moved from dialogue; the zone's light follows at once.
        public static List<string> Time()
        {
            foreach (var which in new[] { "Previous", "Next", "Current" })
            {
                Resources.Unregister("RuntimeVisualApplier_Profile_" + which);
                Resources.Register("RuntimeVisualApplier_Profile_" + which, ScriptableObject.CreateInstance<VolumeProfile>());
            }
            ZoneLightingJob.Setup();
            ZoneLightingJob.Light.gameObject.AddComponent<Volume>();
            Object.DestroyImmediate(ZoneLightingJob.Light.GetComponent<RuntimeVisualPresetApplier>());
            ZoneLightingJob.Light.gameObject.AddComponent<RuntimeVisualPresetApplier>();
            _sequencer = null;
            var lines = new List<string>();
            foreach (var sequence in new[] { "SetDateTime(1000, 3, 7, 9, 30)", "AddHour(4)", "AddTime(2, 45)", "SetTime(20)", "SetDate(-1, 4, 1)",
                "SetTargetTime(6, 0)", "SetTargetTime(5, 0)" })
            {
                var state = Play(sequence);
                var c = ZoneLightingJob.Light.color;
                lines.Add($"{sequence}: {state}; clock {TimeManager.CurrentTime}; light ({c.r:0.00}, {c.g:0.00}, {c.b:0.00})");
            }
            return lines;
        }

        public static int Time(string[] args, TextReader input, TextWriter output) { Lines(output, Time()); return 0; }
            // Job 27: HUD parts hidden and shown (hides are counted), input and game time paused and resumed, the dialogue panel,
        // screen fades, the player's effect animator.
        public static List<string> Presentation()
        {
            Boot.Start(null, null);
            _sequencer = null;
            HUDVisibilityController.Reset(false);
            PauseController.Reset();
            var dialogue = new GameObject("Dialogue Manager");
            dialogue.SetActive(false);
            var controller = dialogue.AddComponent<DialogueSystemController>();
            var panel = new GameObject("Dialogue UI");
            panel.transform.SetParent(dialogue.transform);
            controller.dialogueUIComponent = panel.AddComponent<StandardDialogueUI>();
            dialogue.SetActive(true);
            var fx = new GameObject("PlayerFx").AddComponent<Animator>();
            var lines = new List<string>();
            string Hud() => $"HUD basic {HUDVisibilityController.IsShowed(HUDType.Basic)}, quest {HUDVisibilityController.IsShowed(HUDType.Quest)}";
            string Pause() => $"input paused {PauseController.IsInputPaused}, game time paused {PauseController.IsGameTimePaused}";
            void Step(string sequence, System.Func<string> state) => lines.Add($"{sequence}: {Play(sequence)}; {state()}");
            Step("HideHUD(Quest)", Hud);
            Step("HideHUDAll()", Hud);
            Step("ShowHUDAll()", Hud);
            Step("ShowHUD(Quest)", Hud);
            Step("HideHUD(Quests)", Hud);
            Step("Pause(input)", Pause);
            Step("Pause()", Pause);
            Step("Resume(input)", Pause);
            Step("Resume(time)", Pause);
            Step("Resume(input)", Pause);
            Step("HideDialoguePanel()", () => $"panel alpha {panel.GetComponent<CanvasGroup>().alpha}");
            Step("ShowDialoguePanel()", () => $"panel alpha {panel.GetComponent<CanvasGroup>().alpha}");
            Step("FadeOut(0.5)", () => $"screen covered {ScreenTransition.Coverage}");
            PlayerLoopRunner.RunSeconds(0.6f);
            lines.Add($"after 0.6 s: screen covered {ScreenTransition.Coverage}");
            Step("FadeIn()", () => { PlayerLoopRunner.RunSeconds(0.6f); return $"after 0.6 s: screen covered {ScreenTransition.Coverage}"; });
            Step("PlayFx(Sparkle)", () => $"effect Sparkle {fx.GetCurrentAnimatorStateInfo(0).IsName("Sparkle")}");
            _sequencer.Stop();
            Step("StopFx()", () => $"effect Empty {fx.GetCurrentAnimatorStateInfo(0).IsName("Empty")}");
            return lines;
        }

        public static int Presentation(string[] args, TextReader input, TextWriter output) { Lines(output, Presentation()); return 0; }
    }
}
