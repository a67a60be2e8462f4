// Job 10 (026, 027): escape when stuck. After a level entry the escape manager knows the last gate's exit; each escape
// (from the menu's popup caller) writes an unstuck log, fades and teleports there, spends a use kept in a global
// variable and restarts the cooldown; with no uses left it jumps the clock to the forced-sleep time instead, and the
// end of a sleep's fade-in refills the uses.
using System.Collections.Generic;
using System.IO;
using GameplayIngredients;
using TalviNex.Core.EmergencyEscape;
using TalviNex.Core.WallClimbing;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.Player
{
    public static class EscapeJob
    {
        public static EmergencyEscapeManager Manager;

        public static void Setup()
        {
            GatesJob.Setup();
            // The climber (not climbing; its own update needs the body the wall-climb job builds).
            var climber = new GameObject("Climber").AddComponent<NewWallClimber>();
            climber.enabled = false;
            climber.transform.SetParent(GatesJob.Player.transform);
            GlobalVariableMetadata Variable(GlobalVariableData data) => new GlobalVariableMetadata { Use = true, InitialValue = data };
            Rows.Set(GameplayIngredients.Manager.Get<GlobalVariableHandler>(), "_metadata", Rows.Asset<GlobalVariableMetadataBundle>("GlobalVariables", "_bundle",
                new object[] { Variable(new GlobalVariableData { ValueType = GlobalVariableData.Type.Int, IntValue = 2 }) }));
            GlobalVariable.Reset();
            var go = new GameObject("EmergencyEscape");
            go.SetActive(false);
            Manager = go.AddComponent<EmergencyEscapeManager>();
            Rows.Set(Manager, "_maxEscapeCount", 2);
            Rows.Set(Manager, "_remainEscapeCountID", 1);
            Rows.Set(Manager, "_escapeCooldown", 3f);
            Object.DontDestroyOnLoad(go);
            go.SetActive(true);
            TimeManager.SetCurrentTime(new GameDateTime(1000, 6, 10, 15, 0, 0));
        }

        public static List<string> Run()
        {
            Setup();
            var lines = new List<string>();
            var logs = new List<string>();
            LogManager.OnLogWritten += log => { if (log is Log_UnstuckTeleport) logs.Add(JsonlLogWriter.ConvertToJsonLine(log)); };
            var cooldowns = new List<int>();
            Manager.OnCeilCooldownChanged.AddListener(cooldowns.Add);
            var player = GatesJob.Player;
            string State() => $"{player.scene.name} at {player.transform.position}, uses left {Manager.RemainEscapeCount}, cooldown {Manager.CurrentCeilCooldown}";

            lines.Add($"start: exit known {Manager.ExitPositionExist}");
            GatesJob.Pass();
            player.transform.position = new Vector3(30, -12, 0);
            lines.Add($"through the gate and stuck: exit known {Manager.ExitPositionExist}; {State()}");
            Manager.Escape();
            PlayerLoopRunner.RunSeconds(1.5f);
            lines.Add($"escaped: {State()}");
            PlayerLoopRunner.RunSeconds(3f);
            lines.Add($"cooldown steps {string.Join(" ", cooldowns)}");
            Manager.Escape();
            PlayerLoopRunner.RunSeconds(1.5f);
            lines.Add($"escaped again: {State()}");
            Manager.Escape();
            PlayerLoopRunner.RunSeconds(1.5f);
            lines.Add($"no uses left: {State()}, clock {TimeManager.CurrentTime}");
            var done = false;
            System.Collections.IEnumerator Wake() { yield return SleepCoroutineEvent.Coroutine_OnEndFadeIn.Invoke(); done = true; }
            Manager.StartCoroutine(Wake());
            PlayerLoopRunner.RunUntil(() => done, 100);
            lines.Add($"after the sleep: uses left {Manager.RemainEscapeCount}");
            lines.Add($"unstuck logs: {logs.Count}, first {logs[0]}");
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
