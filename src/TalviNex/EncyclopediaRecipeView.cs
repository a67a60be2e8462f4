/*
 * Shows a potion recipe in the encyclopedia. SetUp finds the brewing recipe whose key matches the
 * crafting recipe's name and splits its ingredients by asset-name suffix into juicer, roaster and
 * kneader views. It passes the recipe to a UnityEvent for the remaining content. A named event
 * flips a static flag that switches every view between the recipe and manufacture display, and the
 * header text follows the flag. SetUp applies the current flag each time, so a newly shown recipe
 * matches the last toggle.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Coffee.UIEffects;


using NaughtyAttributes;

using Opsive.Shared.Events;

using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Brewing.Data;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.UI;

using Debug = UnityEngine.Debug;

namespace TalviNex
{
    public class EncyclopediaRecipeView : MonoBehaviour
    {
        /// <summary>
        /// Runs at subsystem registration so the static flag starts false in each play session,
        /// even when the domain is not reloaded.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize()
        {
            _rawIngredientVisibility = false;
        }

        /// <summary>
        /// Static, so the toggle state is shared by all instances and carries over between recipes.
        /// </summary>
        private static bool _rawIngredientVisibility;

        [Header("Reference")]
        [HorizontalLine(2f, color: EColor.Gray, order = 1)]
        [SerializeField]
        private ItemAmountsView _juicerIngredients;

        [SerializeField]
        private ItemAmountsView _roasterIngredients;

        [SerializeField]
        private ItemAmountsView _kneaderIngredients;

        [SerializeField]
        private UnityEvent _onShowRecipeOutput;

        [SerializeField]
        private UnityEvent _onHideRecipeOutput;

        [SerializeField]
        private UnityEvent<BrewingRecipe> _onSetBrewingRecipeContent;

        [SerializeField]
        private LocalizeStringEvent _recipeHeaderLocalizedStringView;

        [SerializeField]
        private LocalizedString _recipeHeader_Recipe;

        [SerializeField]
        private LocalizedString _recipeHeader_Manufacture;

        [Obsolete("이 뷰들은 더 이상 사용되지 않습니다.")]
        [SerializeField]
        private Image[] _ingredientIconImages;

        [Obsolete("이 뷰들은 더 이상 사용되지 않습니다.")]
        [SerializeField]
        private Image[] _miniGameIconImages;

        [Header("Data")]
        [HorizontalLine(2f, color: EColor.Gray, order = 1)]
        [Obsolete("이 리소스들은 더 이상 사용되지 않습니다.")]
        [SerializeField]
        private Sprite[] _firePowerIcons;

        [Obsolete("이 리소스는 더 이상 사용되지 않습니다.")]
        [SerializeField]
        private Sprite _ladleDirectionDoNotStir;

        [Obsolete("이 리소스는 더 이상 사용되지 않습니다.")]
        [SerializeField]
        private Sprite _ladleDirectionClockwise;

        [Obsolete("이 리소스는 더 이상 사용되지 않습니다.")]
        [SerializeField]
        private Sprite _ladleDirectionCounterClockwise;

        private void OnEnable()
        {
            // The handler is registered only while enabled, so disabled views do not react to the
            // toggle.
            Opsive.Shared.Events.EventHandler.RegisterEvent("EncyclopediaToggleRecipeOutput", OnToggleRecipeOutputPerformed);
        }

        private void OnDisable()
        {
            Opsive.Shared.Events.EventHandler.UnregisterEvent("EncyclopediaToggleRecipeOutput", OnToggleRecipeOutputPerformed);
        }

        private void OnToggleRecipeOutputPerformed()
        {
            // The handler flips the shared flag rather than a per-view value, then updates this
            // view's ingredients and header and raises the matching show or hide event.
            _rawIngredientVisibility = !_rawIngredientVisibility;

            SetRawIngredientVisibility(_rawIngredientVisibility);

            if (_rawIngredientVisibility)
            {
                _onShowRecipeOutput?.Invoke();
            }
            else
            {
                _onHideRecipeOutput?.Invoke();
            }
        }

        private void SetRawIngredientVisibility(bool visibility)
        {
            // When raw ingredients are visible, the header uses the manufacture text; otherwise it
            // uses the recipe text.
            _recipeHeaderLocalizedStringView.StringReference = visibility ? _recipeHeader_Manufacture : _recipeHeader_Recipe;

            _juicerIngredients.SetRawIngredientVisibility(visibility);
            _roasterIngredients.SetRawIngredientVisibility(visibility);
            _kneaderIngredients.SetRawIngredientVisibility(visibility);
        }

        public void SetUp(RecipeInfo recipeInfo)
        {
            // A missing recipe logs a warning and leaves every view as it was, including the
            // visibility state.
            if (!recipeInfo)
            {
                Debug.LogWarning("[EncyclopediaRecipeView] 표시하려는 레시피 데이터가 없습니다.", gameObject);
                return;
            }

            Opsive.UltimateInventorySystem.Crafting.CraftingRecipe craftingRecipe = recipeInfo.PotionRecipe;
            // The first brewing recipe whose Item1 equals the crafting recipe's name is used. If
            // none matches, the ingredient views and content event are skipped, but visibility is
            // still applied below.
            BrewingRecipe brewingRecipe = ContentDatabaseHandler
                .QueryUniqueKeyTable<BrewingRecipe>(x => x.Item1 == craftingRecipe.name)
                .FirstOrDefault();
            Debug.Log($"[EncyclopediaRecipeView] 레시피 열람 : {craftingRecipe.name} -> {(brewingRecipe ? brewingRecipe.name : "N/A")}", gameObject);
            if (brewingRecipe)
            {
                // The suffix picks the machine. For example, an ingredient whose asset name ends
                // in "_Powder" goes only to the roaster view, and one matching none of the three
                // suffixes is not shown.
                SetUpIngredientsView(_juicerIngredients, brewingRecipe.Ingredients, "_Water");
                SetUpIngredientsView(_roasterIngredients, brewingRecipe.Ingredients, "_Powder");
                SetUpIngredientsView(_kneaderIngredients, brewingRecipe.Ingredients, "_Jelly");

                BrewingRecipe.BrewingStep[] brewingSteps = brewingRecipe.BrewingSteps;
                // More than 5 steps only logs a warning. The full recipe is still passed to the
                // content event.
                if (brewingSteps.Length > 5)
                {
                    Debug.LogWarning("[EncyclopediaRecipeView] 표시하려는 레시피의 스텝이 표시 가능한 개수보다 많습니다." +
                                     $"\n({brewingSteps.Length} > 5)", gameObject);
                }
                _onSetBrewingRecipeContent?.Invoke(brewingRecipe);
            }

            // Reapplied on every SetUp so the header and ingredient views follow the shared flag.
            SetRawIngredientVisibility(_rawIngredientVisibility);
        }

        private void SetUpIngredientsView(ItemAmountsView view,
            IEnumerable<Opsive.UltimateInventorySystem.Core.ItemDefinition> ingredients,
            string itemNameSuffix)
        {
            // Ingredients keep their recipe order. Each one is mapped to the database crafting
            // recipe with the same name, and any ingredient with no such recipe is dropped before
            // the array reaches the view.
            Opsive.UltimateInventorySystem.Crafting.CraftingRecipe[] craftingRecipes = ingredients
                .Where(ingredient => Core.ContentDatabase.InventoryPredefinedRule.Default
                                         .GetItemAssetName(ingredient)
                                         .EndsWith(itemNameSuffix))
                .Select(FetchIngredients)
                .Where(craftingRecipe => craftingRecipe)
                .ToArray();
            Opsive.UltimateInventorySystem.Crafting.CraftingRecipe FetchIngredients(Opsive.UltimateInventorySystem.Core.ItemDefinition ingredient)
            {
                return Opsive.UltimateInventorySystem.Core.InventorySystemManager.Instance.Database
                    .CraftingRecipes
                    .FirstOrDefault(y => y.name.Equals(ingredient.name));
            }
            view.SetUp(craftingRecipes);
        }
    }

}
