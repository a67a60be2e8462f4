/*
 * Decides whether an incubator recipe can be crafted, using the creature stored in its
 * ingredient's "Source" attribute. The creature's level theme must have reached a fixed
 * encyclopedia reward percentage. Potion creatures must also pass an A-tier qualification check.
 * If the percentage check fails and notification is not suppressed, a high-priority system message
 * is posted before the recipe is reported as locked. A missing ingredient, or one without a
 * creature source, always counts as locked.
 */
using System;
using JetBrains.Annotations;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Crafting;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Localization;
using TalviNex.Manufacture;
using static TalviNex.NotificationCenter;
using UnityEngine;
using UnityEngine.Localization;
using TalviNex.LevelTheme;

namespace TalviNex.UI.Manufacture
{
    public class IncubatorRecipeLockChecker : MonoBehaviour, ICraftRecipeLockChecker
    {
        [SerializeField] private LocalizedString _notEnoughThemePercentageText;
        
        public bool IsUnLocked(CraftingRecipe recipe, bool withOutNotify)
        {
            var ingredient = ManufactureCrafter.GetIngredientFromRecipe(recipe);
            if (!ingredient)
            {
                return false;
            }
            if (ingredient.TryGetAttributeValue("Source", out CreatureInfo creatureInfo) && creatureInfo)
            {
                var themeType = creatureInfo.LevelThemeType;
                
                // Common-theme creatures are never unlockable through the incubator.
                if (themeType == LevelThemeType.Common)
                {
                    return false;
                }
                var id = themeType.ToString().ToLower();
                // Themes in the enum range Halloween through Christmas need 50 percent and other
                // themes need 40. For example, Halloween yields the key "halloween-creature-50".
                var maxPercentage = themeType is >= LevelThemeType.Halloween and <= LevelThemeType.Christmas
                    ? 50
                    : 40;
                var isUnLocked = TalviNex.Encyclopedia.IsThemeRewardReachedByID($"{id}-creature-{maxPercentage}");
                // The withOutNotify flag only suppresses the message; the lock result does not
                // change.
                if (!isUnLocked && !withOutNotify)
                {
                    var notEnoughText = _notEnoughThemePercentageText.GetLocalizedStringSafe();
                    
                    NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.High, new SystemMessageFormat(notEnoughText));
                }
                if (!isUnLocked)
                {
                    return false;
                }
                if(!creatureInfo.IsPotionCreature)
                {
                    return true;
                }
                
                // Potion creatures pass the theme check and then also need A-tier qualification
                // for their data identifier.
                return TalviNex.Encyclopedia.IsATierQualified(creatureInfo.DataIdentifier);
            }
            return false;
        }
    }
}
