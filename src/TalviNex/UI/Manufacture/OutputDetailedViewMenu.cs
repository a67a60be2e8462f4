/*
 * Base for recipe detail menus that show one recipe's output and its first ingredient against the
 * player's inventory. A menu is wired by Initialize, given a recipe by ReSetup, and then opened.
 * Open does nothing without a recipe, and Close clears it, so each new opening needs ReSetup
 * again. Subclasses supply UpdateViewInternal and the focus handlers, and can change how the
 * required count and the craft condition are computed.
 */
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TalviNex.UI.Manufacture
{
    public abstract class OutputDetailedViewMenu : MonoBehaviour, INavigationalUiGroup, IUiIdentifier, IRetractableUI
    {
        [SerializeField] protected Image _outputIcon;
        [SerializeField] protected TMP_Text _localizeOutputName;
        [SerializeField] protected TMP_Text _localizeIngredientName;
        [SerializeField] protected TMP_Text _localizeIngredientDescription;
        [SerializeField] private ItemSlotUIView _itemSlotUIView;
        [SerializeField] private SelectableUiElement _mySelectable;

        protected OutputDetailedViewData _data;
        protected ManufactureUICraftRecipeDataModel _craftRecipeDataModel;

        /// <summary>
        /// Reads _data, so it needs Initialize to have run first.
        /// </summary>
        public string UiIdentifier => "NGG_OutputDetailedViewMenu_" + _data.UiIdPostfix;
        public Selectable FirstSelection => _mySelectable;
        public Selectable LastSelection => _mySelectable;
        public bool IsOpened { get;  set; }

        public void Initialize(OutputDetailedViewData data)
        {
            _data = data;
        }

        public virtual void Open()
        {
            // CanOpen is checked before IsOpened, so a menu without a recipe stays closed in
            // either state.
            if (!CanOpen())
            {
                return;
            }
            if (IsOpened)
            {
                return;
            }

            gameObject.SetActive(true);
            _data.UiStack.Open(this);
            IsOpened = true;
        }

        public void Close()
        {
            if (!IsOpened)
            {
                return;
            }

            gameObject.SetActive(false);
            // Clearing the recipe turns UpdateView into a no-op and blocks Open until ReSetup
            // supplies a new one.
            _craftRecipeDataModel = default;
            _data.UiStack.Close(this);
            IsOpened = false;
        }

        public void UpdateView()
        {
            // A default recipe model means nothing has been set up, so this path does not ask
            // subclasses to render empty data.
            if (!EqualityComparer<ManufactureUICraftRecipeDataModel>.Default.Equals(_craftRecipeDataModel, default))
            {
                UpdateViewInternal();
            }
        }

        public abstract void UpdateViewInternal();

        protected void UpdateIngredientCountText(int requireCount = 1)
        {
            // Compares the player's inventory amount of the first ingredient with requireCount.
            // Holding 2 when 3 are needed marks the slot Deficient, and holding 3 or more marks it
            // Normal.
            var possessedCount = InventoryUtility.PlayerInventory.GetItemAmount(_craftRecipeDataModel.GetFirstIngredient().ItemDefinition);;
            _itemSlotUIView.SetAmountTotal(possessedCount, requireCount);
            if (possessedCount < requireCount)
            {
                _itemSlotUIView.SetState(ItemSlotUIViewState.Deficient);
            }
            else
            {
                _itemSlotUIView.SetState(ItemSlotUIViewState.Normal);
            }
        }

        protected void UpdateItemInformationView()
        {
            _outputIcon.sprite = _craftRecipeDataModel.GetOutputIcon();
            _localizeOutputName.text = _craftRecipeDataModel.GetOutputName();
            var firstIngredient = _craftRecipeDataModel.GetFirstIngredient();
            _itemSlotUIView.SetItem(firstIngredient.ItemDefinition);
            _localizeIngredientName.text = _craftRecipeDataModel.GetRecipeName();
            _localizeIngredientDescription.text = _craftRecipeDataModel.GetOutputDescription();
        }

        public void ReSetup(ManufactureUICraftRecipeDataModel data)
        {
            _craftRecipeDataModel = data;
        }
        
        public void SetCrafter(Opsive.UltimateInventorySystem.Crafting.Crafter crafter)
        {
            _data.ManufactureModel.SetCrafter(crafter);
        }
        
        public abstract void OnAcquireNavigationFocus();
        public abstract void OnLooseNavigationFocus();

        public void UpdateNavigationalUiGroup(float deltaTime)
        {
        }

        /// <summary>
        /// Scales the recipe's main ingredient count by the quantity, treating zero or less as one,
        /// so a count of 4 with quantity 3 needs 12.
        /// </summary>
        protected virtual int GetRecipeRequiredItemCount(int quantity = 1)
        {
            return _craftRecipeDataModel.GetRecipeMainIngredientRequireCount() * Mathf.Max(quantity, 1);
        }

        protected virtual bool IsCraftConditionQualified(int quantity = 1)
        {
            return GetRecipePossessedItemCount() >= GetRecipeRequiredItemCount(quantity);
        }

        protected int GetRecipePossessedItemCount()
        {
            return _data.ManufactureModel.GetPossessedMainIngredientCount(_craftRecipeDataModel.Recipe);
        }

        private string GetPossessedItemCountString(int quantity)
        {
            var possessedCount = GetRecipePossessedItemCount();
            // Wraps the possessed count in a red color tag when the craft condition for that
            // quantity fails.
            if (!IsCraftConditionQualified(quantity))
            {
                return $"<color=#FF0000>{possessedCount}</color>";
            }

            return $"{possessedCount}";
        }

        private bool CanOpen()
        {
            return !EqualityComparer<ManufactureUICraftRecipeDataModel>.Default.Equals(_craftRecipeDataModel, default);
        }
    }
}
