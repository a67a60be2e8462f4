/*
 * Defines the serializable row types used by the crafting tables. Craftability rows pair a string
 * key with a CanCraft flag. Ingredient-settings rows expose a Key, either a theme GUID or a
 * subcategory GUID, which the ingredient selection settings table reads to build its key lists and
 * dictionaries. Theme rows also map a collect item category to one of three level theme types.
 */
using System;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.LevelTheme;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    public abstract class CraftabilityTableData
    {
        /// <summary>
        /// The attribute targets the compiler-generated backing field, so the value is serialized
        /// even though the setter is protected.
        /// </summary>
        [field: SerializeField]
        public bool CanCraft { get; protected set; }
    }
    
    public abstract class CraftabilityTableData<T> : CraftabilityTableData
    {
        /// <summary>
        /// Each subclass decides which of its fields serves as the table key.
        /// </summary>
        public abstract T Key { get; }
    }

    [Serializable]
    public class GridBuildingPropCraftabilityTableData : CraftabilityTableData<string>
    {
        [SerializeField][HideInInspector]
        private string _themeGuid;

        /// <summary>
        /// The key is the theme GUID, fixed by the constructor and hidden in the inspector.
        /// </summary>
        public override string Key => _themeGuid;
        
        public GridBuildingPropCraftabilityTableData(string themeGuid, bool canCraft)
        {
            _themeGuid = themeGuid;
            CanCraft = canCraft;
        }
    }

    public abstract class CollectiblesCraftingRecipeIngredientSettingsData
	{
        /// <summary>
        /// Read by the settings table when it derives its key lists, one key per value in list
        /// order.
        /// </summary>
        public abstract string Key { get; }
    }

   	[Serializable]
   	public class ThemeDependentSettingsData : CollectiblesCraftingRecipeIngredientSettingsData
   	{
        [field:SerializeField][field: HideInInspector]
        public string ThemeGUID { get; internal set; }
        [field:SerializeField]
        public LevelThemeType BranchLevelThemeType { get; internal set; }
        [field:SerializeField]
        public LevelThemeType RockLevelThemeType { get; internal set; }
        [field:SerializeField]
        public LevelThemeType MudLevelThemeType { get; internal set; }
        [field:SerializeField]
        public ItemDefinition CreatureCollectItem { get; internal set; }
        public override string Key => ThemeGUID;

        /// <summary>
        /// This is a UnityEngine.Object field without SerializeField, so it is not saved and is
        /// fetched again lazily after a load.
        /// </summary>
        private CollectiblesCraftingRecipeDataTableAsset _collectiblesCraftingRecipeDataTableAsset;
        private bool _isCraftableTheme => IsCraftableTheme();

        public LevelThemeType GetNormalCollectLevelThemeType(ItemCategory itemCategory)
        {
            // Matches the category's asset name exactly and case-sensitively. For example, "Rock"
            // returns RockLevelThemeType, while any name other than the three listed throws
            // ArgumentException.
            switch (itemCategory.name)
            {
                case "Branch":
                    return BranchLevelThemeType;
                case "Rock":
                    return RockLevelThemeType;
                case "Mud":
                    return MudLevelThemeType;
                default:
                    throw new ArgumentException();
            }
        }

        public ThemeDependentSettingsData(string themeGUID)
        {
            ThemeGUID = themeGUID;
        }

        private bool IsCraftableTheme()
        {
            if (_collectiblesCraftingRecipeDataTableAsset == null)
            {
                // The lookup happens on the first call and is cached for later calls.
                _collectiblesCraftingRecipeDataTableAsset =
                    ContentDatabaseHandler.GetTable<CollectiblesCraftingRecipeDataTableAsset>("CollectiblesCraftingRecipeDataTableAsset");
            }

            // Uses the grid building prop craftability list, so a theme without an entry reports
            // false.
            return _collectiblesCraftingRecipeDataTableAsset.IsCraftablePropTheme(ThemeGUID);
        }
    }
    
    [Serializable]
    public class SubCategoryDependentSettingsData : CollectiblesCraftingRecipeIngredientSettingsData
    {
        [field: SerializeField][field: HideInInspector]
        public string SubCategoryGUID { get; internal set; }
        [field: SerializeField]
        public ItemCategory NormalCollect_A { get; internal set; }
        [field: SerializeField]
        public ItemCategory NormalCollect_B { get; internal set; }
        
        /// <summary>
        /// The subcategory GUID is the key and is set only through the constructor.
        /// </summary>
        public override string Key => SubCategoryGUID;

        public SubCategoryDependentSettingsData(string subCategoryGUID)
        {
            SubCategoryGUID = subCategoryGUID;
        }
    }
}
