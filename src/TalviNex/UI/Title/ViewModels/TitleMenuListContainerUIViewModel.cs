/*
 * Drives the title menu list by tracking the item view models that the base list adds or removes.
 * Show switches input to the UI action map, makes the canvas group visible and starts ShowItems,
 * which reveals the items with real-time delays and then calls SelectItem. Each item's
 * OnSelectItem event writes its Index into _lastSelectedIndex, and SelectItem reads that index to
 * restore the previous selection.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using TalviNex.UI.Core.UVMP.Components;

namespace TalviNex.UI.Title.ViewModels
{
    public class TitleMenuListContainerUIViewModel : ListContainerUIViewModel<TitleMenuListContainerItemData, TitleMenuListContainerItemUIViewModel>
    {
        [SerializeField] private float _showMenuItemTime = 0.3f;
        private CanvasGroup _canvasGroup;
        private List<TitleMenuListContainerItemUIViewModel> _itemViewModels = new List<TitleMenuListContainerItemUIViewModel>();
        /// <summary>
        /// A value of -1 means no item has been selected yet, so SelectItem falls back to the first
        /// active item.
        /// </summary>
        private int _lastSelectedIndex = -1;

        protected override void Awake()
        {
            base.Awake();
            _canvasGroup = GetComponent<CanvasGroup>();
        }

        protected override void OnUpdateData()
        {

        }

        protected override void OnItemAdded(TitleMenuListContainerItemUIViewModel itemViewModel)
        {
            _itemViewModels.Add(itemViewModel);
            // The handler is subscribed here and unsubscribed in OnItemRemoved, so removed items
            // stop changing the remembered index.
            itemViewModel.OnSelectItem += OnSelectItem;
        }

        protected override void OnItemRemoved(TitleMenuListContainerItemUIViewModel itemViewModel)
        {
            _itemViewModels.Remove(itemViewModel);
            itemViewModel.OnSelectItem -= OnSelectItem;
        }

        public void Hide()
        {
            foreach (var item in _itemViewModels)
            {
                item.PlayByState(TitleMenuListContainerItemUIViewModel.MenuItemState.Hide);
            }
        }

        [Button]
        public void Show(bool showImmediate = false)
        {
            // UI Action Map으로 전환
            GameInputManager.SwitchCurrentActionMapWithBinding("UI", true);

            _canvasGroup.alpha = 1.0f;
            StartCoroutine(ShowItems(showImmediate));
        }

        private IEnumerator ShowItems(bool showImmediate)
        {
            yield return null;
            if (showImmediate)
            {
                SelectItem();
                yield break;
            }

            foreach (var item in _itemViewModels)
            {
                item.PlayByState(TitleMenuListContainerItemUIViewModel.MenuItemState.Show);
                // The delay follows only items whose menu action is active. For example, three
                // items with the second one inactive take 0.6 s at the default 0.3 s before
                // selection.
                if (item.Data.TitleMenuAction.IsActive)
                {
                    yield return new WaitForSecondsRealtime(_showMenuItemTime);
                }
            }

            SelectItem();
        }

        public void SelectItem()
        {
            // Only items with an active GameObject count, and they keep the order of
            // _itemViewModels.
            var itemViewModels = _itemViewModels.Where(x => x.gameObject.activeSelf).ToArray();
            if (!itemViewModels.Any())
            {
                Debug.LogError("[TitleMenuListContainerUIViewModel] 활성화된 메뉴 아이템이 존재하지 않습니다.");
                return;
            }

            if (_lastSelectedIndex >= 0)
            {
                // The match is by the item's Index rather than its array position, because
                // filtering out inactive items shifts the positions.
                var lastSelectedItem = System.Array.Find(itemViewModels, x => x.Index == _lastSelectedIndex);
                if (lastSelectedItem != null && lastSelectedItem.gameObject.activeSelf)
                {
                    lastSelectedItem.Select();
                    return;
                }
            }

            // This falls back to the first active item when nothing was remembered or the
            // remembered item is not active.
            itemViewModels.FirstOrDefault()?.Select();
        }

        private void OnSelectItem(TitleMenuListContainerItemUIViewModel itemViewModel)
        {
            _lastSelectedIndex = itemViewModel.Index;
        }

        /// <summary>
        /// 예시로 아이템을 추가한 예시
        /// </summary>
        public void Example_AddItem()
        {
            _modelList.Add(new TitleMenuListContainerItemData(null, _modelList.Count));
            _view.AddItem();
        }
    }
}
