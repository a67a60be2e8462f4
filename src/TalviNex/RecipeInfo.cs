/*
 * Defines a recipe page asset that links a crafting recipe to encyclopedia display data. Its
 * identifier is the recipe asset's name, or this asset's own name when no recipe is assigned. That
 * identifier plus the suffix forms the localized name key in the "Encyclopedia" table.
 */
using UnityEngine;
using TalviNex.Core.ContentDatabase;
using ReadOnlyAttribute = TalviNex.Utility.Attribute.ReadOnlyAttribute;
using Opsive.UltimateInventorySystem.Crafting;
using System;
using Opsive.UltimateInventorySystem.Core;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace TalviNex
{
    [CreateAssetMenu(menuName = "TalviNex/Encyclopedia/RecipeInfo", order = -400)]
    public class RecipeInfo : EncyclopediaInfo
    {
        public override EncyclopediaPageType PageType => EncyclopediaPageType.Recipe;

        [Header("기본 정보")]
        public CraftingRecipe PotionRecipe;
        /// <summary>
        /// New assets default to Quest.
        /// </summary>
        public RecipeType PotionType = RecipeType.Quest;

        [Tooltip("기본으로 레시피가 있는지 여부")]
        public bool DefaultRecipe = false;

        [Header("기타 설명")]
        public string NameTextSuffix = "Name";

        public UnityEngine.Sprite PhotoImage;
        public LocalizedString Description;

        public enum RecipeType { Usable, Quest }

        /// <summary>
        /// For example, a recipe named "R" gives the ID "R" and the name key "R_Name".
        /// </summary>
        public override string DataIdentifier
            => PotionRecipe != null ? PotionRecipe.name : name;
        
        public override string LocalizedName =>
            LocalizationSettings.StringDatabase.GetLocalizedString("Encyclopedia", $"{DataIdentifier}_{NameTextSuffix}");
    }
}
