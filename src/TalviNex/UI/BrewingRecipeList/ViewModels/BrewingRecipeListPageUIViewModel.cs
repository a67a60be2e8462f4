/*
 * Builds the brewing recipe list page, letting the player browse recipes by category and see the
 * brewing pot's details. When the page opens, it resets the shared context data, passes it to the
 * list container, and loads the recipe pool into `_brewingRecipes`. It then reads which level
 * themes are unlocked and shows only the categories those themes allow. Every later category
 * change runs `UpdatePage`. That method filters the pool for the selected category, sorts it by
 * encyclopedia order, and hands the result to the list container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using TalviNex.LevelTheme;
using TalviNex.UI.BrewingRecipeList.Views;
using static TalviNex.LuaUtility;
using TalviNex.UI;
using TalviNex.UI.Brewing.ViewModels;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ContentDatabase = TalviNex.Core.ContentDatabase;

namespace TalviNex.UI.BrewingRecipeList.ViewModels
{
    public class BrewingRecipeListPageUIViewModel : PageUIViewModel<BrewingRecipeListPageUIView>
    {
        /// <summary>
        /// Shared with the list container and the pot panel. View_OnOpen resets its selection
        /// fields each time the page opens.
        /// </summary>
        public BrewingPageUIContextData ContextData { get; private set; }
        
        /// <summary>
        /// Recipe pool built once per open by GetRecipes. Every category filter takes its recipes
        /// from this array rather than querying the database again.
        /// </summary>
        private ContentDatabase.Brewing.Data.BrewingRecipe[] _brewingRecipes;
        private int _maxBrewingCount;
        
        /// <summary>
        /// Cached unlock flags set by UpdateUnlockThemeState. IsThemeUnlocked reads these, not the
        /// global variables, so they must be set before any filtering.
        /// </summary>
        private bool _isGreenForestUnlocked;
        private bool _isRainbowForestUnlocked;
        private bool _isStarSeaCaveUnlocked;
        
        /// <summary>
        /// Global variable identifiers picked in the inspector and read as booleans.
        /// </summary>
        [SerializeField, GlobalVariableSelector] private int _greenForestThemeUnlocked;
        [SerializeField, GlobalVariableSelector] private int _rainbowForestThemeUnlocked;
        [SerializeField, GlobalVariableSelector] private int _starSeaCaveThemeUnlocked;
        
        [SerializeField] private BrewingRecipeListContainerUIViewModel _brewingRecipeListContainerUIViewModel;
        [SerializeField] private CategoryUIView _categoryView;
        
        [SerializeField] private TextMeshProUGUI _emptyRecipeTextView;
        
        [SerializeField] private BrewingPotInformationUIViewModel _brewingPotInformationUIViewModel;
        
        private void UpdateUnlockThemeState()
        {
            _isGreenForestUnlocked = GlobalVariable.Get<bool>(_greenForestThemeUnlocked);
            _isRainbowForestUnlocked = GlobalVariable.Get<bool>(_rainbowForestThemeUnlocked);
            _isStarSeaCaveUnlocked = GlobalVariable.Get<bool>(_starSeaCaveThemeUnlocked);
            
            // The `true` argument also finds inactive categories, so a category hidden earlier can
            // be shown again once its theme unlocks.
            foreach (BrewingCategoryData item in _categoryView
            .GetComponentsInChildren<BrewingCategoryData>(true))
            {
                if (item.IsQuestRecipeCategory || item.ShowAllRecipe)
                {
                    item.gameObject.SetActive(true);
                }
                else
                {
                    // A category is shown if any of its themes is unlocked. For example,
                    // {GreenForest, StarSeaCave} with only StarSeaCave unlocked stays visible.
                    // Common always counts as unlocked.
                    item.gameObject.SetActive(item.VisibleLevelThemeTypes.Any(IsThemeUnlocked));
                }
            }

            // Re-applies the current index now that the set of active categories has changed.
            _categoryView.SetIndex(_categoryView.Index, true);
        }

        protected override void View_OnOpen(IUIData viewData = null)
        {
            if (viewData is not BrewingPageUIContextData context)
            {
                Debug.LogError("[BrewingRecipeListPageUIViewModel] 해당 뷰모델에 할당된 데이터는 BrewingCrafterUIData 형식이 아닙니다.", this);
            }
            else
            {
                // Resets selection, targeting, count and last selected object so nothing carries
                // over from a previous opening.
                ContextData = context;
                ContextData.SelectedBrewingRecipe = null;
                ContextData.IsRecipeTargeted = false;
                ContextData.BrewingCount = 1;
                ContextData.LastSelectedObject = null;
                
                _maxBrewingCount = context.StatsData.MaxCraftingQuantity;
                _brewingRecipeListContainerUIViewModel.MaxBrewingCount = _maxBrewingCount;
                
                _brewingRecipeListContainerUIViewModel.ContextData = ContextData;
                
                // Runs after the container receives ContextData, since it writes into that object.
                _brewingRecipeListContainerUIViewModel.SetLastSelectedIndexToContextData();
                
                // Must run before the category index is restored and before UpdatePage, because
                // both depend on which categories are active and on the cached unlock flags.
                UpdateUnlockThemeState();
                
                _categoryView.Index = _brewingRecipeListContainerUIViewModel.ContextData.CategoryIndex;
            }

            _brewingPotInformationUIViewModel.SetContent(ContextData);
            _brewingPotInformationUIViewModel.SetFailureProbabilityText(false);
            _brewingPotInformationUIViewModel.Show();

            // Filled before UpdatePage, because GetCurrentRecipes filters this array.
            _brewingRecipes = GetRecipes().ToArray();
            
            UpdatePage();
        }

        /// <summary>
        /// Common is always unlocked. Any theme not listed in the switch counts as locked.
        /// </summary>
        public bool IsThemeUnlocked(LevelThemeType levelThemeType)
        {
            return levelThemeType switch
            {
                LevelThemeType.GreenForest => _isGreenForestUnlocked,
                LevelThemeType.RainbowForest => _isRainbowForestUnlocked,
                LevelThemeType.StarSeaCave => _isStarSeaCaveUnlocked,
                LevelThemeType.Common => true,
                _ => false,
            };
        }

        private IEnumerable<ContentDatabase.Brewing.Data.BrewingRecipe> GetRecipes()
        {
            var recipes = ContentDatabaseHandler
            .QueryUniqueKeyTable<ContentDatabase.Brewing.Data.BrewingRecipe>(x => x.Item2)
            .ToList();
                
            // Covers both a null list and an empty one. In that case, only IDs without the
            // `#Important` marker are kept. Otherwise, only recipes whose ID is in the important
            // list are kept, and that list replaces the normal set entirely.
            if (ContextData.ImportantRecipeNames is not { Count: > 0 })
            {
                return recipes.FindAll(x => !x.ID.Contains("#Important"));
            }

            return recipes.FindAll(x => ContextData.ImportantRecipeNames.Contains(x.ID));
        }
        
        private void UpdatePage()
        {
            ContentDatabase.Brewing.Data.BrewingRecipe[] currentItemDatas = GetCurrentRecipes();

            // When the category has no recipes, focus moves to the empty-message object so the
            // event system still has a selected object.
            var isEmptyRecipe = !currentItemDatas.Any();
            _emptyRecipeTextView.gameObject.SetActive(isEmptyRecipe);
            if (isEmptyRecipe)
            {
                EventSystem.current.SetSelectedGameObject(_emptyRecipeTextView.gameObject);
            }
            
            // Each filtered recipe is looked up in the table again by matching its name against
            // the key's first element. The first match becomes the item's recipe.
            _brewingRecipeListContainerUIViewModel.SetData(currentItemDatas
                .Select(pair => new BrewingRecipeListContainerItemData
                {
                    BrewingRecipe = ContentDatabaseHandler
                        .QueryUniqueKeyTable<ContentDatabase.Brewing.Data.BrewingRecipe>(x => x.Item1.Equals(pair.name))
                        .First()
                }));
        }

        public void CategoryChangeInputPerformed(PassiveInputProcessor sender)
        {
            // Zero input on the axis means no category change, so the page is not rebuilt.
            if (sender.SignedSingleAxis == 0)
            {
                return;
            }

            // Steps the category by the horizontal sign, then stores the new index in the context
            // so reopening the page restores it.
            _categoryView.Index += sender.SignedDoubleAxis.x;
            _brewingRecipeListContainerUIViewModel.ContextData.CategoryIndex = _categoryView.Index;

            UpdatePage();
        }
        
        private IEnumerable<string> GetAllConsumableRecipeNames()
        {
            // Takes the page names of the encyclopedia content entry whose DataType is Consumable.
            return Array.Find(TalviNex.Encyclopedia.ContentData.Contents, x => x.DataType == TalviNex.Encyclopedia.DataType.Consumable).Pages.Select(x => x.name);
        }

        private IEnumerable<string> GetConsumableRecipeNames()
        {
            // Keeps names that have encyclopedia data, are unlocked and have been used at least
            // once.
            return GetAllConsumableRecipeNames()
                .Where(recipeName =>
                {
                    var data = TalviNex.Encyclopedia.GetData(recipeName);
                    return data != null && TalviNex.Encyclopedia.IsUnlocked(recipeName) && data.UseCount > 0;
                });
        }
        
        private IEnumerable<string> GetUnconsumableRecipeNames()
        {
            // Exact complement of GetConsumableRecipeNames over the same name set.
            return GetAllConsumableRecipeNames()
                .Where(recipeName =>
                {
                    var data = TalviNex.Encyclopedia.GetData(recipeName);
                    return data == null || !TalviNex.Encyclopedia.IsUnlocked(recipeName) || !(data.UseCount > 0);
                });
        }
        
        private ContentDatabase.Brewing.Data.BrewingRecipe[] GetCurrentRecipes()
        {
            BrewingCategoryData recipeCategoryItem = _categoryView.SelectedItemUIView.gameObject.GetComponent<BrewingCategoryData>();
            
            IEnumerable<ContentDatabase.Brewing.Data.BrewingRecipe> currentRecipes;
            // ShowAllRecipe is checked before IsQuestRecipeCategory, so a category with both flags
            // set shows all recipes.
            if (recipeCategoryItem.ShowAllRecipe)
            {
                currentRecipes = GetAllRecipes();
            }
            else if (recipeCategoryItem.IsQuestRecipeCategory)
            {
                currentRecipes = GetConsumableRecipes();
            }
            else
            {
                currentRecipes = GetRecipesByLevelTheme(recipeCategoryItem);
            }
            
            // Recipes without encyclopedia data for their essential name are dropped. The rest are
            // sorted by entry type, then by local page index. Entries that do not implement the
            // schema interface get int.MaxValue, which places them last within their type. This
            // sort replaces the theme order set by GetRecipesByLevelTheme.
            currentRecipes = currentRecipes
                .Select(recipe => (recipe, TalviNex.Encyclopedia.GetData(InventoryPredefinedRule.GetEssentialName(recipe.ID))))
                .Where(pair => pair.Item2 != null)
                .OrderBy(pair => pair.Item2.Type)
                .ThenBy(pair => pair.Item2 is IEncyclopediaContentModelSchema x ? x.LocalPageIndex : int.MaxValue)
                .Select(pair => pair.recipe);

            return currentRecipes.ToArray();
        }

        private IEnumerable<ContentDatabase.Brewing.Data.BrewingRecipe> GetAllRecipes()
        {
            IEnumerable<ContentDatabase.Brewing.Data.BrewingRecipe> consumableRecipes = GetConsumableRecipes();

            // A recipe passes if its theme is unlocked, or if it is a consumed quest recipe. So a
            // used recipe from a locked theme still appears under "all".
            return _brewingRecipes
                .Where(recipe => IsThemeUnlocked(recipe.LevelThemeType) ||
                                 consumableRecipes is not null && consumableRecipes.Contains(recipe));
        }

        private IEnumerable<ContentDatabase.Brewing.Data.BrewingRecipe> GetConsumableRecipes()
        {
            // Materialized once so the filter below does not re-run the encyclopedia checks for
            // every recipe.
            string[] consumableRecipeNameList = GetConsumableRecipeNames().ToArray();
            
            return _brewingRecipes
                .Where(recipe => consumableRecipeNameList.Contains(recipe.ID));
        }

        private IEnumerable<ContentDatabase.Brewing.Data.BrewingRecipe> GetRecipesByLevelTheme(BrewingCategoryData recipeCategoryItem)
        {
            LevelThemeType[] levelThemeTypes = recipeCategoryItem.VisibleLevelThemeTypes;

            // Only recipes whose theme is in the category's visible list are kept, whether or not
            // that theme is unlocked.
            return _brewingRecipes
                .Where(recipe => levelThemeTypes.Contains(recipe.LevelThemeType))
                .OrderBy(recipe => recipe.LevelThemeType);
        }
        
        protected override void View_OnClose(PageUIView sender)
        {
            // Releases the container's items when the page closes. View_OnOpen rebuilds everything
            // on the next open.
            _brewingRecipeListContainerUIViewModel.UnloadData();
        }
    }
}
