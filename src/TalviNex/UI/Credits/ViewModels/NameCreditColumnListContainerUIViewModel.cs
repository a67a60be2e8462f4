/*
 * Shows one role and the names under it as a list container of NameCreditItemUIViewModel entries.
 * Setting the role text shows or hides the role label and picks the names' alignment. That
 * alignment is pushed to every registered item and to each item added later. OnUpdateData writes
 * names into items by index and clears an item whose name is null.
 */
using System.Collections.Generic;
using TalviNex.UI.Core.UVMP.Components;
using TMPro;
using UnityEngine;

namespace TalviNex.UI.Credits.ViewModels
{
    public class NameCreditColumnListContainerUIViewModel : ListContainerUIViewModel<string, NameCreditItemUIViewModel>
    {
        #region - ViewModel Values -
        [SerializeField] private string _roleText;
        private HorizontalAlignmentOptions _nameHorizontalAlignment;

        /// <summary>
        /// Read-only view of the base class's model list, which NameCreditColumnUIViewModel exposes
        /// as NameTexts.
        /// </summary>
        public IReadOnlyList<string> ModelList => _modelList;
        
        public string RoleText
        {
            get => _roleText;
            set
            {
                _roleText = value;

                // Without a role label the value is stored, but neither the label nor the name
                // alignment changes.
                if (!_roleLabelView)
                    return;
                
                _roleLabelView.text = value;

                // A null or empty role hides the label and centres the names; any other role shows
                // the label and left-aligns the names beneath it.
                if (string.IsNullOrEmpty(_roleText))
                {
                    _roleLabelView.gameObject.SetActive(false);
                    NameHorizontalAlignment = HorizontalAlignmentOptions.Center;
                }
                else
                {
                    _roleLabelView.gameObject.SetActive(true);
                    NameHorizontalAlignment = HorizontalAlignmentOptions.Left;   
                }
            }
        }
        public HorizontalAlignmentOptions NameHorizontalAlignment
        {
            get => _nameHorizontalAlignment;
            set
            {
                _nameHorizontalAlignment = value;
                foreach (NameCreditItemUIViewModel itemViewModel in _itemViewModels)
                    itemViewModel.HorizontalAlignment = value;
            }
        }
        #endregion
        
        #region - View Components & Values -
        [SerializeField] private TextMeshProUGUI _roleLabelView;
        #endregion

        #region - Values -
        private List<NameCreditItemUIViewModel> _itemViewModels = new List<NameCreditItemUIViewModel>();
        #endregion
        
        protected override void OnUpdateData()
        {
            // Uses the same index pairing as the image row: only the first Min(models, items)
            // pairs are written, and a null name clears its item instead of being set.
            for (int i = 0; i < Mathf.Min(_modelList.Count, _itemViewModels.Count); i++)
            {
                string name = _modelList[i];
                NameCreditItemUIViewModel itemVModel = _itemViewModels[i];
        
                if (name != null)
                    itemVModel.SetContent(name);
                else
                    itemVModel.ClearContent();
            }
        }
        
        protected override void OnItemAdded(NameCreditItemUIViewModel itemViewModel)
        {
            if (!itemViewModel)
                return;
            
            if (_itemViewModels.Contains(itemViewModel))
                return;
            
            // A new item takes the current alignment so it matches the items registered before it.
            itemViewModel.HorizontalAlignment = NameHorizontalAlignment;
            _itemViewModels.Add(itemViewModel);
        }
        
        protected override void OnItemRemoved(NameCreditItemUIViewModel itemViewModel)
        {
            if (!itemViewModel)
                return;
            
            if (!_itemViewModels.Contains(itemViewModel))
                return;
            
            _itemViewModels.Remove(itemViewModel);
        }
    }
}
