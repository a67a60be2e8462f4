// The food and potion effects no other job applies, on the player's handler: a recovery boost
// (200 %) doubles the fatigue recovered; a max-fatigue food raises the day's maximum by 30 at once and ends; a luminous
// potion lights an illuminant on the player (radius 3, yellow) that fades when it is released; the gathering graph's
// task reads a drop-rate effect's probability (and -1 from another effect); the force-sleep shield and the Ritoring
// alarm and bonus-reward foods are held with the values their definitions give.
using System.IO;
using System.Linq;
using TalviNex.NodeCanvas;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using static TalviNex.Player.Graphs;

namespace TalviNex.Player
{
    /// <summary>
    /// Static class that applies food effects to the player StatusEffectsJob builds, then prints
    /// fatigue, light, drop probability and held effects before and after.
    /// </summary>
    public static class FoodEffectsJob
    {
        /// <summary>
        /// Setup assigns this, so it is null until Setup has run.
        /// </summary>
        public static StatusEffectHandler Handler;

        public static void Setup()
        {
            StatusEffectsJob.Setup();
            Handler = StatusEffectsJob.Player.GetComponentInChildren<StatusEffectHandler>();
            // The prefab's Light2D has intensity 0.8. Light searches the player for any Light2D it
            // finds.
            var illuminant = Player.Setup.Prefab("Illuminant", go => { go.AddComponent<Light2D>().intensity = 0.8f; go.AddComponent<Illuminant>(); });
            StatusEffectsJob.Define<IncreaseFatigueRecoverStatusEffectDefinition>("RecoverBoost", "DefaultIncreaseRecoverPercent", 200f);
            StatusEffectsJob.Define<RecoverMaxFatigueStatusEffectDefinition>("MaxFatigueFood");
            StatusEffectsJob.Define<LuminousStatusEffectDefinition>("Luminous", "_illuminantPrefab", illuminant.GetComponent<Illuminant>(), "DefaultRadius", 3f, "DefaultColor", Color.yellow);
            StatusEffectsJob.Define<IncreaseSpecialNormalCollectDropProbabilityStatusEffectDefinition>("DropRate", "DefaultDropProbability", 12f);
            StatusEffectsJob.Define<ForceSleepShieldStatusEffectDefinition>("SleepShield", "_defaultDuration", 600f);
            StatusEffectsJob.Define<RitoringAlarmStatusEffectDefinition>("RitoringAlarm");
            StatusEffectsJob.Define<RitoringBonusRewardStatusEffectDefinition>("RitoringBonus", "RitoringBonusRewardQuantity", 3);
        }

        /// <summary>
        /// Read anew from the handler's object on every access.
        /// </summary>
        static Fatigue Fatigue => Handler.GetComponent<Fatigue>();

        /// <summary>
        /// Each call first resets max to 60 and current to 20. This makes the readings comparable:
        /// 20 + 10 gives 30 with no boost, and 40 if the recovered 10 is doubled.
        /// </summary>
        static string Recovered()
        {
            Fatigue.MaxValue = 60;
            Fatigue.CurrentValue = 20;
            Fatigue.Recover(10);
            return $"fatigue 20 + 10 recovered = {Fatigue.CurrentValue}";
        }

        static string Light()
        {
            // Passing true also finds a light whose object is inactive, so a faded light can still
            // be reported.
            var light = StatusEffectsJob.Player.GetComponentInChildren<Light2D>(true);
            return light == null ? "no light" : $"light radius {light.pointLightOuterRadius}, colour {light.color}, intensity {light.intensity:0.00}";
        }

        static string DropProbability(string effect)
        {
            // A graph owner whose blackboard holds the effect and a Probability of 0. The task
            // writes into Probability, which is read back after two frames.
            var owner = Start(new GameObject("Gathering"), new object[] { "Effect", Handler.Get(effect), "Probability", 0f },
                new GetDropProbabilityFromIncreaseSpecialNormalCollectDropProbabilityStatusEffect { Target = Var<StatusEffect>("Effect"), DropProbability = Var<float>("Probability") });
            PlayerLoopRunner.RunFrames(2);
            return owner.Get<float>("Probability").ToString();
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine($"none: {Recovered()}; {Light()}");
            foreach (var name in new[] { "RecoverBoost", "Luminous", "DropRate", "SleepShield", "RitoringAlarm", "RitoringBonus" })
                StatusEffectUtility.Apply(Handler.gameObject, name, StatusEffect.GiverType.Food, null, null, null);
            PlayerLoopRunner.RunSeconds(1);
            output.WriteLine($"applied: {Recovered()}; {Light()}; drop probability read {DropProbability("DropRate")}, from the shield {DropProbability("SleepShield")}");
            output.WriteLine("effects: " + string.Join(", ", Handler.StatusEffects.Select(e => $"{e.DefinitionName} {e.Duration:0.#}s" +
                (StatusEffectDefinition.Get(e.DefinitionName) is FoodStatusEffectDefinition food ? $" value {food.EffectValue}" : ""))));
            // Max is taken after Recovered set it to 60, so the food's +30 would read 60 -> 90.
            var max = Fatigue.MaxValue;
            StatusEffectUtility.Apply(Handler.gameObject, "MaxFatigueFood", StatusEffect.GiverType.Food, null, null, null);
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"max-fatigue food: max {max} -> {Fatigue.MaxValue}, held {Handler.Contains("MaxFatigueFood")}");
            // Luminous is released before the boost, and a second later Recovered and Light show
            // both effects gone.
            StatusEffectUtility.Release(Handler.gameObject, "Luminous");
            StatusEffectUtility.Release(Handler.gameObject, "RecoverBoost");
            PlayerLoopRunner.RunSeconds(1);
            output.WriteLine($"luminous and boost released: {Recovered()}; {Light()}");
            return 0;
        }
    }
}
