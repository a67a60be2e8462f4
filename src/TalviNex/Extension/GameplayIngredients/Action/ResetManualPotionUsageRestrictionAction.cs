/*
 * Clears any manual potion usage restriction through the restriction manager when executed; the
 * instigator is ignored.
 */
using GameplayIngredients;
using GameplayIngredients.Actions;
using UnityEngine;
using UnityEngine.Rendering;

namespace TalviNex.Extension.GameplayIngredients.Action
{
    public class ResetManualPotionUsageRestrictionAction : ActionBase
    {
        public override void Execute(GameObject instigator = null)
        {
            Core.PotionUsage.PotionUsageRestrictionManager.ResetManualAvailabilitySetting();
        }
    }
}
