/*
 * Builds a scrolling list of key-binding groups from the key binding table and drives a second
 * list that shows the bindings of the chosen group. UpdateList takes a fresh snapshot of every
 * group with its table position, redraws the cells, then passes the selected group to the binding
 * list. Each visible cell pulls its data back through OnCellUpdate. Submitting an item moves UI
 * focus to the binding list, and the cancel action returns focus here unless the settings page
 * blocks device change. BindViews and UnbindViews must run in pairs so each handler is added and
 * removed exactly once.
 */
using System.Collections.Generic;
using System.Linq;
using TalviNex.Core.ContentDatabase;
using TalviNex.UI.Core.UVMP.Components.Context;
using TalviNex.UI.Core.UVMP.Components.FancyScrollView;
using TalviNex.UI.InputSettings;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;

namespace TalviNex.UI.InputSettings.ViewModels
{
    public class KeyBindingGroupListUIViewModel : FancyScrollUIViewModel<IKeyBindingGroupListItemPresenter>,
        IKeyBindingGroupListPresenter
    {
        [SerializeField] private InputActionReference _cancelInputActionReference;
        [FormerlySerializedAs("_keySetterListViewModel")]
        [SerializeField] private KeyBindingListUIViewModel _keyBindingListViewModel;
        [FormerlySerializedAs("_keySetterPassiveInputContextView")]
        [SerializeField] private PassiveInputContextUIView _keyBindingPassiveInputContextView;
        [FormerlySerializedAs("_keyBindingGroupListKeyGuideGroup")]
        [SerializeField] private KeyGuideGroup _keyBindingGroupKeyGuideGroup;
        [SerializeField] private InputSettingsPageUIViewModel _inputSettingsPageViewModel;
        
        /// <summary>
        /// One entry per table group, in table order. It is cleared and rebuilt as a whole by
        /// UpdateList, so cell indices always refer to the latest snapshot.
        /// </summary>
        private readonly List<DataModelPointer> _modelList = new();

        public override int ItemCount => _modelList?.Count ?? 0;

        protected override void BindViews()
        {
            base.BindViews();
            // A refresh request from the binding list redraws this list's cells through Refresh.
            _keyBindingListViewModel.NeedToRefresh += Refresh;
            // A cancel press runs DeselectKeyBinding, which hands UI focus back to this list's own
            // game object.
            _keyBindingPassiveInputContextView.AddPressButtonEvent(_cancelInputActionReference,
                DeselectKeyBinding);
        }

        protected override void UnbindViews()
        {
            base.UnbindViews();
            _keyBindingListViewModel.NeedToRefresh -= Refresh;
            _keyBindingPassiveInputContextView.RemovePressButtonEvent(_cancelInputActionReference,
                DeselectKeyBinding);
        }

        public void UpdateList()
        {
            _modelList.Clear();
            // Pairs each group with its position in the table. For example, the third group gets
            // DataIndex 2, and cells later receive that value.
            var dataList = KeyBindingTableAsset.Table.KeyBindingGroups.Select((group, index) => new DataModelPointer(index, group));
            _modelList.AddRange(dataList);
            RefreshViewData(false, true);
            // Shows the bindings of the currently selected group. An out-of-range selection is
            // ignored by UpdateSetters, which leaves the binding list's previous content in place.
            UpdateSetters(SelectedIndex);
        }

        public void ClearList()
        {
            _modelList.Clear();
            _keyBindingListViewModel.ClearList();
        }

        public override void OnCellUpdate(IKeyBindingGroupListItemPresenter childPresenter)
        {
            int modelIndex = childPresenter.Index;

            // A cell outside the snapshot is blanked instead of reading past the list. For
            // example, a cell with index 5 when only 4 groups exist is cleared.
            if (_modelList is null || modelIndex < 0 || modelIndex >= _modelList.Count)
            {
                childPresenter.ClearContent();
                return;
            }

            var pointer = _modelList[childPresenter.Index];
            childPresenter.DataIndex = pointer.DataIndex;
            childPresenter.UpdateFromModel(pointer.KeyBindingGroup);
        }

        public void UpdateSetters(int index)
        {
            if (index < 0 || index >= _modelList.Count)
                return;
            
            var model = _modelList[index];
            _keyBindingListViewModel.UpdateList(model.KeyBindingGroup);
        }

        protected override void OnSubmitItem()
        {
            // Does nothing without a valid selection. Otherwise focus moves to the binding list so
            // its entries can be edited.
            if (SelectedIndex < 0 || SelectedIndex >= ItemCount)
                return;

            EventSystem.current.SetSelectedGameObject(_keyBindingListViewModel.gameObject);
        }
        
        protected override void OnSelect()
        {
            _keyBindingGroupKeyGuideGroup.Show();
        }

        protected override void OnDeselect()
        {
            _keyBindingGroupKeyGuideGroup.Hide();
        }

        private void Refresh()
        {
            RefreshViewData(true, true);
        }

        private void DeselectKeyBinding(TalviNex.UI.Core.UVMP.Components.Context.PassiveInputProcessor passiveInputProcessor)
        {
            // While the settings page blocks device change, cancel is ignored and focus stays
            // where it is.
            if(_inputSettingsPageViewModel.BlockDeviceChange) return;
            
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        /// <summary>
        /// Pairs a table group with its index in KeyBindingGroups. OnCellUpdate copies that index
        /// to the cell as DataIndex.
        /// </summary>
        private class DataModelPointer
        {
            public int DataIndex { get; set; }
            public TalviNex.Input.KeyBinding.KeyBindingGroup KeyBindingGroup { get; set; }

            public DataModelPointer(int dataIndex, TalviNex.Input.KeyBinding.KeyBindingGroup keyBindingGroup)
            {
                this.DataIndex = dataIndex;
                this.KeyBindingGroup = keyBindingGroup;
            }
        }
    }
}
