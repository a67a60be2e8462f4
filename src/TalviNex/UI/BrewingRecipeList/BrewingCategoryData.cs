/*
 * Per-category settings on a scene object: the level themes in which the category is visible, plus
 * flags for quest-recipe categories and for listing every recipe.
 */
using TalviNex.LevelTheme;
using UnityEngine;

namespace TalviNex.UI.BrewingRecipeList
{
    public class BrewingCategoryData : MonoBehaviour
    {
        [SerializeField] private LevelThemeType[] _visibleLevelThemeTypes;
        public LevelThemeType[] VisibleLevelThemeTypes => _visibleLevelThemeTypes;
        public bool IsQuestRecipeCategory = false;
        public bool ShowAllRecipe = false;
    }
}
