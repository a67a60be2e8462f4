// Status effects on the player (found by name under Resources/StatusEffects): a food effect that
// halves fatigue spent, a stamina effect on what is spent and the extra maximum, a move-speed and a stun effect; one runs
// out by game time, the rest are saved as System_StatusEffect (the food's giver item with them) and loaded back.
using System.Collections;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;

namespace TalviNex.Player
{
    public static class StatusEffectsJob
    {
        public static GameObject Player;
        public static ItemDefinition Cookie;

        /// <summary>
        /// Creates a definition asset with the given fields and registers it at "StatusEffects/"
        /// plus its name, which is the path StatusEffectUtility looks up by name.
        /// </summary>
        internal static T Define<T>(string name, params object[] fields) where T : StatusEffectDefinition
        {
            var definition = Rows.Asset<T>(name, fields);
            Resources.Register("StatusEffects/" + name, definition);
            // The game's lookup caches the definitions it has loaded: a new one is found only after the cache is dropped.
            Rows.Set(typeof(StatusEffectDefinition), "_definitions", null);
            return definition;
        }

        public static void Setup()
        {
            Boot.Start(null, null);
            // Definitions from an earlier run are destroyed first, so only the four defined below
            // can be found under StatusEffects.
            foreach (var old in Resources.LoadAll<StatusEffectDefinition>("StatusEffects")) Object.DestroyImmediate(old);
            // Food effect: 50 % less fatigue spent, lasting 60 s by default.
            Define<ReduceFatigueUsageStatusEffectDefinition>("ReduceFatigueUsage", "DefaultReduceUsagePercent", 50f, "_defaultDuration", 60f);
            // Subtracting 3 is the change State's 10-point spend of stamina shows, and 20 is the
            // extra maximum that EvaluateMaxValue reports.
            Define<StaminaStatusEffectDefinition>("StaminaFood", "DefaultAdditionalMaxValue", 20f, "DefaultConsumeValue", 3f,
                "DefaultConsumeOperation", StaminaStatusEffectDefinition.Operation.Subtract);
            // A multiplier of 0.5 appears in State as "move speed x0.5" while the effect is
            // active.
            Define<MoveSpeedControlStatusEffectDefinition>("MoveSpeed", "DefaultMultipliedMoveSpeed", 0.5f);
            // At 2 s, this is the only definition here with a default duration shorter than Run's
            // 3 s wait.
            Define<StunStatusEffectDefinition>("Stun", "_defaultDuration", 2f);
            // The cookie is registered with the inventory system so that it can be recorded as the
            // food effect's giver and found again when the effects are loaded.
            Cookie = ItemDefinition.Create("Cookie", ItemCategory.Create("Food"));
            InventorySystemManager.RegisterItemDefinition(Cookie);

            // The effects are applied to the Body child, while the move-speed multiplier is read
            // from the root's MultipliedFloatGroup.
            Player = new GameObject("Player", typeof(ObjectParent), typeof(MultipliedFloatGroup)) { tag = "Player" };
            var body = new GameObject("Body");
            body.transform.SetParent(Player.transform);
            var handler = body.AddComponent<StatusEffectHandler>();
            // The saver is pointed at the handler on the same object, and it saves and loads that
            // handler's effects.
            Rows.Set(body.AddComponent<StatusEffectSaver>(), "_statusEffectHandler", handler);
            body.AddComponent<Fatigue>();
            body.AddComponent<MainStamina>();
            body.AddComponent<ExtraStamina>();
        }

        public static string State()
        {
            // Each call sets fatigue and stamina back to 100 and spends 10 of each, so every
            // reading measures a fresh 10-point spend; a call to State therefore changes both
            // values.
            var body = Player.transform.GetChild(0);
            var fatigue = body.GetComponent<Fatigue>();
            var stamina = body.GetComponent<MainStamina>();
            var extra = body.GetComponent<ExtraStamina>();
            fatigue.CurrentValue = 100; stamina.CurrentValue = 100;
            fatigue.Consume(10, false);
            stamina.Consume(10, false);
            extra.EvaluateMaxValue(out var extraMax);
            var effects = body.GetComponent<StatusEffectHandler>().StatusEffects
                .Select(e => $"{e.DefinitionName}({e.TypeOfGiver}{(e.ObjectOfGiver is ItemDefinition item ? " " + item.name : "")}, {e.Duration:0.#}s)");
            return $"effects [{string.Join(", ", effects)}]; fatigue spent for 10: {100 - fatigue.CurrentValue}, stamina spent for 10: {100 - stamina.CurrentValue}, " +
                $"extra stamina max {extraMax}, move speed x{Player.GetComponent<MultipliedFloatGroup>().Multiplier}";
        }

        /// <summary>
        /// Steps a coroutine to its end on the spot; what it yields is ignored and is never run.
        /// </summary>
        static void Run(IEnumerator routine) { while (routine.MoveNext()) { } }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var hand = Player.transform.GetChild(0).gameObject;
            output.WriteLine("none: " + State());
            // Only the food effect gets a giver object, the cookie, which the saver stores with
            // the effect.
            StatusEffectUtility.Apply(hand, "ReduceFatigueUsage", StatusEffect.GiverType.Food, Cookie, null, null);
            StatusEffectUtility.Apply(hand, "StaminaFood", StatusEffect.GiverType.Potion, null, 30f, null);
            StatusEffectUtility.Apply(hand, "MoveSpeed", StatusEffect.GiverType.Potion, null, null, null);
            StatusEffectUtility.Apply(hand, "Stun", StatusEffect.GiverType.Event, null, null, null, "Dizzy");
            output.WriteLine("applied: " + State());
            // Three seconds of game time is longer than the stun's 2 s, so the stun is gone from
            // the next reading while the others remain.
            PlayerLoopRunner.RunSeconds(3);
            output.WriteLine("after 3 s: " + State());
            var saver = hand.GetComponent<StatusEffectSaver>();
            // The save happens before the release, so the Load at 230 has data to restore.
            Run(saver.Save());
            // MoveSpeed is released by name first, and ReleaseAll then clears whatever is left.
            StatusEffectUtility.Release(hand, "MoveSpeed");
            hand.GetComponent<StatusEffectHandler>().ReleaseAll();
            output.WriteLine("released: " + State());
            Run(saver.Load());
            output.WriteLine("loaded: " + State());
            return 0;
        }
    }
}
