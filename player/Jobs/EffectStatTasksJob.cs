// Status-effect and stat tasks: a graph applies status effects to the player (by its handler with a usage count, by its
// object with a duration), checks and reads them (stun's animation state, usage left), sees the stun run out; a second
// graph reads and adjusts the platform stats and unlocks an achievement, a condition waiting for it.
using System.IO;
using GameplayIngredients;
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using TalviNex.NodeCanvas;
using UnityEngine;
using static TalviNex.Player.Graphs;

namespace TalviNex.Player
{
    public static class EffectStatTasksJob
    {
        /// <summary>
        /// Found among the player's children after StatusEffectsJob.Setup; the graphs and Run's
        /// status lines read from it.
        /// </summary>
        public static StatusEffectHandler Handler;

        public static void Setup()
        {
            StatusEffectsJob.Setup();
            Handler = StatusEffectsJob.Player.GetComponentInChildren<StatusEffectHandler>();
            // Clears the stored stats and the achievement, so that earlier runs do not carry into
            // the totals and checks below.
            foreach (var key in new[] { "Stat_STAT_POTIONS", "Stat_STAT_DISTANCE", "Achievement_ACH_TEN_POTIONS" }) PlayerPrefs.DeleteKey(key);
        }

        /// <summary>
        /// Loads StatusEffects/&lt;name&gt; from Resources; it returns null when no such asset
        /// exists.
        /// </summary>
        static StatusEffectDefinition Definition(string name) => Resources.Load<StatusEffectDefinition>("StatusEffects/" + name);

        /// <summary>
        /// Adds the graph owner to the handler's object and declares Stun by its type, since the
        /// name/value pairs passed to Start give initial values. The graph's first two tasks apply
        /// effects. MoveSpeed goes through the handler with its default duration and a usage count
        /// of 3. Stun goes through the Player object for 1.5 s with its default usage count. The
        /// later tasks write HasSpeed, Uses, StunUses and StunState.
        /// </summary>
        public static FSMOwner Effects()
        {
            Handler.gameObject.AddComponent<FSMOwner>().blackboard.AddVariable("Stun", typeof(StatusEffect));
            return Start(Handler.gameObject, new object[] { "Player", StatusEffectsJob.Player, "Handler", Handler, "HasSpeed", false, "Uses", 0, "StunState", "", "StunUses", 0 },
                new ApplyStatusEffect { TargetTypeValue = ApplyStatusEffect.TargetType.StatusEffectHandler, TargetHandler = Var<StatusEffectHandler>("Handler"), Definition = Definition("MoveSpeed"),
                    UseDefaultDuration = true, UsageCount = 3 },
                new ApplyStatusEffect { TargetTypeValue = ApplyStatusEffect.TargetType.GameObject, TargetObject = Var<GameObject>("Player"), Definition = Definition("Stun"),
                    Duration = 1.5f, UseDefaultUsageCount = true },
                new ContainsStatusEffect { TargetHandler = Var<StatusEffectHandler>("Handler"), TargetStatusEffectDefinition = Definition("MoveSpeed"), Output = Var<bool>("HasSpeed") },
                new GetStatusEffectUsageCount { TargetDefinition = Definition("MoveSpeed"), Output = Var<int>("Uses"), AppliedEffect = Var<StatusEffect>("Stun") },
                new GetStatusEffectUsageCount { TargetDefinition = Definition("Stun"), Output = Var<int>("StunUses"), AppliedEffect = Var<StatusEffect>("Stun") },
                new GetStunStatusEffectAnimationStateName { StatusEffect = Var<StatusEffect>("Stun"), StunAnimationStateName = Var<string>("StunState") });
        }

        public static FSMOwner Stats()
        {
            return Start(new GameObject("Stats"), new object[] { "Potions", -1, "Distance", -1f },
                new AdjustUserIntStat { StatID = "STAT_POTIONS", AdjustValue = 7 },
                new AdjustUserIntStat { StatID = "STAT_POTIONS", AdjustValue = 3 },
                new GetUserIntStat { StatID = "STAT_POTIONS", Result = Var<int>("Potions") },
                new AdjustUserFloatStat { StatID = "STAT_DISTANCE", AdjustValue = 12.5f },
                new GetUserFloatStat { StatID = "STAT_DISTANCE", Result = Var<float>("Distance") },
                new CheckUserAchievementAchieved { AchievementID = "ACH_TEN_POTIONS" },
                null);
        }

        /// <summary>
        /// Formats the first graph's variables and the names of the handler's current status
        /// effects.
        /// </summary>
        static string Effects(FSMOwner owner) => $"move speed {(owner.Get<bool>("HasSpeed") ? "on" : "off")} with {owner.Get<int>("Uses")} use(s), stun uses {owner.Get<int>("StunUses")}, " +
            $"stun state '{owner.Get<string>("StunState")}'; effects [{string.Join(", ", System.Linq.Enumerable.Select(Handler.StatusEffects, e => e.DefinitionName))}]";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var effects = Effects();
            // Two frames let the graph's tasks run before their outputs are read.
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine("applied: " + Effects(effects));
            // Two seconds is longer than the stun's 1.5 s duration, so the stun should have run
            // out.
            PlayerLoopRunner.RunSeconds(2);
            // A second graph on the same object checks for Stun. It reuses the names HasSpeed and
            // StunUses, and the next line reads both through the first owner.
            Start(Handler.gameObject, new object[0], Fsm(new ContainsStatusEffect { TargetHandler = Var<StatusEffectHandler>("Handler"), TargetStatusEffectDefinition = Definition("Stun"), Output = Var<bool>("HasSpeed") },
                new GetStatusEffectUsageCount { TargetDefinition = Definition("Stun"), Output = Var<int>("StunUses"), AppliedEffect = Var<StatusEffect>("Stun") }));
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"2 s later: stun {(effects.Get<bool>("HasSpeed") ? "on" : "off")}, its uses read {effects.Get<int>("StunUses")}; effects [{string.Join(", ", System.Linq.Enumerable.Select(Handler.StatusEffects, e => e.DefinitionName))}]");
            // Potions are adjusted by 7 and then 3, so Potions should read 10 and Distance 12.5.
            // After that, the graph sits in its achievement check while ACH_TEN_POTIONS is not
            // achieved.
            var stats = Stats();
            // Three frames give the graph time to run its adjust and read tasks.
            PlayerLoopRunner.RunFrames(3);
            // While the graph is still running, the line prints its current root state name;
            // otherwise it prints "passed".
            output.WriteLine($"stats: potions {stats.Get<int>("Potions")}, distance {stats.Get<float>("Distance")}; waiting for the achievement: {(stats.isRunning ? "state " + stats.currentRootStateName : "passed")}");
            // A separate graph unlocks the achievement, which should let the waiting stats graph
            // move past its check.
            Start(new GameObject("Unlocker"), new object[0], Fsm(new UnlockUserAchievement { AchievementID = "ACH_TEN_POTIONS" }));
            PlayerLoopRunner.RunFrames(2);
            // Reads the achievement straight from the StatsAndAchievementManager alongside the
            // graph's state.
            output.WriteLine($"unlocked: achieved {Manager.Get<StatsAndAchievement.StatsAndAchievementManager>().IsAchieved("ACH_TEN_POTIONS")}, waiting for the achievement: {(stats.isRunning ? "state " + stats.currentRootStateName : "passed")}");
            return 0;
        }
    }
}
