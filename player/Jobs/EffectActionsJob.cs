// Status-effect actions and events wired as a scene would wire them around a warm spring. A potion-effect
// event "Warmth" checks whether the player is stunned: if so it releases the stun, else it gives a 20 s haste. The
// player's handler raises an event when haste starts (potions then restricted to the haste potion) and when it ends
// (restriction reset); a timer action shortens the haste, and a release-all action clears everything.
using System.IO;
using System.Linq;
using GameplayIngredients;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.PotionUsage;
using TalviNex.Extension.GameplayIngredients.Action;
using UnityEngine;

namespace TalviNex.Player
{
    public static class EffectActionsJob
    {
        public static OnReceivedPotionEffectEvent Spring;
        public static Callable Stun, ShortenHaste, ClearAll;
        public static ItemDefinition HastePotion, SleepPotion;

        /// <summary>A callable or event on an object of its own, its fields set before it is enabled (as a scene loads it).</summary>
        public static T Wired<T>(params object[] fields) where T : MonoBehaviour
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            var call = go.AddComponent<T>();
            for (int i = 0; i < fields.Length; i += 2) Rows.Set(call, (string)fields[i], fields[i + 1]);
            go.SetActive(true);
            return call;
        }

        public static void Setup()
        {
            StatusEffectsJob.Setup();
            var handler = StatusEffectsJob.Player.GetComponentInChildren<StatusEffectHandler>();
            var haste = StatusEffectDefinition.Get("MoveSpeed");
            var stun = StatusEffectDefinition.Get("Stun");
            var potions = ItemCategory.Create("Potion");
            HastePotion = ItemDefinition.Create("HastePotion", potions);
            SleepPotion = ItemDefinition.Create("SleepPotion", potions);

            var giveHaste = Wired<StatusEffectApplyAction>("_playerTarget", true, "_definition", haste, "_useCustomDuration", true, "_duration", 20f);
            var releaseStun = Wired<StatusEffectReleaseAction>("_playerTarget", true, "_definition", stun);
            var stunned = Wired<CheckStatusEffectContains>("OperatorType", CheckStatusEffectContains.Type.Or, "StatusEffects", new object[] { stun },
                "OnConditionTrue", new Callable[] { releaseStun }, "OnConditionFalse", new Callable[] { giveHaste });
            Spring = Wired<OnReceivedPotionEffectEvent>("EventName", "Warmth", "OnPotionEffectReceived", new Callable[] { stunned });
            Wired<OnStatusEffectApply>("_handler", handler, "_definition", haste, "_onApply",
                new Callable[] { Wired<SetManualPotionUsageRestrictionAction>("_usePotionRestriction", true, "_potionItemDefinitions", new object[] { HastePotion }) });
            Wired<OnStatusEffectRelease>("_handler", handler, "_definition", haste, "_onRelease", new Callable[] { Wired<ResetManualPotionUsageRestrictionAction>() });
            Stun = Wired<StatusEffectApplyAction>("_playerTarget", false, "_definition", stun, "_arguments", new object[0]);
            ShortenHaste = Wired<StatusEffectDurationChangeAction>("_definition", haste, "_duration", 2f);
            ClearAll = Wired<StatusEffectReleaseAllAction>("_playerTarget", true);
        }

        public static string State()
        {
            var handler = StatusEffectsJob.Player.GetComponentInChildren<StatusEffectHandler>();
            var effects = string.Join(", ", handler.StatusEffects.Select(e => $"{e.DefinitionName} {e.Duration:0.#}s"));
            return $"effects [{effects}], potions restricted {PotionUsageRestrictionManager.IsRestricted}: haste potion {PotionUsageRestrictionManager.IsAvailable("Spring", HastePotion)}, " +
                $"sleep potion {PotionUsageRestrictionManager.IsAvailable("Spring", SleepPotion)}";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var body = StatusEffectsJob.Player.transform.GetChild(0).gameObject;
            Spring.Execute("Cold");
            output.WriteLine("event Cold: " + State());
            Spring.Execute("Warmth");
            output.WriteLine("event Warmth: " + State());
            Callable.Call(Stun, body);
            output.WriteLine("stunned: " + State());
            Spring.Execute("Warmth");
            output.WriteLine("event Warmth: " + State());
            Callable.Call(ShortenHaste);
            output.WriteLine("haste shortened: " + State());
            PlayerLoopRunner.RunSeconds(3);
            output.WriteLine("3 s later: " + State());
            Spring.Execute("Warmth");
            Callable.Call(Stun, body);
            output.WriteLine("haste and stun: " + State());
            Callable.Call(ClearAll);
            output.WriteLine("all released: " + State());
            return 0;
        }
    }
}
