/*
 * Tracks a row of CategoryItemUIView children and a single selected index into them. When the
 * index changes, it raises a change event and moves focus between items. Items are gathered on
 * enable and on ReloadItems, given this view as context, and blurred. SetIndex then wraps the
 * requested index, blurs the previous item and focuses the new one. Depending on
 * IgnoreDisabledObjectItem, the index counts every item or only active ones. Each side has an
 * input prompt and a key guide arrow, and turning one on turns the other one on that side off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalviNex.UI.Core.UVMP.Components.Prompt;
using TalviNex.UI.Core.UVMP.Helpers;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TalviNex.UI.Core.UVMP.Components
{
    public class CategoryUIView : UIView
    {
        #region About Event
        [SerializeField, Label("카테고리가 변경 될 때")]
        [FormerlySerializedAs("UnityEvent_OnCategoryChanged")]
        public UnityEvent<CategoryUIView, int> _onCategoryChanged = new();

        /// <summary>
        /// Listeners added here go onto the serialized UnityEvent, so they fire together with those
        /// set in the Inspector.
        /// </summary>
        public event UnityAction<CategoryUIView, int> OnCategoryChanged
        {
            add => _onCategoryChanged.AddListener(value);
            remove => _onCategoryChanged.RemoveListener(value);
        }
        #endregion

        #region Serialize Variables
        private HorizontalOrVerticalLayoutGroup _layoutGroup;

        [SerializeField] protected InputPromptUIView _leftInputPromptView;
        [SerializeField] protected InputPromptUIView _rightInputPromptView;
        [SerializeField] protected GameObject _leftKeyGuideArrowView;
        [SerializeField] protected GameObject _rightKeyGuideArrowView;
        #endregion

        #region Property
        /// <summary>
        /// When true, the index addresses _items directly, inactive items included. When false,
        /// only items whose GameObject is activeSelf are counted.
        /// </summary>
        public bool IgnoreDisabledObjectItem;
        private int _index = 0;
        public int Index
        {
            get => _index;
            set => SetIndex(value);
        }
        /// <summary>
        /// Bind된 InputPromptUIView를 활성/비활성화 시킵니다.
        /// </summary>
        public bool ShowLeftInputPrompt
        {
            get => _showLeftInputPrompt;
            // Only a true value switches the arrow off. The nested setter receives false, so the
            // two setters never call each other back in a loop.
            set
            {
                _showLeftInputPrompt = value;
                if (_leftInputPromptView)
                    _leftInputPromptView.gameObject.SetActive(value);
                if (value)
                    ShowLeftKeyGuideArrow = false;
            }
        }
        /// <summary>
        /// Bind된 InputPromptUIView를 활성/비활성화 시킵니다.
        /// </summary>
        public bool ShowRightInputPrompt
        {
            get => _showRightInputPrompt;
            set
            {
                _showRightInputPrompt = value;
                if (_rightInputPromptView)
                    _rightInputPromptView.gameObject.SetActive(value);
                if (value)
                    ShowRightKeyGuideArrow = false;
            }
        }
        public bool ShowLeftKeyGuideArrow
        {
            get => _showLeftKeyGuideArrow;
            set
            {
                _showLeftKeyGuideArrow = value;
                if (_leftKeyGuideArrowView)
                    _leftKeyGuideArrowView.SetActive(value);
                if (value)
                    ShowLeftInputPrompt = false;
            }
        }
        public bool ShowRightKeyGuideArrow
        {
            get => _showRightKeyGuideArrow;
            set
            {
                _showRightKeyGuideArrow = value;
                if (_rightKeyGuideArrowView)
                    _rightKeyGuideArrowView.SetActive(value);
                if (value)
                    ShowRightInputPrompt = false;
            }
        }
        [field: SerializeField] public RectTransform ActivePopupRectTransform { get; private set; }
        [field: SerializeField] public TMPro.TextMeshProUGUI ActivePopupLabelText { get; private set; }
        /// <summary>
        /// 포커스 되어있는 Item을 반환합니다.
        /// </summary>
        public CategoryItemUIView SelectedItemUIView
        {
            // Drops destroyed items first, so the index never lands on a dead entry. Example: with
            // IgnoreDisabledObjectItem false and items A (active), B (inactive), C (active), index
            // 1 skips B and returns C.
            get
            {
                this.EnsureFreeDestroyedObjects();
                if (_index < 0 || _items.Count <= _index)
                {
                    return null;
                }

                if (IgnoreDisabledObjectItem)
                {
                    return _items[_index];
                }
                
                var activeIndex = 0;
                foreach (var item in _items)
                {
                    if (item.gameObject.activeSelf)
                    {
                        if (activeIndex == _index)
                        {
                            return item;
                        }
                        activeIndex++;
                    }    
                }
                
                return null;
            }
        }
        #endregion

        #region Run Logic
        /// <summary>
        /// Wraps the index into the addressable item count. For example, with 5 items -1 becomes
        /// 4 and 5 becomes 0.
        /// </summary>
        public void SetIndex(int newIndex, bool withoutNotify = false)
        {
            this.EnsureFreeDestroyedObjects();
            // Counts addressable items the same way SelectedItemUIView does, so the wrapped index
            // and the lookup agree. Example: with 3 active items out of 5, index 3 wraps to 0.
            var activeItemCount = IgnoreDisabledObjectItem ? _items.Count : _items.Count(item => item.gameObject.activeSelf);
            newIndex = (int)Mathf.Repeat(newIndex, activeItemCount);
            // Listeners run before the blur, the focus and the index update, so Index still
            // returns the old value inside them. withoutNotify skips only this event, not the
            // focus change.
            if (withoutNotify == false &&_index != newIndex)
                _onCategoryChanged?.Invoke(this, newIndex);
            var prevSelectedItemUIView = _selectedItemUIView;
            if (_index != newIndex && prevSelectedItemUIView)
                prevSelectedItemUIView.Blur();
            _index = newIndex;
            // _index must be stored before this lookup. The selected item's Focus relies on it to
            // position the popup.
            _selectedItemUIView = this.SelectedItemUIView;
            if (_selectedItemUIView)
                _selectedItemUIView.Focus();
        }

        /// <summary>
        /// Walks backwards so RemoveAt does not shift entries not yet checked. Destroyed Unity
        /// objects test false here.
        /// </summary>
        private void EnsureFreeDestroyedObjects()
        {
            for (var i = _items.Count - 1; i >= 0; i--)
            {
                if (!_items[i])
                {
                    _items.RemoveAt(i);
                }
            }
        }
        #endregion
        private List<CategoryItemUIView> _items = new();
        private void OnEnable()
        {
            // The layout group is looked up once, and a horizontal one is preferred over a
            // vertical one. Having neither throws and stops this OnEnable before items are loaded.
            if (!_layoutGroup)
            {
                _layoutGroup = GetComponent<HorizontalLayoutGroup>();
                if (!_layoutGroup)
                {
                    _layoutGroup = GetComponent<VerticalLayoutGroup>();
                }

                if (!_layoutGroup)
                {
                    throw new InvalidOperationException();
                }
            }
            _layoutGroup.RefreshLayout();
            this.ReloadItems();
        }

        /// <summary>
        /// Includes inactive children, so items disabled at the time are still registered. Every
        /// item is blurred to drop any label subscription, and then the cached selection is focused
        /// again. _index itself is kept.
        /// </summary>
        public void ReloadItems()
        {
            _items.Clear();
            _items.AddRange(this.GetComponentsInChildren<CategoryItemUIView>(true));

            foreach (var item in _items)
            {
                item.SetContext(this);
                item.Blur();
            }

            if (_selectedItemUIView)
                _selectedItemUIView.Focus();
        }
        
        /// <summary>
        /// Blurring on disable raises each item's OnBlur and unsubscribes it from its localized
        /// string.
        /// </summary>
        private void OnDisable()
        {
            foreach (var item in _items)
            {
                item.Blur();
            }
        }

        private bool _showLeftInputPrompt;
        private bool _showRightInputPrompt;
        private bool _showLeftKeyGuideArrow;
        private bool _showRightKeyGuideArrow;
        /// <summary>
        /// Caches the last focused item. SetIndex uses it to know what to blur, and ReloadItems
        /// uses it to restore focus.
        /// </summary>
        private CategoryItemUIView _selectedItemUIView;
    }

    public static class CategoryUIViewBindExtension
    {
        /// <summary>
        /// UnityEvent에 Listener를 일괄 바인딩합니다. null인 Listener는 바인딩되지 않습니다.
        /// </summary>
        public static void BindEvents(this CategoryUIView context,
            UnityAction<CategoryUIView, int> onCategoryChanged = null)
        {
            // A missing or destroyed view logs an error and binds nothing.
            if (!context)
            {
                Debug.LogError($"[CategoryUIView] 이벤트를 바인딩 할 대상이 없습니다.");
                return;
            }

            if (onCategoryChanged != null)
            {
                context.OnCategoryChanged += onCategoryChanged;
            }
        }

        /// <summary>
        /// UnityEvent에 등록된 Listener를 일괄 언바인딩합니다.
        /// </summary>
        public static void UnbindEvents(this CategoryUIView context,
            UnityAction<CategoryUIView, int> onCategoryChanged = null)
        {
            if (!context)
            {
                Debug.LogError($"[CategoryUIView] 이벤트를 언바인딩 할 대상이 없습니다.");
                return;
            }

            if (onCategoryChanged != null)
            {
                context.OnCategoryChanged -= onCategoryChanged;
            }
        }
    }
}
