/*
 * Controls the whole potion selector panel: it opens and closes it with a canvas fade, and it
 * switches the input action map on open and back on close. Input arrives through the passive input
 * context and is re-raised as the Navigate, Submit and Close C# events for outside code to handle.
 * A selection index, wrapped to the slot count, decides which item slot is focused.
 * SetItemSlotContentByIndex fills one slot and reports its resulting state. Theme availability is
 * forwarded to the child theme view and also recolours the background, divider and slot
 * backgrounds.
 */
using DG.Tweening;
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.DataAsset;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components.Context;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace TalviNex.UI.PotionSelector.Views
{
    /// <summary>
    /// 포션 선택기의 전체 UI를 제어하는 뷰
    /// </summary>
    public class PotionSelectorUIView : UIView
    {
        public bool IsOpened { get; private set; } = false;
        public int SlotCount => _itemSlotViews.Length;
        public int SelectedSlotIndex
        {
            get => _selectedSlotIndex;
            set
            {
                var viewCount = _itemSlotViews?.Length ?? 0;
                if (viewCount == 0)
                {
                    _selectedSlotIndex = 0;
                }
                else
                {
                    // The remainder keeps the sign of the value, and Repeat then folds it into the
                    // range 0 to viewCount. With 4 slots, -1 gives -1 % 4 = -1 and then Repeat(-1,
                    // 4) = 3, so the selection wraps to the last slot; 5 gives 1.
                    _selectedSlotIndex = (int)Mathf.Repeat(value % viewCount, viewCount);
                }
                    
                // Focus is re-applied on every assignment, including one that leaves the index
                // unchanged.
                OnSelectedIndexChanged(_selectedSlotIndex);
            }
        }
        [Header("뷰 설정")]
        [SerializeField] private int _selectedSlotIndex = 0;

        
        
        
        public bool IsThemeAvailable
        {
            get => _isThemeAvailable;
            set => SetThemeAvailable(value);
        }
        [SerializeField] private bool _isThemeAvailable = true;
        
        /// <summary>
        /// No field of its own: the icon lives only on the child theme view.
        /// </summary>
        public IndexedSpritesAsset ThemeIcon
        {
            get => _themeView.ThemeIcon;
            set => _themeView.ThemeIcon = value;
        }

        [Header("입력 설정")]
        [SerializeField] InputActionReference _navigateInputAction;
        [SerializeField] InputActionReference _submitInputAction;
        [SerializeField] InputActionReference _closeInputAction;

        [Header("상태에 따른 외형 설정")]
        [SerializeField] private Style _availableStyle;
        [SerializeField] private Style _unavailableStyle;

        [Header("하위 뷰")]
        [SerializeField] private CanvasGroup _canvasGroupView;
        [SerializeField] private Image _backgroundView;
        [SerializeField] private Image _dividerView;
        [SerializeField] private PotionSelectorThemeUIView _themeView;
        [SerializeField] private PassiveInputContextUIView _passiveInputContextView;
        [SerializeField] private ItemSlotUIView[] _itemSlotViews;

        [Label("표시 상태가 전환됐을 때")]
        [SerializeField] private UnityEvent<bool> _onVisibilityChanged;

        
        public event Action<Vector2Int> NavigatePerformed;
        public event Action SubmitPerformed;
        public event Action ClosePerformed;


        private void OnValidate()
        {
            SelectedSlotIndex = _selectedSlotIndex;
            IsThemeAvailable = _isThemeAvailable;
        }


        /// <summary>
        /// The same three input handlers are removed in OnDestroy; both lists need to stay in step
        /// when handlers are added.
        /// </summary>
        private void Awake()
        {
            _passiveInputContextView.AddNavigateDoubleAxisEvent(_navigateInputAction, OnNavigatePerformed);
            _passiveInputContextView.AddPressButtonEvent(_submitInputAction, OnSubmitPerformed);
            _passiveInputContextView.AddPressButtonEvent(_closeInputAction, OnClosePerformed);
        }

        private void OnDestroy()
        {
            _passiveInputContextView.RemoveNavigateDoubleAxisEvent(_navigateInputAction, OnNavigatePerformed);
            _passiveInputContextView.RemovePressButtonEvent(_submitInputAction, OnSubmitPerformed);
            _passiveInputContextView.RemovePressButtonEvent(_closeInputAction, OnClosePerformed);
        }


        public void Open()
        {
            // The action-map switch and the visibility event happen only when the panel goes from
            // closed to open. Repeated Open calls just restart the fade.
            if (!IsOpened)
            {
                GameInputManager.SwitchCurrentActionMapWithBinding("UI.PotionSelector", true);

                _onVisibilityChanged?.Invoke(true);
            }

            // Killing the running tween stops a pending close fade, whose completion would
            // otherwise disable the theme view after this open.
            _canvasGroupView.DOKill();
            _canvasGroupView
                .DOFade(1f, 0.5f)
                .SetUpdate(true)
                .OnComplete(() =>
                {
                    // Input is accepted only once the fade-in finishes.
                    _passiveInputContextView.Activate();
                });

            // Enabling the theme view starts its arrow animation in Update.
            _themeView.enabled = true;

            OnSelectedIndexChanged(_selectedSlotIndex);
            IsOpened = true;            
        }

        public void Close(bool skipAnimation=false)
        {
            if (IsOpened)
            {
                // This restores the action map that Open replaced, so it runs only when the panel
                // was open.
                GameInputManager.SwitchCurrentActionMapToPreviousActionMap();

                _passiveInputContextView.Deactivate();

                _onVisibilityChanged?.Invoke(false);
            }
            
            _canvasGroupView.DOKill();
            // With skipAnimation, the alpha and the theme view are set at once. The fade below
            // then starts from an alpha of zero.
            if (skipAnimation)
            {
                _canvasGroupView.alpha = 0;
                _themeView.enabled = false;
            }

            _canvasGroupView
                .DOFade(0f, 0.5f)
                .SetUpdate(true)
                .OnComplete(() =>
                {
                    _themeView.enabled = false;
                });

            IsOpened = false;           
        }

        private void OnSelectedIndexChanged(int selectedIndex)
        {
            if (_itemSlotViews.Length == 0)
            {
                return;
            }

            // Every slot is blurred before the selected one is focused, so exactly one slot shows
            // focus.
            foreach (var itemSlotView in _itemSlotViews)
            {
                itemSlotView.Blur();
            }

            // The index is expected to be in range already; the SelectedSlotIndex setter wraps it
            // into range.
            _itemSlotViews[selectedIndex].Focus();
        }
        
        public void ClearContent()
        {
            foreach(var itemSlotView in _itemSlotViews)
            {
                itemSlotView.ClearContent();
            }
        }

        /// <summary>
        /// 아이템 슬롯 뷰에 정보를 표시할 때, 아이템 표시 뿐만 아니라 상태에 대한 스타일도 적용
        /// </summary>
        public ItemSlotUIViewState SetItemSlotContentByIndex(int slotIndex, ItemDefinition itemDefinition, int amount, bool isUnlocked, bool isAvailable)
        {
            ItemSlotUIViewState resultState = ItemSlotUIViewState.Locked;

            // An out-of-range index returns Locked without touching any view.
            if (slotIndex < 0 || slotIndex >= _itemSlotViews.Length) return resultState;

            var itemSlotView = _itemSlotViews[slotIndex];

            // A missing definition empties the slot and also reports Locked.
            if (!itemDefinition)
            {
                itemSlotView.ClearContent();
                return resultState;
            }
            
            itemSlotView.gameObject.SetActive(true);
            if (!isUnlocked)
            {
                resultState = ItemSlotUIViewState.Locked;                
                // A locked item shows its icon without an amount, and its name stays hidden behind
                // the placeholder tooltip.
                itemSlotView.SetItem(itemDefinition);
                itemSlotView.SetTooltipText("???");
            }
            else
            {
                itemSlotView.SetItem(itemDefinition, amount);
                itemSlotView.SetTooltipText(InventoryPredefinedRule.Default.GetItemName(itemDefinition));

                // An unlocked item is Normal only when it is available and in stock. For example,
                // isAvailable true with amount 0 gives Disabled.
                if (isAvailable && amount > 0)
                {
                    resultState = ItemSlotUIViewState.Normal;
                }
                else
                {
                    resultState = ItemSlotUIViewState.Disabled;
                }
            }

            itemSlotView.SetState(resultState);

            return resultState;
        }


        /// <summary>
        /// 테마가 이용 가능한지 여부에 따라 뷰의 외형 전환
        /// </summary>
        public void SetThemeAvailable(bool available)
        {
            _isThemeAvailable = available;
            // The theme view applies its own arrow colours and icon sprite for the same flag.
            _themeView.IsThemeAvailable = available;

            var style = available ? _availableStyle : _unavailableStyle;

            _backgroundView.color = style.BackgroundColor;
            _dividerView.color = style.DividerPrimaryColor;
            UpdateSlotVisual(style.ItemSlotBackgroundColor);

            void UpdateSlotVisual(Color backgroundColor)
            {
                foreach (var itemSlot in _itemSlotViews)
                {
                    // Slot background colours are overwritten here, so any slot filled later keeps
                    // the colour set by the last call.
                    itemSlot.BackgroundColor = backgroundColor;
                }
            }
        }

        public void SetThemeArrowVisible(bool visibility)
        {
            _themeView.ArrowVisibility = visibility;
        }



        public void OnNavigatePerformed(PassiveInputProcessor sender)
        {
            // Forwards the processor's signed two-axis direction unchanged to NavigatePerformed
            // subscribers.
            NavigatePerformed?.Invoke(sender.SignedDoubleAxis);
        }

        public void OnSubmitPerformed(PassiveInputProcessor sender)
        {
            SubmitPerformed?.Invoke();            
        }

        public void OnClosePerformed(PassiveInputProcessor sender)
        {
            ClosePerformed?.Invoke();            
        }

        [Serializable]
        public class Style
        {
            public Color BackgroundColor = Color.white;
            public Color ItemSlotBackgroundColor = Color.white;
            public Color DividerPrimaryColor = Color.white;
        }
    }
}
