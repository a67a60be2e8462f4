/*
 * Hosts the wish list rows and subscribes to each added row's events, unsubscribing when the row
 * is removed. A row submit hides the passive input context and raises _onSubmit; a row cancel
 * shows it again and raises _onCancel. The sibling index of the last selected row is remembered.
 * After content updates, the row at that index or a nearby one is selected after a short real-time
 * delay. During a row's unregister animation the ContentSizeFitter is off, and once the row is
 * removed the remembered index moves to the row before it, clamped into range.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GameplayIngredients;
using NaughtyAttributes;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TalviNex.UI.WishList.ViewModels
{
    public class WishItemListContainerUIViewModel : ListContainerUIViewModel<WishItemListContainerItemData, WishItemListContainerItemUIViewModel>
    {
        [FormerlySerializedAs("OnSubmit")]
        [SerializeField]
        private UnityEvent _onSubmit = new();

        [FormerlySerializedAs("OnCancel")]
        [SerializeField]
        private UnityEvent _onCancel = new();

        [SerializeField]
        public UnityEvent _onUnregistered = new();

        [SerializeField]
        public UnityEvent _onUpdated = new();

        [SerializeField]
        private PassiveInputContextUIView _passiveInputContextUIView;

        [SerializeField]
        private CanvasGroup _canvasGroup;

        [SerializeField]
        private ContentSizeFitter _contentSizeFitter;

        [SerializeField]
        private RectTransform _viewPortTransform;

        private int _lastSelectedIndex;

        /// <summary>
        /// Row view models in the order they were added; UpdateItemContent indexes this list in
        /// step with _modelList.
        /// </summary>
        private List<WishItemListContainerItemUIViewModel> _itemUIViewModels = new();

        protected override void OnUpdateData()
        {
            SelectLastSelectedItem();
            _onUpdated?.Invoke();
            _contentSizeFitter.enabled = true;
        }

        protected override void OnItemAdded(WishItemListContainerItemUIViewModel itemViewModel)
        {
            _itemUIViewModels.Add(itemViewModel);
            itemViewModel.OnSelectEvent += UpdateLastIndex;
            itemViewModel.OnSubmitEvent += OnDeactivatePassiveInputContextUIView;
            itemViewModel.OnSubmitEvent += OnSubmit;
            itemViewModel.OnCancelEvent += OnActivatePassiveInputContextUIView;
            itemViewModel.OnCancelEvent += OnCancel;
            itemViewModel.OnStartUnregisteredEvent += OnStartUnregister;
            itemViewModel.OnEndUnregisteredEvent += Unregister;
        }

        protected override void OnItemRemoved(WishItemListContainerItemUIViewModel itemViewModel)
        {
            _itemUIViewModels.Remove(itemViewModel);
            itemViewModel.OnSelectEvent -= UpdateLastIndex;
            itemViewModel.OnSubmitEvent -= OnDeactivatePassiveInputContextUIView;
            itemViewModel.OnSubmitEvent -= OnSubmit;
            itemViewModel.OnCancelEvent -= OnActivatePassiveInputContextUIView;
            itemViewModel.OnCancelEvent -= OnCancel;
            itemViewModel.OnStartUnregisteredEvent -= OnStartUnregister;
            itemViewModel.OnEndUnregisteredEvent -= Unregister;
        }

        /// <summary>
        /// Replaces the models and resizes the view only when the row count differs, then rewrites
        /// every row by index. This requires SetItemCount to leave _itemUIViewModels at least as
        /// long as _modelList.
        /// </summary>
        public void UpdateItemContent(IEnumerable<WishItemListContainerItemData> datas)
        {
            _modelList.Clear();
            var result = datas.ToList();
            _modelList.AddRange(result);

            if (_itemUIViewModels.Count != _modelList.Count)
            {
                _view.SetItemCount(_modelList.Count);
            }

            for (var index = 0; index < _modelList.Count; index++)
            {
                _itemUIViewModels[index].SetContent(_modelList[index]);
            }

            SelectLastSelectedItem();
            _onUpdated?.Invoke();
            _contentSizeFitter.enabled = true;
        }

        public void SetActiveAllItems(bool isActive)
        {
            // Only alpha changes; the CanvasGroup's interactable and raycast settings are left as
            // they are.
            _canvasGroup.alpha = isActive ? 1 : 0;
        }

        private void SelectLastSelectedItem()
        {
            if (_modelList.Count <= 0)
            {
                return;
            }

            // Uses the remembered index if it is in range, otherwise the one before it, otherwise
            // 0. With 3 rows, a remembered index of 3 picks row 2 and an index of 5 picks row 0.
            var itemAtIndex = _modelList.Count > _lastSelectedIndex
                ? _view.GetItemAtIndex(_lastSelectedIndex)
                : _modelList.Count > _lastSelectedIndex - 1
                    ? _view.GetItemAtIndex(_lastSelectedIndex - 1)
                    : _view.GetItemAtIndex(0);

            if (itemAtIndex != null)
            {
                var currentSelectableItem = itemAtIndex.GetComponentInChildren<Selectable>();
                // Selection waits 0.1 s of real time, so it still happens while time scale is
                // zero.
                StartCoroutine(DelaySelectItem(currentSelectableItem));
            }
        }

        private IEnumerator DelaySelectItem(Selectable selectable)
        {
            yield return new WaitForSecondsRealtime(0.1f);
            selectable.Select();
        }

        private void OnActivatePassiveInputContextUIView()
        {
            _passiveInputContextUIView.Activate();
        }

        private void OnDeactivatePassiveInputContextUIView()
        {
            _passiveInputContextUIView.Deactivate();
        }

        private void OnSubmit()
        {
            _onSubmit?.Invoke();
        }

        private void OnCancel()
        {
            _onCancel?.Invoke();
        }

        /// <summary>
        /// Stored as the row's sibling index, which SelectLastSelectedItem passes to the view as an
        /// item index.
        /// </summary>
        private void UpdateLastIndex(GameObject selectedGameObject)
        {
            _lastSelectedIndex = selectedGameObject.transform.GetSiblingIndex();
        }

        private void OnStartUnregister()
        {
            _contentSizeFitter.enabled = false;
        }

        private void Unregister(GameObject selectedGameObject)
        {
            // The sibling index is read before RemoveItem takes the row out.
            var siblingIndex = selectedGameObject.transform.GetSiblingIndex();

            _view.RemoveItem(selectedGameObject);
            _onUnregistered?.Invoke();

            // With no rows left, selection is cleared instead of an index being remembered.
            if (_itemUIViewModels.Count <= 0)
            {
                EventSystem.current.SetSelectedGameObject(null);
                return;
            }

            // Points at the row above the removed one. Removing sibling 0 gives 0, and removing
            // sibling 4 with 3 rows left gives 2.
            _lastSelectedIndex = Mathf.Clamp(siblingIndex - 1, 0, _itemUIViewModels.Count - 1);
            _contentSizeFitter.enabled = true;
        }

        /// <summary>
        /// Appends a model with null entry data and the default view type, then asks the view for
        /// one more row.
        /// </summary>
        public void Example_AddItem()
        {
            _modelList.Add(new WishItemListContainerItemData(null, default));
            _view.AddItem();
        }
    }
}
