using Opsive.UltimateInventorySystem.Core;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// A potion effect that gives its status effect to the drinker, with the potion as the giver.
    /// </summary>
    public class StatusEffectGiveEffect : PotionEffect
    {
        [SerializeField] private StatusEffectDefinition _definition;

        public StatusEffectDefinition Definition => _definition;

        public override void Apply(GameObject subject, Item item)
        {
            StatusEffectUtility.Apply(subject, _definition, StatusEffect.GiverType.Potion, item?.ItemDefinition, null, null);
        }
    }
}
