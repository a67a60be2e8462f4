// The console extension: opening the debug console disables the scene's EventSystem for the console's own,
// pauses Unity time, turns the player's input off and shows the cursor; closing restores all of it and then runs the
// actions reserved while it was open (an action reserving another runs in the same close).
using System.Collections.Generic;
using System.IO;
using QFSW.QC;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex.Player
{
    public static class ConsoleJob
    {
        public static EventSystem GameEvents;

        public static QuantumConsole Setup()
        {
            Player.Setup.Prefab("ExtendedQuantumConsole/ExtendedQuantumConsole", go =>
            {
                go.AddComponent<QuantumConsole>();
                Player.Setup.Obj("ConsoleEventSystem", go.transform, typeof(EventSystem)).SetActive(false);
            });
            Boot.Start(null, null);
            GameEvents = new GameObject("EventSystem").AddComponent<EventSystem>();
            // The scene's one EventSystem is the current one, whatever an earlier job left enabled.
            EventSystem.current = GameEvents;
            return QuantumConsole.Instance;
        }

        public static string State(QuantumConsole console)
        {
            var own = console.GetComponentInChildren<EventSystem>(true);
            return $"game EventSystem enabled {GameEvents.enabled}, console EventSystem active {own.gameObject.activeSelf} enabled {own.enabled}, " +
                $"paused {PauseController.IsInputPaused}/{PauseController.IsGameTimePaused}, player input {GameInputManager.PlayerInput.inputIsActive}, cursor visible {Cursor.visible}";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            var console = Setup();
            output.WriteLine("closed: " + State(console));
            console.Activate();
            output.WriteLine("open: " + State(console));
            var ran = new List<string>();
            QuantumConsoleExtension.ReserveAction(() =>
            {
                ran.Add($"first (input {GameInputManager.PlayerInput.inputIsActive}, paused {PauseController.IsGameTimePaused})");
                QuantumConsoleExtension.ReserveAction(() => ran.Add("second, reserved by the first"));
            });
            output.WriteLine("reserved while open, ran so far: " + ran.Count);
            console.Deactivate();
            output.WriteLine("closed again: " + State(console));
            output.WriteLine("ran on close: " + string.Join("; ", ran));
            return 0;
        }
    }
}
