// The player's fatigue under an FSM owner: spending it while there is enough, a spend beyond what is
// left refused, the invincible flag set and checked, after which spending leaves it as it is.
using System.IO;
using NodeCanvas.StateMachines;
using UnityEngine;
using static TalviNex.Player.Graphs;

namespace TalviNex.Player
{
    /// <summary>
    /// Builds a player object carrying a Fatigue value and starts a state machine whose chain of
    /// steps spends it, checks it and marks it invincible, then prints the value, the flag and
    /// whether the machine still runs. Run does this twice, from 100 and from 60. The first spend
    /// of 30 leaves 70 in the first round and 30 in the second, so the check for 50 is met in one
    /// round and not in the other. Setup stores the machine in Owner, which Run reads once the
    /// frames have passed.
    /// </summary>
    public static class FatigueJob
    {
        public static FSMOwner Owner;

        public static Fatigue Setup(float fatigue)
        {
            Boot.Start(null, null);
            var player = new GameObject("Player") { tag = "Player" };
            var value = player.AddComponent<Fatigue>();
            value.CurrentValue = fatigue;
            // The name "Fatigue" is bound to the component here, and every step reaches that same
            // component through Var("Fatigue").
            Owner = Start(player, new object[] { "Fatigue", value },
                new ConsumeRecoverableValueAction { ConsumeValue = 30, RecoverableValue = Var<RecoverableValue>("Fatigue") },
                new CheckRecoverableValueConsumable { ConsumeValue = 50, _recoverableValue = Var<RecoverableValue>("Fatigue") },
                new ConsumeRecoverableValueAction { ConsumeValue = 50, RecoverableValue = Var<RecoverableValue>("Fatigue") },
                new ConsumeRecoverableValueAction { ConsumeValue = 50, RecoverableValue = Var<RecoverableValue>("Fatigue") },
                new SetPlayerFatigueInvincible { IsInvincible = true },
                new CheckPlayerFatigueInvincible(),
                new ConsumeRecoverableValueAction { ConsumeValue = 50, RecoverableValue = Var<RecoverableValue>("Fatigue"), ForceConsume = true });
            return value;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var start in new[] { 100f, 60f })
            {
                var fatigue = Setup(start);
                PlayerLoopRunner.RunFrames(3);
                output.WriteLine($"from {start}: fatigue {fatigue.CurrentValue}, invincible {fatigue.IsInvincible}, running {Owner.isRunning}");
                // The player is destroyed so the next round builds its own, and the next Setup
                // replaces Owner.
                Object.Destroy(fatigue.gameObject);
            }
            return 0;
        }
    }
}
