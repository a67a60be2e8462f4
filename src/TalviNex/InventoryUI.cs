/*
 * Coordinates an inventory screen. Initialize binds an Inventory and collection ID, registers the
 * slot menu, tooltip menu and item-info bridge on one NavigationalUIStack, and subscribes the slot
 * submit and select handlers. Slot contents come from a lazily built MatrixInventoryMediation and
 * are copied into slots by UpdateInventory, which runs on Open, on a mode change while dirty, and
 * in Update after RequestUpdate. Slot submits are routed by control mode: normal opens the
 * tooltip, slot-arrange exchanges two slots, and picker filters the item and then reports it.
 * Close restores input and selection, fires the picker cancel callback when needed, and drops all
 * picker callbacks.
 */
#nullable enable
using System;
using TalviNex.Core.ContentDatabase;
using NaughtyAttributes;
using Opsive.Shared.Events;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace TalviNex
{
    /// <summary>
    /// <para><b>[UI Tips] 인벤토리 UI를 구현하는 방법</b></para>
    /// <para>인벤토리 UI는 인벤토리 최상위 오브젝트, 인벤토리 슬롯, 툴팁으로 구성되어 있습니다.</para>
    /// <para>1. 인벤토리 세팅 : 인벤토리 네트워크와 연동하도록 세팅합니다. 로컬일경우 필요없습니다.</para>
    /// <para>2. 슬롯에 다이얼로그 메시지 연동 작업 : FindSlot에 가서, 슬롯에 TMP_BackGroundButton.cs을 추가합니다. 박스 컬라이더를 추가하고 사이즈를 조정합니다. CenterPoint 오브젝트를 만들고 슬롯의 RectTransform에 맞춰 사이즈 조정합니다. CenterPoint 오브젝트의 크기를 따라 박스 컬라이더 크기 조정합니다.</para>
    /// <para>3. 툴팁 구성 : 최상위 캔버스 아래에 최상위 오브젝트를 배치하고 툴팁 Setting을 하고 TooltipData에 Origin 설정하고 액션을 직접 넣는다. Origin 에 Menu를 붙이고 TooltipData에 Selectable을 붙이고 Mouse Over에 MoveToFront를 넣어준다. MoveToFront에는 Selectable을 덮은 오브젝트를 넣어준다</para>
    /// <para>4. 툴팁 액션 구성 : 인벤토리 슬롯하고 연결한 버튼의 온 클릭 이벤트에 FindInventoryMenu 스크립트의 FindTooltipMenus함수에 InventoryMenu 컴포넌트를 넣어준다. 툴팁의 OnFocus에 다른 툴팁 메뉴들과 StartWindow를 넣어준다. Back 버튼에 Tooltips 오브젝트의 돌아가기 오브젝트를 최상위 오브젝트로 넣어준다. Back 버튼의 OnFocus에는 MoveSelectable 메서드를 사용하여 빈 액션을 넣어준다.</para>
    /// </summary>
    public class InventoryUI : MonoBehaviour
    {
        [Header("인벤토리 슬롯들을 제어하는 최상위 객체")]
        [SerializeField] private InventoryItemSlotMenu _inventoryItemSlotMenu = default!;

        [Header("인벤토리의 툴팁메뉴를 제어하는 최상위 객체")]
        [SerializeField] private InventoryTooltipMenu _tooltipMenu = default!;

        [Header("인벤토리의 정보창을 제어하는 최상위 객체")]
        [SerializeField] private ItemInfoUIView _itemInfoUIView = default!;
        /// <summary>
        /// Registered last on the UI stack; its OnClose clears the item info view's content.
        /// </summary>
        [SerializeField] private LegacyNavigationalUIStackBridge _itemInfoUIBridge = default!;

        [Header("인벤토리의 화폐를 제어하는 최상위 객체")]
        [SerializeField] private InventoryCurrencyMenu _currencyMenu = default!;

        /// <summary>
        /// Hidden by Initialize and Close and shown by Open.
        /// </summary>
        [SerializeField] private GameObject _keyGuideObject = default!;
        /// <summary>
        /// Shown on Open only while slot swapping is not locked.
        /// </summary>
        [SerializeField] private GameObject _swapKeyGuide = default!;

        [Header("인벤토리의 Initialize함수가 호출될 때 인벤토리 데이터를 미리 로드해둡니다.")]
        [SerializeField] private bool _preLoadDataOnInitialization = true;

        public InventoryItemSlotMenu InventoryItemSlotMenu => _inventoryItemSlotMenu;

        [SerializeField, Header("인벤토리가 켜질 때")]
        private UnityEvent _onOpen = new UnityEvent();

        [SerializeField, Header("인벤토리가 꺼질 때")]
        private UnityEvent _onClose = new UnityEvent();

        [SerializeField, Header("커서 이동할 때")]
        private UnityEvent _onMoveCursor = new UnityEvent();

        [SerializeField, Header("선택했을 때")]
        private UnityEvent _onSelect = new UnityEvent();

        [SerializeField, Header("취소했을 때")]
        private UnityEvent _onCancel = new UnityEvent();

        [SerializeField, Header("슬롯 교체 시작했을 때")]
        private UnityEvent _onSlotChangeStart = new UnityEvent();

        [SerializeField, Header("슬롯 교체 끝났을 때")]
        private UnityEvent _onSlotChangeEnd = new UnityEvent();

        [SerializeField, Header("슬롯 교체 실패했을 때")]
        private UnityEvent _onSlotChangeFailed = new UnityEvent();

        public enum InventoryControlMode
        {
            NormalMode,
            SlotArrangeMode,
            PickerMode
        }

        /// <summary>
        /// The three picker events and PickerEnableFilter are set to null on every Close, so
        /// subscribers must attach again for each opening.
        /// </summary>
        public event UnityAction<ItemInfo>? PickerSubmitCallback;

        public event UnityAction? PickerInvalidPickCallback;

        public event UnityAction? PickerCanceledCallback;

        /// <summary>
        /// True means the item may be picked; it also sets each occupied slot's enabled state
        /// during refreshes in picker mode, and null leaves every slot enabled and accepts every
        /// occupied submit.
        /// </summary>
        public Func<Item, bool>? PickerEnableFilter = default;
        /// <summary>
        /// Set only when the back action empties the stack in picker mode; Open resets it and Close
        /// reads it.
        /// </summary>
        private bool _isPickerCanceled;

        public bool IsOpened => _isOpened;
        public bool IsDirty => _isDirty;
        /// <summary>
        /// Passed to the tooltip's ReSetup on a normal-mode submit; Close resets it to None.
        /// </summary>
        public InventoryTooltipMenuItems.TooltipItems LockTooltips { get; set; }

        /// <summary>
        /// While true, ChangeControlMode ignores every mode except PickerMode, including the switch
        /// back to NormalMode; Close resets it to false.
        /// </summary>
        public bool LockItemSlotSwap { get; set; }

        private Inventory _inventory = default!;
        private ItemCollectionID _matrixInventoryCollectionID = default;
        /// <summary>
        /// Dropped when the inventory or collection changes and rebuilt on demand by
        /// RefreshDataIfNecessary.
        /// </summary>
        private MatrixInventoryMediation? _matrixInventoryMediation = null;

        private NavigationalUIStack _uiStack = new();
        public NavigationalUIStack InventoryUIStack => _uiStack;

        private InventoryControlMode _inventoryControlMode = InventoryControlMode.NormalMode;
        private bool _isOpened = false;
        private bool _isInitialized;
        /// <summary>
        /// Set by RequestUpdate and cleared after a refresh in Update or ChangeControlMode.
        /// </summary>
        private bool _isDirty = false;

        private GameObject? _previousSelectedSlot;

        /// <summary>
        /// Several RequestUpdate calls in one frame lead to a single refresh here; the refresh runs
        /// whether or not the screen is open, while the stack ticks only when open.
        /// </summary>
        private void Update()
        {
            if (_isDirty)
            {
                // Refresh
                UpdateInventory();
                _isDirty = false;
            }

            TickOnOpen();
        }

        /// <summary>
        /// Returns true without work when already initialized and overwrite is false; an exception
        /// is logged and returns false with _isInitialized left false, so the next call redoes the
        /// full setup even without overwrite.
        /// </summary>
        public bool Initialize(Inventory inventory, ItemCollectionID matrixInventoryCollectionID, InventoryPredefinedRule predefinedRule, bool overwrite)
        {
            if (_isInitialized && !overwrite)
            {
                return true;
            }

            try
            {
                // Initialize
                _isInitialized = false;

                // 인벤토리 초기화
                if (_inventory != inventory || !_matrixInventoryCollectionID.Equals(matrixInventoryCollectionID))
                {
                    // Discarding the mediation makes the next refresh build one for the new
                    // inventory and collection; the same pair keeps the existing one.
                    _matrixInventoryMediation = null;
                }

                _inventory = inventory;
                _matrixInventoryCollectionID = matrixInventoryCollectionID;

                _inventoryItemSlotMenu.Initialize(predefinedRule, _uiStack, false, inventory.MaxItemAmount);

                // Listeners are added on every run. The submit handler is removed first so it stays
                // single; initializing again with overwrite true adds the select handler a second time.
                _inventoryItemSlotMenu.OnSpecificSlotSubmit.RemoveListener(OnSpecificSlotSubmitEvent);
                _inventoryItemSlotMenu.OnSpecificSlotSubmit.AddListener(OnSpecificSlotSubmitEvent);

                _inventoryItemSlotMenu.OnSpecificSlotSelect.AddListener(slot =>
                {
                    // The cursor-move event fires only when a previous slot exists and differs
                    // from the new one, so reselecting the same slot stays silent.
                    if (_previousSelectedSlot != null && _previousSelectedSlot != slot.gameObject)
                    {
                        _onMoveCursor.Invoke();
                    }

                    _previousSelectedSlot = slot.gameObject;
                });

                // Tooltip 초기화
                _tooltipMenu.Initialize(_uiStack, itemInfo =>
                {
                    // Info action: with an item, the tooltip is closed first, then the info bridge
                    // opens and the view is filled from the item's definition.
                    if (itemInfo.HasValue)
                    {
                        // Related tooltips opening actions have to be performed manually.
                        _tooltipMenu.Close();
                        _itemInfoUIBridge.Open();
                        _itemInfoUIView.SetContent(itemInfo.Value.Item.ItemDefinition);

                        if (_inventoryItemSlotMenu.LastFocus != null)
                        {
                            _inventoryItemSlotMenu.LastFocus.SetVisibility(true, true, true);
                        }
                    }
                }, _ =>
                {
                    // Routes to the same back logic as the back button, so closing from the
                    // tooltip can close the whole inventory once the stack is empty.
                    InventoryUiBackButtonImp();
                }, itemInfo =>
                {
                    if (itemInfo.HasValue)
                    {
                        // Raises a global event with this name carrying the ItemInfo; a tooltip
                        // call with no item does nothing.
                        Opsive.Shared.Events.EventHandler.ExecuteEvent("OpenCounterOrDropByAmount", itemInfo.Value);
                    }
                });

                // 우선순위는 인벤토리, 인벤토리 툴팁, 인벤토리 정보창
                _uiStack.Clear();
                // Clearing before registering keeps a re-initialization from registering each menu
                // twice.
                _uiStack.Register(_inventoryItemSlotMenu);
                _uiStack.Register(_tooltipMenu);
                _uiStack.Register(_itemInfoUIBridge);

                _itemInfoUIBridge.Initialize(_uiStack);
                // Removing before adding keeps a single subscription across re-initializations;
                // the local function captures only this, so each run's delegate compares equal to
                // the earlier one.
                _itemInfoUIBridge.OnClose -= CloseItemInfoUIView;
                _itemInfoUIBridge.OnClose += CloseItemInfoUIView;

                _keyGuideObject.SetActive(false);

                // 인벤토리 Initialize할 때 행렬 데이터 미리 로드해둡니다.
                if (_preLoadDataOnInitialization)
                {
                    // Builds the mediation now rather than on the first Open.
                    RefreshDataIfNecessary();
                }

                _isInitialized = true;
                return true;
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
            }

            // Reached only after an exception.
            return false;

            void CloseItemInfoUIView()
            {
                _itemInfoUIView.SetContent(null);
            }
        }

        /// <summary>
        /// A second Open while open does nothing. LastSelection must be non-null here. Seeding
        /// _previousSelectedSlot with the slot just selected means a later select event for that
        /// slot does not count as a cursor move.
        /// </summary>
        public void Open()
        {
            if (_isOpened)
            {
                return;
            }

            NotificationCenter.Verify<IAcquireMessageFormat>(default);

            _keyGuideObject.SetActive(true);
            _swapKeyGuide.SetActive(!LockItemSlotSwap);
            _isOpened = true;
            EventSystem.current.SetSelectedGameObject(_inventoryItemSlotMenu.LastSelection!.gameObject);
            _previousSelectedSlot = _inventoryItemSlotMenu.LastSelection.gameObject;
            UpdateInventory();

            // Close switches back to the previous action map, so the _isOpened guards keep Open
            // and Close paired and stop a repeated call from switching twice.
            GameInputManager.SwitchCurrentActionMapWithBinding("UI.Inventory", true);

            _inventoryItemSlotMenu.Open();
            _onOpen.Invoke();
            _isPickerCanceled = false;
        }

        /// <summary>
        /// LockItemSlotSwap is cleared before ChangeControlMode(NormalMode) because, with the lock
        /// on, that call returns early and picker or arrange mode would remain.
        /// </summary>
        public void Close()
        {
            if (!_isOpened)
            {
                return;
            }

            _keyGuideObject.SetActive(false);
            LockTooltips = InventoryTooltipMenuItems.TooltipItems.None;
            LockItemSlotSwap = false;

            ChangeControlMode(InventoryControlMode.NormalMode);
            _tooltipMenu.Close();
            _itemInfoUIBridge.Close();
            _inventoryItemSlotMenu.Close();

            EventSystem.current.SetSelectedGameObject(null);

            GameInputManager.SwitchCurrentActionMapToPreviousActionMap();

            _isOpened = false;
            _onClose.Invoke();

            // The cancel callback fires only when the back action emptied the stack in picker
            // mode; any other close path leaves it silent. The callbacks are invoked before being
            // cleared below.
            if (_isPickerCanceled)
            {
                PickerCanceledCallback?.Invoke();
            }

            PickerSubmitCallback = null;
            PickerInvalidPickCallback = null;
            PickerCanceledCallback = null;
            PickerEnableFilter = null;
        }

        public void RequestUpdate()
        {
            SetDirty(true);
        }

        /// <summary>
        /// Returns the stored value; no caller here uses it.
        /// </summary>
        private bool SetDirty(bool dirty)
        {
            _isDirty = dirty;
            return _isDirty;
        }

        /// <summary>
        /// Does nothing when the mode is unchanged. Entering normal or picker mode refreshes only
        /// if dirty, entering arrange mode closes the tooltip, reopens the slot menu and raises the
        /// start event, and every change then retints all cursors.
        /// </summary>
        public void ChangeControlMode(InventoryControlMode controlMode)
        {
            if (LockItemSlotSwap && controlMode != InventoryControlMode.PickerMode)
            {
                return;
            }

            if (_inventoryControlMode != controlMode)
            {
                switch (controlMode)
                {
                    case InventoryControlMode.NormalMode:
                    case InventoryControlMode.PickerMode:
                        // E.g. after a successful exchange, RequestUpdate marks dirty, and the
                        // switch back to NormalMode refreshes at once and clears the flag, so the
                        // next Update does not refresh again.
                        if (IsDirty)
                        {
                            UpdateInventory();
                            SetDirty(false);
                        }

                        break;
                    case InventoryControlMode.SlotArrangeMode:
                        _tooltipMenu.Close();
                        _inventoryItemSlotMenu.Open();
                        _onSlotChangeStart.Invoke();
                        break;
                }

                _inventoryControlMode = controlMode;
                UpdateInventorySlotCursors();
            }
        }

        // A lazy initialization-like mechanism exists because the Inventory may not be fully initialized until Start() is called.
        // When the Inventory is solely used within this UI, this function can be invoked from the Initialize() function.
        // However, if the Inventory is shared by other objects or UIs, it can be executed from the Start() function.
        private void RefreshDataIfNecessary()
        {
            if (_matrixInventoryMediation == null)
            {
                _matrixInventoryMediation = new MatrixInventoryMediation(_inventory, _matrixInventoryCollectionID);
            }
        }

        private void UpdateInventory()
        {
            RefreshDataIfNecessary();
            ReflectInventoryDataToInventorySlotMenu();
            ReflectCurrencyDataToInventoryCurrentMenu();
        }

        private void TickOnOpen()
        {
            if (_isOpened)
            {
                _uiStack.Update(UnityEngine.Time.deltaTime);
            }
        }

        /// <summary>
        /// Asks the stack to close one level, and if it then reports empty, closes the whole
        /// inventory. E.g. with the tooltip over the slot menu, the first back closes the tooltip
        /// and a later back that empties the stack calls Close. An already empty stack does
        /// nothing.
        /// </summary>
        internal void InventoryUiBackButtonImp()
        {
            if (!_uiStack.IsEmpty())
            {
                _uiStack.Close();

                if (_uiStack.IsEmpty())
                {
                    if (_inventoryControlMode == InventoryControlMode.PickerMode)
                    {
                        _isPickerCanceled = true;
                    }

                    Close();
                }
            }
        }

        /// <summary>
        /// Clears every slot, then walks the matrix in order by one-dimensional index. Each slot is
        /// shown only when occupied, enabled by the picker filter in picker mode, otherwise
        /// enabled, and given its data or null. Finally the last selected slot regains its cursor,
        /// and its full display too if occupied.
        /// </summary>
        private void ReflectInventoryDataToInventorySlotMenu()
        {
            _inventoryItemSlotMenu.ClearAllSlots();

            foreach (var matrixElement in _matrixInventoryMediation!.GetSequentially())
            {
                _inventoryItemSlotMenu.SetVisibility(matrixElement.OneDimensionalIndex, !matrixElement.IsEmpty, true, false);
                if (_inventoryControlMode == InventoryControlMode.PickerMode && PickerEnableFilter != null && !matrixElement.IsEmpty)
                {
                    _inventoryItemSlotMenu.SetSlotEnabled(matrixElement.OneDimensionalIndex, PickerEnableFilter!(matrixElement.Data.Item));
                }
                else
                {
                    _inventoryItemSlotMenu.SetSlotEnabled(matrixElement.OneDimensionalIndex, true);
                }

                if (!matrixElement.IsEmpty)
                {
                    _inventoryItemSlotMenu.SetItemSlot(matrixElement.Data, matrixElement.OneDimensionalIndex);
                }
                else
                {
                    _inventoryItemSlotMenu.SetItemSlot(null, matrixElement.OneDimensionalIndex);
                }
            }

            // 선택된 슬롯이 있으면 커서 켜기
            if (_inventoryItemSlotMenu.LastSelection != null &&
                _inventoryItemSlotMenu.TryGetItemSlot(_inventoryItemSlotMenu.LastSelection, out InventoryItemSlot? slot))
            {
                Debug.Log($"갱신할 슬롯: {slot!.name}");
                var slotIndex = _inventoryItemSlotMenu.GetSlotMatrixIndex(slot!);

                // An empty selected slot gets only its cursor back.
                if (!_matrixInventoryMediation.FindElement(slotIndex).IsEmpty)
                {
                    _inventoryItemSlotMenu.SetVisibility(slotIndex.ToOneDimension(), true, true, true);
                }

                _inventoryItemSlotMenu.SetCursorVisibility(slotIndex.ToOneDimension(), true);
            }
        }

        private void ReflectCurrencyDataToInventoryCurrentMenu()
        {
            _currencyMenu.UpdateView(_inventory.GetCurrencyOwner());
        }

        private void UpdateInventorySlotCursors()
        {
            // Retints every slot's cursor for the current mode; the mediation must already exist.
            foreach (var matrixElement in _matrixInventoryMediation!.GetSequentially())
            {
                _inventoryItemSlotMenu.SetCursorMode(matrixElement.OneDimensionalIndex, _inventoryControlMode);
            }
        }

        /// <summary>
        /// The handler is chosen by the current control mode.
        /// </summary>
        private void OnSpecificSlotSubmitEvent(InventoryItemSlot submitItemSlot)
        {
            switch (_inventoryControlMode)
            {
                case InventoryControlMode.NormalMode:
                {
                    Debug.Log(
                        $"{submitItemSlot.transform.GetSiblingIndex()} Index를 가진 슬롯이 Submit되었습니다. 슬롯이 비었는 지 여부: {submitItemSlot.IsEmpty()}");

                    //툴팁 나오게 하기
                    if (!submitItemSlot.IsEmpty())
                    {
                        // A slot that is not empty is assumed to hold data; LockTooltips decides
                        // which tooltip entries are blocked.
                        _tooltipMenu.ReSetup(submitItemSlot.GetSlotDataDirectly()!.Value, LockTooltips);

                        _tooltipMenu.Open();

                        if (_inventoryItemSlotMenu.LastFocus != null)
                        {
                            _inventoryItemSlotMenu.LastFocus.SetVisibility(true, true, true);
                        }

                        _onSelect.Invoke();
                    }

                    break;
                }
                case InventoryControlMode.SlotArrangeMode:
                {
                    // LastSubmit holds the first slot of the pair, and the slot just submitted is
                    // the second.
                    var lastIndex = _inventoryItemSlotMenu.LastSubmit;
                    var currentIndex = submitItemSlot;

                    Debug.Log($"Last ItemSlot:{lastIndex.gameObject.name} , Current ItemSlot:{currentIndex.gameObject.name}");

                    // On success the matrix swap is followed by a refresh request and the end
                    // event; on failure only the failed event fires. Either way the mode returns
                    // to normal.
                    if (_matrixInventoryMediation!.Exchange(_inventoryItemSlotMenu.GetSlotMatrixIndex(lastIndex),
                            _inventoryItemSlotMenu.GetSlotMatrixIndex(currentIndex)))
                    {
                        RequestUpdate();
                        _onSlotChangeEnd.Invoke();
                    }
                    else
                    {
                        _onSlotChangeFailed.Invoke();
                    }

                    ChangeControlMode(InventoryControlMode.NormalMode);
                    break;
                }
                case InventoryControlMode.PickerMode:
                {
                    Debug.Log(
                        $"{submitItemSlot.transform.GetSiblingIndex()} Index를 가진 슬롯이 Submit되었습니다. 슬롯이 비었는 지 여부: {submitItemSlot.IsEmpty()}");

                    // Empty slots and slots without data are ignored without any callback.
                    if (submitItemSlot.IsEmpty())
                    {
                        break;
                    }

                    var slotData = submitItemSlot.GetSlotDataDirectly();

                    if (slotData == null)
                    {
                        break;
                    }

                    // 픽커 플래그(True면 선택 가능)

                    if (PickerEnableFilter != null)
                    {
                        // A rejected item raises only the invalid-pick callback, with no select
                        // event.
                        if (PickerEnableFilter(slotData!.Value.Item) == false)
                        {
                            PickerInvalidPickCallback?.Invoke();
                            break;
                        }
                    }

                    _onSelect.Invoke();

                    // The picker stays open here; closing is left to the submit subscriber.
                    PickerSubmitCallback?.Invoke(slotData.Value);
                    
                    break;
                }
            }
        }
    }
}
