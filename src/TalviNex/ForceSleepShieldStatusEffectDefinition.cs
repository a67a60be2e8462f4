using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// A status effect that keeps the player from falling asleep where she stands while it lasts.
    /// </summary>
    [CreateAssetMenu(menuName = "TalviNex/StatusEffect/ForceSleepShieldStatusEffectDefinition", order = -700)]
    public class ForceSleepShieldStatusEffectDefinition : StatusEffectDefinition
    {
        public override StatusEffect Create(
            StatusEffect.GiverType typeOfGiver,
            object objectOfGiver,
            float? duration,
            int? usageCount,
            params object[] args)
        {
            return new ForceSleepShieldStatusEffect(this, typeOfGiver, objectOfGiver, duration, usageCount, args);
        }
    }
}
