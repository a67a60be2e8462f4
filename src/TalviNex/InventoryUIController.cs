#nullable enable
using Opsive.Shared.Events;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.Core.ContentDatabase;
using TalviNex.UI.Core.UVMP;
using UnityEngine;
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
    [System.Obsolete("이것 대신 InventoryPageUIViewModel을 사용해야 합니다.")]
    public class InventoryUIController : MonoBehaviour, IUIController
    {
        /// <summary>
        /// Controller for the default inventory page: opens the inventory normally or as a picker
        /// and forwards the picker results to the caller.
        /// </summary>
        private const string OBSOLETE_USE_INVENTORY_UTILITY_INSTEAD = "대신 InventoryUtility.PlayerInventory를 사용해야 합니다.";

        [SerializeField]
        private Canvas _canvas = default!;
        [SerializeField]
        private InventoryUI _inventoryUI = default!;

        Inventory _inventory = default!;
        bool _isPickerMode;
        UnityAction<ItemInfo>? _pickerSubmittedCallback;
        UnityAction? _pickerInvalidPickCallback;
        UnityAction? _pickerCanceledCallback;

        public bool IsOpened => _inventoryUI.IsOpened;

        private void Start()
        {
            // Throws if no player character exists at Start. The search includes inactive
            // children.
            _inventory = PlayerCharacterFinder.GameObject!.GetComponentInChildren<Inventory>(true);
            _inventoryUI.Initialize(_inventory, new ItemCollectionID(_inventory.MainItemCollection),
                InventoryPredefinedRule.Default, false);
        }

        void IUIController.Open(IUIData data)
        {
            // Locks are reset on every open so settings from a previous picker session do not
            // carry over.
            _inventoryUI.LockTooltips = InventoryTooltipMenuItems.TooltipItems.None;
            _inventoryUI.LockItemSlotSwap = false;

            _isPickerMode = false;

            if (data is InventoryUIData invUIData)
            {
                _inventoryUI.LockTooltips = invUIData.LockTooltips;
                _inventoryUI.LockItemSlotSwap = invUIData.LockItemSlotSwap;
            }
            else if (data is InventoryPickUIData pickUIData)
            {
                _isPickerMode = true;
                _inventoryUI.LockTooltips = InventoryTooltipMenuItems.TooltipItems.Everything; // picker mode에서는 설명칸이 있지만, 메뉴를 띄우지 않음
                _inventoryUI.LockItemSlotSwap = true; // picker mode에서는 인벤토리 슬롯 교체 하지 않음.

                _pickerSubmittedCallback = pickUIData.SubmitCallback;
                _pickerInvalidPickCallback = pickUIData.InvalidPickCallback;
                _pickerCanceledCallback = pickUIData.CancelCallback;

                // InventoryUI clears these subscriptions in its own Close, so adding them on each
                // open does not stack them.
                _inventoryUI.PickerSubmitCallback += OnPickSubmitted;
                _inventoryUI.PickerInvalidPickCallback += OnPickInvalidPicked;
                _inventoryUI.PickerCanceledCallback += OnPickCanceled;

                // Entering PickerMode is allowed even with LockItemSlotSwap set, because of the
                // exception in ChangeControlMode. The filter is applied before Open refreshes the
                // grid.
                _inventoryUI.ChangeControlMode(InventoryUI.InventoryControlMode.PickerMode);
                _inventoryUI.PickerEnableFilter = pickUIData.EnableFilter;
            }

            _inventoryUI.Open();
        }

        [System.Obsolete]
        public void Close()
        {
            Debug.LogError("[InventoryUIController] <b>[CRITICAL]</b> Close 대신 RootUI.IsOpened와 RootUI.Close를 \"NewInventory\"와 함께 사용해야 합니다.");

            var rootUI = UIManager.GetRootUI("DefaultUI");
            if (rootUI && rootUI.IsOpened("NewInventory"))
            {
                rootUI.Close();
            }

            // The root UI close may already have closed the inventory, so IsOpened is checked
            // again before closing directly.
            if (IsOpened)
            {
                _inventoryUI.Close();

                _pickerSubmittedCallback = null;
                _pickerInvalidPickCallback = null;
                _pickerCanceledCallback = null;
            }
        }

        public void Refresh()
        {
            if (IsOpened)
            {
                _inventoryUI.RequestUpdate();
            }
        }

        public void Cancel()
        {
            if (IsOpened)
            {
                _inventoryUI.InventoryUiBackButtonImp();
            }
        }

        void IUIController.ReceiveExtraData(IUIData extraData)
        {
        }

        public void Show()
        {
            _canvas.enabled = true;
        }

        public void Hide()
        {
            _canvas.enabled = false;
        }

        // 픽커 모드를 위한 부분
        void OnPickSubmitted(ItemInfo itemInfo)
        {
            _pickerSubmittedCallback?.Invoke(itemInfo);
            // A successful pick closes the inventory right after the callback. Because it is not a
            // back-out, no cancel is reported.
            Close();
        }

        void OnPickInvalidPicked()
        {
            _pickerInvalidPickCallback?.Invoke();
        }

        void OnPickCanceled()
        {
            _pickerCanceledCallback?.Invoke();
        }

        // 슬롯 옮기기를 위한 부분
        public void SetSlotArrangeMode()
        {
            // Slot rearranging is refused in picker mode. Only a focused slot that holds data
            // becomes the swap source.
            if (_isPickerMode)
            {
                return;
            }

            var element = _inventoryUI.InventoryItemSlotMenu.LastFocus;

            if (element.GetSlotDataDirectly().HasValue)
            {
                _inventoryUI.InventoryItemSlotMenu.LastSubmit = element;
                _inventoryUI.ChangeControlMode(InventoryUI.InventoryControlMode.SlotArrangeMode);
            }
        }
    }
}
