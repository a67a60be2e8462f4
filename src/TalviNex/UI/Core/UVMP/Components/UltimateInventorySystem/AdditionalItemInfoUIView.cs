/*
 * Gates a panel of extra information about an inventory item definition by its category. Open
 * checks the definition with IsAllowedCategory against an allow list or a deny list, chosen by a
 * serialized toggle. A null or rejected definition closes the panel instead. Subclasses extend
 * OnOpen and OnClose, which here only switch the GameObject's active state.
 */
using System.Linq;
using UnityEngine;
using TalviNex.UI.Core.UVMP;              
using Opsive.Shared.Inventory;               
using Opsive.UltimateInventorySystem.Core;

namespace TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem
{
    public abstract class AdditionalItemInfoUIView : UIView
    {
        /// <summary>
        /// When true, the deny list is used and the allow list is ignored; the inspector attributes
        /// show only the active list.
        /// </summary>
        [SerializeField] private bool _selectDisallowItemCategories = false;

        [SerializeField][NaughtyAttributes.Label("표시하길 원하는 카테고리")][NaughtyAttributes.DisableIf(nameof(_selectDisallowItemCategories))] private ItemCategory[] _allowItemCategories;
        [SerializeField][NaughtyAttributes.Label("표시하지 않길 원하는 카테고리")][NaughtyAttributes.ShowIf(nameof(_selectDisallowItemCategories))] private ItemCategory[] _disallowItemCategories;

        /// <summary>
        /// Set before OnOpen and cleared after OnClose, so subclass overrides can read the current
        /// item in both.
        /// </summary>
        protected ItemDefinition _targetItemDefinition = null;
        private bool _isOpened = false;

        // ------------------------------
        // Unity Lifecycle
        // ------------------------------

        protected virtual void Start()
        {
            // 초기에는 표시 안되어있으므로 숨기기
            if (!_isOpened)
            {
                // Skipped when Open ran before Start, so an early Open keeps the panel visible.
                gameObject.SetActive(false);
            }
        }

        protected virtual void OnOpen()
        {
            gameObject.SetActive(true);
        }

        protected virtual void OnClose()
        {
            gameObject.SetActive(false);
        }

        // ------------------------------
        // Public API
        // ------------------------------

        public void Open(ItemDefinition itemDefinition)
        {
            // 닫아야하는 조건인지 확인
            if (itemDefinition == null || !IsAllowedCategory(itemDefinition))
            {
                Close();
                return;
            }

            _targetItemDefinition = itemDefinition;
            _isOpened = true;
            OnOpen();
        }

        public void Close()
        {
            OnClose();
            _isOpened = false;
            _targetItemDefinition = null;
        }

        // ------------------------------
        // Utility
        // ------------------------------

        protected bool IsAllowedCategory(ItemDefinition itemDefinition)
        {
            if(!_selectDisallowItemCategories)
            {
                // With an empty allow list nothing passes, so every Open closes the panel.
                return _allowItemCategories.Any(category => category.InherentlyContains(itemDefinition.Category, true));
            }
            else
            {
                // With an empty deny list every item passes.
                return !_disallowItemCategories.Any(category => category.InherentlyContains(itemDefinition.Category, true));
            }
        }
    }
}
