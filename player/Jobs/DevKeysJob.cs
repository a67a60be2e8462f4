// The developer hotkeys, all dead while CheatController.Enable is off: F3 cycles the debug text
// (clocks and the player's depth, then the pause stacks, action maps and HUD counts), holding V multiplies the speed
// group by the cheat's speed, F5 jumps the clock to the forced-sleep time, F10 shows and hides the pause/resume call log,
// F2 opens the encyclopedia drawer (its IMGUI buttons are not drawn here) and shows the cursor.
using System.IO;
using TalviNex.Cheat;
using TalviNex.Cheat.Command;
using TalviNex.Time;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

namespace TalviNex.Player
{
    /// <summary>
    /// Setup fills these; State and the key rounds read them.
    /// </summary>
    public static class DevKeysJob
    {
        public static MultipliedFloatGroup Speed;
        public static TextMeshProUGUI Text;
        public static float MoveSpeed;

        public static void Setup()
        {
            TitleScene.Assets();
            Boot.Start(null, null);
            // Cheats start disabled so that the first round shows the keys doing nothing.
            CheatController.Enable = false;
            _ = GameplayIngredients.Manager.Get<GameInputManager>();
            // A "Player"-tagged object at (1, 2, 0.5) that the debug text can read its position
            // from.
            new GameObject("Ellie") { tag = "Player" }.transform.position = new Vector3(1, 2, 0.5f);
            var overlay = new GameObject("DebugText");
            Text = Player.Setup.Obj("Text", overlay.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            overlay.AddComponent<ProjectDebugText>();
            var cheats = new GameObject("Cheats");
            cheats.SetActive(false);
            Speed = cheats.AddComponent<MultipliedFloatGroup>();
            var changed = new UnityEvent<float>();
            changed.AddListener(v => MoveSpeed = v);
            // A single entry, "MoveSpeed", with base value 2. Its change event copies each new
            // value into MoveSpeed, so State shows the value the group produced.
            Rows.Set(Speed, "_entries", new object[] { Rows.Make(Rows.Nested(typeof(MultipliedFloatGroup), "Entry"), "Name", "MoveSpeed", "BaseValue", 2f, "OnValueChanged", changed) });
            Rows.Set(cheats.AddComponent<SpeedCommands>(), "_multipliedFloatGroup", Speed);
            cheats.AddComponent<SleepCommands>();
            cheats.SetActive(true);
            // The clock starts at 14:00. F5's effect appears as a change in the printed clock.
            TimeManager.SetCurrentTime(new GameDateTime(1000, 2, 3, 14, 0, 0));
            PlayerLoopRunner.RunFrames(2);
        }

        /// <summary>
        /// Sets the legacy key state, then runs two frames so press and release are each seen by an
        /// update.
        /// </summary>
        static void Key(KeyCode key, bool down) { UnityEngine.Input.SetKey(key, down); PlayerLoopRunner.RunFrames(2); }

        /// <summary>
        /// Counts newline characters: empty text gives 0 and "a\nb" gives 1.
        /// </summary>
        public static string State() => $"debug text lines {(Text.text ?? "").Split('\n').Length - 1}, speed x{Speed.Multiplier} (MoveSpeed {MoveSpeed}), clock {TimeManager.CurrentTime}";

        /// <summary>
        /// F3 goes through the Input System queue, while V and F5 go through the legacy key state.
        /// Run plays this round once with cheats off and once with them on.
        /// </summary>
        public static string Round()
        {
            InputSystem.QueueKey("f3");
            PlayerLoopRunner.RunFrames(2);
            var text = "F3: " + State();
            Key(KeyCode.V, true);
            text += "\nholding V: " + State();
            Key(KeyCode.V, false);
            text += "\nV released: " + State();
            Key(KeyCode.F5, true);
            Key(KeyCode.F5, false);
            return text + "\nF5: " + State();
        }

        /// <summary>F10 with the cheats on: the pause and resume calls' log shows (under the UI action map), and hides again.</summary>
        public static string PauseLog()
        {
            var go = new GameObject("PauseResumeCallStack");
            // Filled while inactive so that it wakes with its debug text and canvas group set.
            go.SetActive(false);
            var ui = (PauseResumeCallStackUI)Player.Setup.Fill(go.AddComponent<PauseResumeCallStackUI>(), 1);
            go.SetActive(true);
            var info = new PauseResumeExecuteInfo("Bench", "Bench");
            // One pause and one resume with the same info, so the log has something to show.
            PauseController.Pause(PauseType.Input, info);
            PauseController.Resume(PauseType.Input, info);
            var text = (TextMeshProUGUI)Player.Setup.Get(ui, "_debugText");
            var group = (CanvasGroup)Player.Setup.Get(ui, "_canvasGroup");
            Key(KeyCode.F10, true);
            Key(KeyCode.F10, false);
            var shown = $"F10: alpha {group.alpha}, map {GameInputManager.PlayerInput.currentActionMap?.name}, log: {text.text.Replace("\n", " | ")}";
            Key(KeyCode.F10, true);
            Key(KeyCode.F10, false);
            shown += $"\nF10 again: alpha {group.alpha}, text '{text.text}'";
            var drawer = new GameObject("EncyclopediaDebug").AddComponent<EncyclopediaDebugDrawer>();
            // The cursor is hidden first so that F2 showing it can be seen; it is made visible
            // again at the end.
            Cursor.visible = false;
            Key(KeyCode.F2, true);
            Key(KeyCode.F2, false);
            shown += $"\nF2: encyclopedia drawer shown {Player.Setup.Get(drawer, "_show")}, cursor visible {Cursor.visible}";
            Key(KeyCode.F2, true);
            Key(KeyCode.F2, false);
            shown += $"; F2 again: shown {Player.Setup.Get(drawer, "_show")}, cursor visible {Cursor.visible}";
            Cursor.visible = true;
            return shown;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine("cheats off\n" + Round());
            // The same round now runs with cheats enabled, so its lines can be compared with the
            // disabled round.
            CheatController.Enable = true;
            output.WriteLine("cheats on\n" + Round());
            InputSystem.QueueKey("f3");
            PlayerLoopRunner.RunFrames(2);

            output.WriteLine("F3 again:" + Text.text.Replace("\n", " | "));
            output.WriteLine(PauseLog());
            // Cheats are switched off again before returning.
            CheatController.Enable = false;
            return 0;
        }
    }
}
