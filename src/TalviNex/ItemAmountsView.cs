/*
 * Fills paired ingredient and output views from an array of crafting recipes, one recipe per pair
 * by index, or hides the whole view when the array is empty. SetRawIngredientVisibility switches
 * between showing the output column and showing the ingredient names.
 */
using Opsive.UltimateInventorySystem.Core;
using System.Linq;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Crafting;
using UnityEngine;

namespace TalviNex
{
    public class ItemAmountsView : MonoBehaviour
    {
        [SerializeField] private ItemAmountView[] _ingredientViews;
        [SerializeField] private ItemAmountView[] _outputViews;
        [SerializeField] private GameObject _outputContainerView;

        public void SetUp(CraftingRecipe[] data)
        {
            if (data.Length == 0)
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);

                // Only as many pairs as both arrays hold are filled. With 3 pairs and 2 recipes,
                // the third pair gets null and hides; recipes beyond the pair count are not shown.
                int count = Mathf.Min(_ingredientViews.Length, _outputViews.Length);

                for (var i = 0; i < count; i++)
                {
                    ItemDefinitionAmount? GetIngredient(CraftingRecipe recipe)
                    {
                        // Shows just the first ingredient of a recipe; a null recipe yields null
                        // through the null-conditional chain.
                        return recipe?.Ingredients.ItemDefinitionAmounts.First();
                    }

                    ItemDefinitionAmount? GetOutput(CraftingRecipe recipe)
                    {
                        // Converts the main output item into a definition-and-amount pair, keeping
                        // only its definition and amount.
                        if (recipe?.DefaultOutput.MainItemAmount is {} mainItemAmount)
                        {
                            return new ItemDefinitionAmount(mainItemAmount.Item.ItemDefinition, mainItemAmount.Amount);
                        }
                        return null;
                    }

                    var recipe = i < data.Length ? data[i] : null;
                    var ingredient = GetIngredient(recipe);
                    var output = GetOutput(recipe);
                    _ingredientViews[i].SetUp(ingredient);
                    _outputViews[i].SetUp(output);
                }
            }
        }

        public void SetRawIngredientVisibility(bool visibility)
        {
            _outputContainerView.gameObject.SetActive(visibility);

            foreach (var view in _ingredientViews)
            {
                view.TextVisibility = !visibility;
            }
        }
    }
}
