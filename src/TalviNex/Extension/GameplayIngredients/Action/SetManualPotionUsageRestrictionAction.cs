/*
 * Sets a manual potion usage restriction when executed. It either limits use to an explicit list
 * of potion items or sets a level theme.
 */
using GameplayIngredients;
using GameplayIngredients.Actions;
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;
using UnityEngine.Rendering;

namespace TalviNex.Extension.GameplayIngredients.Action
{
    public class SetManualPotionUsageRestrictionAction : ActionBase
    {
        [SerializeField]
        private bool _usePotionRestriction;

        [SerializeField]
        [HideIf(nameof(_usePotionRestriction))]
        private LevelTheme.LevelThemeType _levelThemeType;

        [SerializeField]
        [ShowIf(nameof(_usePotionRestriction))]
        private ItemDefinition[] _potionItemDefinitions;

        public override void Execute(GameObject instigator = null)
        {
            // The inspector shows only the field this flag selects. True passes the potion item
            // definitions and false passes the level theme; the hidden field is left unused.
            if (_usePotionRestriction)
            {
                Core.PotionUsage.PotionUsageRestrictionManager.SetAvailablePotion(_potionItemDefinitions);
            }
            else
            {
                Core.PotionUsage.PotionUsageRestrictionManager.SetAvailableTheme(_levelThemeType);
            }
        }
    }
}
