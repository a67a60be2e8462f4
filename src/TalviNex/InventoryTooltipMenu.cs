/*
 * Runs a navigable item tooltip menu. Initialize wires submit and select listeners onto the menu
 * items. ReSetup picks the visible items for a target item through the filter and stores that
 * target. Open and Close show or hide the menu and push or pop it on the navigation stack. Every
 * submit lambda reads the shared _targetItemInfo when it fires, so one set of bindings serves
 * every target. Call Initialize, then ReSetup, then Open, because Visualize does nothing without a
 * target.
 */
namespace TalviNex
{
    using Opsive.UltimateInventorySystem.Core.DataStructures;
    using Opsive.UltimateInventorySystem.ItemActions;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    [RequireComponent(typeof(RectTransform))]
    public class InventoryTooltipMenu : MonoBehaviour, INavigationalUiGroup, IUiIdentifier, IRetractableUI
    {
        /// <summary>
        /// Raised from ReSetup with the new item, before the target is stored, rather than from
        /// Open.
        /// </summary>
        [SerializeField]
        [Header("툴팁이 열릴 때")]
        private UnityEvent<ItemInfo> _onOpened = new UnityEvent<ItemInfo>();
        /// <summary>
        /// Raised only when selection moves from one menu item to a different one; the first
        /// selection after a reset does not raise it.
        /// </summary>
        [SerializeField]
        [Header("툴팁 커서를 움직일 때")]
        private UnityEvent _onMoveCursor = new UnityEvent();
        [SerializeField]
        [Header("툴팁을 선택할 때")]
        private UnityEvent _onSelect = new UnityEvent();
        [SerializeField]
        [Header("툴팁이 꺼질 때")]
        private UnityEvent _onClosed = new UnityEvent();
        
        private Selectable _lastSelection;
        private NavigationalUIStack _uiStack;

        public string UiIdentifier => "Unique_InventoryTooltipMenuNavigationGroup";
        public Selectable FirstSelection => _menuItems.GetFirstMeetNavigationalUi();
        public Selectable LastSelection { 
            // Falls back to the first navigable item whenever nothing has been submitted since the
            // last reset.
            get => _lastSelection == null ? FirstSelection : _lastSelection; 
            set => _lastSelection = value; 
        }
        public bool IsOpened { get; private set; }

        [SerializeField]
        [Header("툴팁의 개별 메뉴 아이템을 한꺼번에 관리할 수 있는 객체")]
        private InventoryTooltipMenuItems _menuItems;
        [SerializeField]
        private List<TooltipMenuItemActionBindingData> _tooltipMenuItemActionBindingData = new List<TooltipMenuItemActionBindingData>();

        [Serializable]
        public struct TooltipMenuItemActionBindingData
        {
            public InventoryTooltipMenuItems.TooltipItems TooltipMenuItemType;
            public ItemActionSet ItemAction;
        }

        /// <summary>
        /// Null between Close and the next ReSetup; submit handlers read .Value, so they depend on
        /// ReSetup having run.
        /// </summary>
        ItemInfo? _targetItemInfo;
        ITooltipMenuItemFilter _menuItemFilter;
        InventoryTooltipMenuItem _previousTooltip;
        /// <summary>
        /// Snapshot taken in Initialize; binding components added later are neither bound nor set
        /// up.
        /// </summary>
        IInventoryTooltipBinding[] _tooltipCustomBindings;

        public void Initialize(NavigationalUIStack uiStack, 
            Action<ItemInfo?> informationMenuCallback, 
            Action<ItemInfo?> cancelMenuCallback,
            Action<ItemInfo?> dropMenuCallback)
        {
            this._uiStack = uiStack;
            // Any component on this object implementing the filter interface wins, such as the
            // category filter; otherwise every item is shown.
            _menuItemFilter = GetComponent<ITooltipMenuItemFilter>() ?? new DefaultTooltipMenuItemFilter();
            _menuItems.Initialize(false); // 모든 메뉴 아이템의 초기화 수행
            _menuItems.SetHide(true); // 메뉴 전체를 숨기기
            {
                // Everything is -1, so every menu item matches; clearing first keeps repeated
                // Initialize calls from stacking listeners.
                _menuItems.ResetOnSubmitEvents(InventoryTooltipMenuItems.TooltipItems.Everything);
                _menuItems.BindOnSubmit((InventoryTooltipMenuItems.TooltipItems.Everything), (menuItem) =>
                {
                    LastSelection = menuItem.GetOwnSelectable();
                    _onSelect.Invoke();
                });
                _menuItems.ResetOnSelectEvents(InventoryTooltipMenuItems.TooltipItems.Everything);
                _menuItems.BindOnSelect((InventoryTooltipMenuItems.TooltipItems.Everything), (menuItem) =>
                {
                    if (_previousTooltip != null && _previousTooltip != menuItem)
                        _onMoveCursor.Invoke();
                    _previousTooltip = menuItem;
                });
            }
            { // 메뉴 아이템 전파
                _menuItems.BindOnSubmit(InventoryTooltipMenuItems.TooltipItems.Information, 
                    (_) => informationMenuCallback?.Invoke(_targetItemInfo));
                _menuItems.BindOnSubmit(InventoryTooltipMenuItems.TooltipItems.Cancel
                    , (_) => cancelMenuCallback?.Invoke(_targetItemInfo));
                _menuItems.BindOnSubmit(InventoryTooltipMenuItems.TooltipItems.Drop
                    , (_) => dropMenuCallback?.Invoke(_targetItemInfo));
                // Each configured action set is bound to the menu flags named in its entry;
                // entries without an action set are skipped.
                foreach (var bindingData in _tooltipMenuItemActionBindingData)
                {
                    if (bindingData.ItemAction == null) continue;

                    // _targetItemInfo.Value.Inventory.ItemUser 이게 이제 사용자를 의미합니다.
                    _menuItems.BindOnSubmit(bindingData.TooltipMenuItemType, (InventoryTooltipMenuItem menuItem) =>
                    {
                        ItemInfo itemInfo = _targetItemInfo.Value;
                        bindingData.ItemAction.ItemActionCollection.Initialize(false);
                        foreach (ItemAction ia in bindingData.ItemAction.ItemActionCollection)
                        {
                            ia.InvokeAction(itemInfo, itemInfo.Inventory.ItemUser);
                        }
                        // Closing after the actions clears the target, so another submit needs a
                        // new ReSetup first.
                        Close();
                    });
                }
            }
            { // IInventoryTooltipBinding 추가 바인딩 및 비활성화
                // Collects implementers on this object and its active children; on submit each
                // one's Action runs with the current target, then the menu closes.
                _tooltipCustomBindings = GetComponentsInChildren<IInventoryTooltipBinding>();
                foreach (var binding in _tooltipCustomBindings)
                {
                    _menuItems.BindOnSubmit(binding.TooltipItem, (_) =>
                    {
                        binding.Action(_targetItemInfo.Value);
                        Close();
                    });
                }
                _menuItems.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// TargetItemInfo가 변경될 때 호출하게됩니다.
        /// </summary> 
        public void ReSetup(ItemInfo itemInfo, 
            InventoryTooltipMenuItems.TooltipItems exceptions = 0)
        {
            // Example: the filter gives Information|Drop (258) and exceptions is Drop (256), so
            // 258 & ~256 leaves 2; the default exceptions of 0 removes nothing.
            InventoryTooltipMenuItems.TooltipItems visibleMenuITems = _menuItemFilter.GetVisibleMenuItems(itemInfo);
            visibleMenuITems &= ~exceptions; // , <--- 예외 처리
            _onOpened?.Invoke(itemInfo);
            _menuItems.SetHideOfMenuItems(visibleMenuITems); // flags로 설정

            this._targetItemInfo = itemInfo; // 제일 하단에 적용
            // Each custom binding is prepared with the new item every time the target changes.
            foreach (IInventoryTooltipBinding binding in _tooltipCustomBindings)
            {
                binding.SetUp(itemInfo);
            }
        }

        /// <summary>
        /// Clears the target and selection memory, so LastSelection falls back to the first item
        /// and the next select does not count as a cursor move.
        /// </summary>
        public void OnReset()
        {
            _targetItemInfo = null;
            _lastSelection = null;
            _previousTooltip = null;
        }

        // 툴팁을 대신 열고 닫아줍니다!
        public void Open()
        {
            // The guard makes repeated Open calls no-ops, so the group is pushed onto the stack
            // only once.
            if (IsOpened) return;
            IsOpened = true;
            Visualize(true);
            _uiStack.Open(this);
        }

        public void Close()
        {
            if (IsOpened == false) return;
            // Hiding must come before OnReset, since Visualize returns early once the target is
            // cleared and the menu would stay visible.
            Visualize(false);
            OnReset();
            _onClosed.Invoke();

            _uiStack.Close(this);
            IsOpened = false;
        }

        public bool IsValid() => _targetItemInfo.HasValue;

        public void Visualize(bool show)
        {
            if (IsValid() == false) return;
            _menuItems.SetHide(show == false);
        }

        void INavigationalUiGroup.OnAcquireNavigationFocus() { }

        void INavigationalUiGroup.OnLooseNavigationFocus()
        {
            // Losing navigation focus hides the cursor on every menu item and leaves item
            // visibility untouched.
            _menuItems.SetCursorInvisible();
        }

        void INavigationalUiGroup.UpdateNavigationalUiGroup(float deltaTime) { }
    }
}
