using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using TalviNex.LevelTheme;
using UnityEngine;

namespace TalviNex.Core.PotionUsage
{
    /// <summary>
    /// Which potions may be drunk now. Events restrict it by hand, either to a list of potions or to the potions
    /// of some themes ("LevelTheme" attribute of the potion item); without a restriction every potion may be
    /// drunk.
    /// </summary>
    public static class PotionUsageRestrictionManager
    {
        private const string LEVEL_THEME_ATTRIBUTE_NAME = "LevelTheme";

        private static readonly HashSet<ItemDefinition> _availablePotions = new HashSet<ItemDefinition>();
        private static bool _isPotionRestricted;
        private static LevelThemeType? _availableTheme;

        public static bool IsRestricted => _isPotionRestricted || _availableTheme.HasValue;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize()
        {
            ResetManualAvailabilitySetting();
        }

        public static void SetAvailablePotion(ItemDefinition[] potionItemDefinitions)
        {
            _availableTheme = null;
            _availablePotions.Clear();
            if (potionItemDefinitions != null)
            {
                foreach (var definition in potionItemDefinitions)
                {
                    if (definition != null)
                        _availablePotions.Add(definition);
                }
            }

            _isPotionRestricted = true;
        }

        public static void SetAvailableTheme(LevelThemeType levelThemeType)
        {
            _isPotionRestricted = false;
            _availablePotions.Clear();
            _availableTheme = levelThemeType;
        }

        public static void ResetManualAvailabilitySetting()
        {
            _isPotionRestricted = false;
            _availablePotions.Clear();
            _availableTheme = null;
        }

        /// <summary>
        /// Whether the potion may be drunk now in that scene. A variant counts as its parent potion.
        /// </summary>
        public static bool IsAvailable(string currentSceneName, ItemDefinition potionDefinition)
        {
            if (potionDefinition == null)
                return false;

            if (_isPotionRestricted)
                return _availablePotions.Contains(potionDefinition)
                       || (potionDefinition.Parent != null && _availablePotions.Contains(potionDefinition.Parent));

            if (_availableTheme.HasValue)
            {
                var theme = potionDefinition.GetAttribute<Attribute<LevelThemeType>>(LEVEL_THEME_ATTRIBUTE_NAME)?.GetValue() ?? LevelThemeType.None;
                return (theme & _availableTheme.Value) != 0;
            }

            return true;
        }
    }
}
