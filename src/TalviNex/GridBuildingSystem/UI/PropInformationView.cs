/*
 * Fills the information panel for the prop slot selected in the grid: theme name, sub-category
 * icon, item details and placement footprint. For non-catalog slots it also shows the crafting
 * ingredients of the item's recipe. SetUp does all the work, and the two UnityEvent_ methods adapt
 * event signatures to it. Passing null hides the theme text, area text and item-info view. The
 * recipe table is fetched from the content database when first needed and then kept.
 */
using System;
using System.Linq;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Localization;
using TalviNex.Core.ContentDatabase;
using Opsive.UltimateInventorySystem.Core.StateSystem;
using Opsive.UltimateInventorySystem.UI.Views.StateSystem;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.UI.GridBuildingSystem.Shared;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;

namespace TalviNex.GridBuildingSystem.UI
{
    public class PropInformationView : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _themeInformationText;
        [SerializeField] private TextMeshProUGUI _propAreaInformationText;
        [SerializeField] private Image _propCategoryImageView;
        [SerializeField] private LocalizedString _placeAreaFormat;
        
        [SerializeField] private ItemInfoUIView _itemInfoView;

        [SerializeField] private GameObject _craftingIngredientsView;
        [SerializeField] private CraftingIngredientsListViewModel _craftingIngredientsListViewModel;

        /// <summary>
        /// Cached on the first non-catalog SetUp and reused after that.
        /// </summary>
        private CollectiblesCraftingRecipeDataTableAsset _craftingRecipeDataTable;

        public void SetUp(PropSlotData data)
        {
            if (data != null)
            {
                _themeInformationText.gameObject.SetActive(true);
                _themeInformationText.text = data.ThemeName;

            
                // The icon comes from the sub-category entry matched by the asset's
                // SubCategoryGUID.
                var info = ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>()
                .GetSubCategoryInfo(data.GridBuildingAsset.SubCategoryGUID);
                
                _propCategoryImageView.sprite = info.Icon;


                _itemInfoView.gameObject.SetActive(true);
                // The item definition is looked up by the grid-building asset's ID, the same key
                // used for the recipe lookup below.
                var itemDefinition = InventorySystemManager.GetItemDefinition(data.GridBuildingAsset.ID);
                _itemInfoView.SetContent(itemDefinition);

                // A zero area means no footprint. Otherwise an area of (2, 3) reads "2 x 3" when
                // no localized format is set, or is passed as two arguments to that format.
                if (data.PlaceArea != Vector2Int.zero)
                {
                    _propAreaInformationText.gameObject.SetActive(true);
                    var d = data.PlaceArea;
                    _propAreaInformationText.text = _placeAreaFormat.IsEmpty
                        ? $"{d.x} x {d.y}" : _placeAreaFormat.GetLocalizedString(d.x, d.y);
                    
                }
                else
                {
                    _propAreaInformationText.text = "-";

                    _itemInfoView.gameObject.SetActive(true);
                    _itemInfoView.SetContent(itemDefinition);
                }

                // Catalog slots hide the ingredients list, and other slots activate it only when
                // the item has a recipe in the table.
                if(data.Type == PropSlotData.PropSlotDataType.GridBuildingCatalogData)
                {
                    _craftingIngredientsView.SetActive(false);
                }
                else
                {
                    if (_craftingRecipeDataTable == null)
                    {
                        _craftingRecipeDataTable = ContentDatabaseHandler.GetTable<CollectiblesCraftingRecipeDataTableAsset>();
                    }

                    var itemDefinitionForRecipe = InventorySystemManager.GetItemDefinition(data.GridBuildingAsset.ID);

                    if (itemDefinitionForRecipe != null && _craftingRecipeDataTable.TryGetRecipe(itemDefinitionForRecipe, out var recipeData))
                    {
                        _craftingIngredientsView.SetActive(true);
                        _craftingIngredientsListViewModel.SetData(recipeData.Ingredients
                        .Select(x => new CraftingIngredientsListItemData(x)));
                    }
                }
            }
            else
            {
                _themeInformationText.gameObject.SetActive(false);
                _propAreaInformationText.gameObject.SetActive(false);
                _itemInfoView.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The signature matches the grid's selection event, and the index is not used.
        /// </summary>
        public void UnityEvent_UpdateView(PropSlotData data, int index)
        {
            SetUp(data);
        }

        /// <summary>
        /// Only turning a filter on clears the panel; turning it off leaves the panel as it is.
        /// </summary>
        public void UnityEvent_OnToggleFilter(bool value)
        {
            if (value)
            {
                SetUp(null);
            }
        }
    }
}
