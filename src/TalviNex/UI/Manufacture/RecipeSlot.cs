/*
 * Binds one recipe model to its view. UpdateView asks the model whether the recipe is unlocked. If
 * it is, the slot shows the recipe's icon, bright when one unit can be crafted and dark otherwise,
 * shows its name, and raises the recipe-changed event with the recipe's name. A locked recipe
 * shows its icon in the solid lock style and a question mark, and its wish-list marker is hidden.
 * SetSlotData must come before any call that reads the model.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace TalviNex.UI.Manufacture
{
    [RequireComponent(typeof(SelectableUiElement))]
    public class RecipeSlot : MonoBehaviour
    {
        [Header("View")] [SerializeField] private RecipeSlotView _view;

        [Header("View의 Selectable 객체")] [SerializeField]
        private SelectableUiElement _selectable;

        [SerializeField] private CanvasGroup _wishListMarkerCanvasGroup;

        /// <summary>
        /// Null until SetSlotData runs. Recipe, IsRecipeUnLocked and UpdateView all read it.
        /// </summary>
        private ManufactureUICraftRecipeDataModel _recipe;

        public SelectableUiElement Selectable => _selectable;
        public Opsive.UltimateInventorySystem.Crafting.CraftingRecipe Recipe => _recipe.Recipe;

        [FormerlySerializedAs("_onUpdateView")] [SerializeField]
        private UnityEvent<string> _onRecipeChanged = new();

        public void Initialize()
        {
            _view.Initialize();
        }

        public void SetSlotData(ManufactureUICraftRecipeDataModel recipe)
        {
            _recipe = recipe;
        }

        public bool IsRecipeUnLocked(bool withOutNotify)
        {
            return _recipe.IsUnLocked(withOutNotify);
        }

        public void UpdateView(ManufactureModel data, bool withOutNotify)
        {
            if (_recipe.IsUnLocked(withOutNotify))
            {
                _view.SetIcon(_recipe.GetOutputIcon(),
                    data.CanCraft(_recipe.Recipe, 1) ? RecipeSlotView.IconMode.Normal : RecipeSlotView.IconMode.Dark);
                _view.SetName(_recipe.GetOutputName());
                _onRecipeChanged?.Invoke(_recipe.Recipe.name);
            }
            else
            {
                _view.SetIcon(_recipe.GetOutputIcon(), RecipeSlotView.IconMode.Solid);
                _view.SetName("?");

                if (_wishListMarkerCanvasGroup != null)
                {
                    // Only the locked branch changes the marker, so an unlocked slot keeps
                    // whatever alpha the marker already had.
                    _wishListMarkerCanvasGroup.alpha = 0;
                }
            }
        }

        public void SetVisibility(bool visibility)
        {
            _view.SetVisibility(RecipeSlotView.RecipeSlotViewElement.Icon, visibility);
            _view.SetVisibility(RecipeSlotView.RecipeSlotViewElement.Name, visibility);
        }

        public void SetVisibility(RecipeSlotView.RecipeSlotViewElement viewElement, bool visibility)
        {
            _view.SetVisibility(viewElement, visibility);
        }

        public void SetHighlightVisibility(bool visibility)
        {
            _view.SetVisibility(RecipeSlotView.RecipeSlotViewElement.Highlight, visibility);
        }
    }
}
