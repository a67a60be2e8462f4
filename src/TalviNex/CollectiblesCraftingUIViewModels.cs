/*
 * Shows a crafting recipe's ingredients as a list. Each row puts the item's icon and name beside a
 * counter of how many the player holds against how many the recipe needs. The list view model adds
 * no behaviour of its own, and a row is filled only through SetContent, since its bind, unbind and
 * clear hooks are empty.
 */
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.Core.ContentDatabase;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using TalviNex.UI.Core.UVMP.Components;
using TMPro;
using UnityEngine;
using TalviNex;

namespace TalviNex
{
    public class CraftingIngredientsListViewModel : ListContainerUIViewModel<CraftingIngredientsListItemData, CraftingListContainerItemUIViewModel>
    {
        protected override void OnUpdateData()
        {
        }

        protected override void OnItemAdded(CraftingListContainerItemUIViewModel itemViewModel)
        {
        }

        protected override void OnItemRemoved(CraftingListContainerItemUIViewModel itemViewModel)
        {
            
        }
    }

    public class CraftingListContainerItemUIViewModel : ListContainerItemUIViewModel<CraftingIngredientsListItemData>
    {
        [SerializeField] private ItemSlotUIView _itemSlotUIView = null;
        [SerializeField] private TextMeshProUGUI _ingredientNameView = null;
        [SerializeField] private AdjustCounterUIViewModel _adjustCounterView;

        protected override void BindViews()
        {
            
        }

        protected override void UnbindViews()
        {
            
        }

        public override void ClearContent()
        {
            
        }

        /// <summary>
        /// Counter example: holding 2 of an ingredient whose recipe amount is 5 gives Amount 2 and
        /// Total 5. The held count is read from the player inventory each time content is set.
        /// </summary>
        public override void SetContent(CraftingIngredientsListItemData itemModel)
        {
            ItemDefinitionAmount itemDefinitionAmount = itemModel.IngredientAmount;
            InventoryPredefinedRule interpreter = InventoryPredefinedRule.Default;

            _itemSlotUIView.SetSprite(interpreter.GetItemIcon(itemDefinitionAmount.ItemDefinition));
            _itemSlotUIView.SetState(ItemSlotUIViewState.Normal);
            _ingredientNameView.text = interpreter.GetItemName(itemDefinitionAmount.ItemDefinition);
            int itemAmount = InventoryUtility.PlayerInventory.GetItemAmount(itemDefinitionAmount.ItemDefinition, false, false);
            _adjustCounterView.Amount = itemAmount;
            _adjustCounterView.Total = itemDefinitionAmount.Amount; // Currency도 지원안하니 Total은 그냥 amount로
        }
    }
}
