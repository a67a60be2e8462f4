/*
 * Storage box screen that shows the user's inventory beside a paged storage inventory so items can
 * move between them. SetUp must supply the two inventories and the callbacks before Open. Open
 * pauses the game, hides the HUD, switches input to the storage box action map and starts
 * listening for additions to each inventory, and Close undoes each of these. Additions to the
 * storage inventory count as putting in, and additions to the user inventory count as taking out.
 * Paging and focus changes come from outside callers and act only while nothing is selected or a
 * slot is selected.
 */
using Opsive.Shared.Events;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace TalviNex
{
    /// <summary>
    /// 아이템 보관함 ui
    /// </summary>
    public class ItemStorageBoxUI : MonoBehaviour
    {
        /// <summary>
        /// Guards Open and Close so that pausing, hiding the HUD and registering events happen once
        /// per opening.
        /// </summary>
        public bool IsOpened { get; private set; }

        private Inventory _userInventory;
        private Inventory _storageInventory;
        [SerializeField] private InventoryViewBase _userInventoryView = null;
        [SerializeField] private GameObject _userInventoryFocusOverlay = null;
        [SerializeField] private MultipleItemCollectionInventoryView _storageInventoryView = null;
        [SerializeField] private GameObject _storageInventoryFocusOverlay = null;
        /// <summary>
        /// True when the storage panel has the cursor; it is reset to false on each Open.
        /// </summary>
        private bool _isCursorFocusedStorageInventory = false;
        private Action _closeCallback = null;
        private Action _putInCallback = null;
        private Action _putOutCallback = null;

        [SerializeField] private UnityEvent _onOpen = new UnityEvent();
        [SerializeField] private UnityEvent _onClose = new UnityEvent();

        private void Start()
        {
            // The screen stays hidden until Open, and both views are initialized once here.
            gameObject.SetActive(false);
            _userInventoryView.Initialize(null, InventoryPredefinedRule.Default);
            _storageInventoryView.Initialize(null, InventoryPredefinedRule.Default);
        }

        public void SetUp(IUIData data)
        {
            // Any other data type is ignored, and the previous inventories and callbacks stay in
            // place.
            if (data is ItemStorageBoxUIData itemStorageBoxUIData)
            {
                _userInventory = itemStorageBoxUIData.UserInventory;
                _storageInventory = itemStorageBoxUIData.StorageInventory;
                // Only the user side takes DisableFilter from the data; the storage side gets
                // null.
                _userInventoryView.SetUp(_userInventory, itemStorageBoxUIData.DisableFilter);
                _storageInventoryView.SetUp(_storageInventory, null);
                _closeCallback = itemStorageBoxUIData.CloseCallback;
                _putInCallback = itemStorageBoxUIData.PutInCallback;
                _putOutCallback = itemStorageBoxUIData.PutOutCallback;
            }
        }

        public virtual void ReceiveExtraData(IUIData data)
        {
        }

        public void Open()
        {
            // A second Open is ignored, which avoids a double pause and duplicate event handlers.
            if (IsOpened)
            {
                return;
            }

            IsOpened = true;
            gameObject.SetActive(true);
            HUDVisibilityController.Hide(HUDType.All);
            PauseController.Pause(PauseType.All, new PauseResumeExecuteInfo(this));
            GameInputManager.SwitchCurrentActionMapWithBinding("UI.ItemStorageBox", true);
            // Every opening starts on the first storage page with the user inventory focused.
            _storageInventoryView.SelectItemCollectionAtIndex(0);
            _storageInventoryView.Open();
            _userInventoryView.Open();
            _userInventoryView.Focus();
            _isCursorFocusedStorageInventory = false;
            SetFocusOverlay(true);
            _onOpen.Invoke();
            // Close unregisters using the same fields, so these inventories must not change while
            // the screen is open.
            EventHandler.RegisterEvent<ItemInfo, ItemStack>(_storageInventory,
                "Inventory_OnAdd_ItemInfo_ItemStack", OnInventoryItemPutIn);
            EventHandler.RegisterEvent<ItemInfo, ItemStack>(_userInventory,
                "Inventory_OnAdd_ItemInfo_ItemStack", OnInventoryItemPutOut);
        }

        public void Close()
        {
            if (!IsOpened)
            {
                return;
            }

            IsOpened = false;
            gameObject.SetActive(false);
            HUDVisibilityController.Show(HUDType.All);
            PauseController.Resume(PauseType.All, new PauseResumeExecuteInfo(this));
            _userInventoryView.Close();
            _storageInventoryView.Close();
            GameInputManager.SwitchCurrentActionMapToPreviousActionMap();
            // The close callback runs before the _onClose listeners and before the inventory
            // handlers are removed.
            _closeCallback?.Invoke();
            _onClose.Invoke();
            EventHandler.UnregisterEvent<ItemInfo, ItemStack>(_storageInventory,
                "Inventory_OnAdd_ItemInfo_ItemStack", OnInventoryItemPutIn);
            EventHandler.UnregisterEvent<ItemInfo, ItemStack>(_userInventory,
                "Inventory_OnAdd_ItemInfo_ItemStack", OnInventoryItemPutOut);
        }

        // 스토리지에 넣을 때 실행되는 함수
        private void OnInventoryItemPutIn(ItemInfo info, ItemStack stack)
        {
            // Runs for any addition to the storage inventory while the screen is open, whatever
            // its source.
            Debug.Log("넣음 " + info.Item.name);
            _putInCallback?.Invoke();
        }

        // 스토리지에서 뺄 때 실행되는 함수
        private void OnInventoryItemPutOut(ItemInfo info, ItemStack stack)
        {
            // Runs for any addition to the user inventory while the screen is open; this is
            // counted as taking an item out of storage.
            Debug.Log("꺼냄 " + info.Item.name);
            _putOutCallback?.Invoke();
        }

        public void MoveToNextPage()
        {
            // Skips paging when something other than an inventory slot is selected; with nothing
            // selected, it still pages.
            if (EventSystem.current.currentSelectedGameObject != null &&
            !EventSystem.current.currentSelectedGameObject.TryGetComponent<IInventorySlotView>(out _))
            {
                return;
            }
            // False means there is no further page, so the UI stays as it is. When the storage
            // panel has focus, it is focused again after the refresh.
            if (_storageInventoryView.SelectNextItemCollection())
            {
                _storageInventoryView.UpdateUI();
                if (_isCursorFocusedStorageInventory)
                {
                    _storageInventoryView.Focus();
                }
            }
        }

        public void MoveToPreviousPage()
        {
            if (EventSystem.current.currentSelectedGameObject != null &&
            !EventSystem.current.currentSelectedGameObject.TryGetComponent<IInventorySlotView>(out _))
            {
                return;
            }
            // Mirrors MoveToNextPage in the other direction.
            if (_storageInventoryView.SelectPreviousItemCollection())
            {
                _storageInventoryView.UpdateUI();
                if (_isCursorFocusedStorageInventory)
                {
                    _storageInventoryView.Focus();
                }
            }
        }

        public void ChangeFocus()
        {
            if (EventSystem.current.currentSelectedGameObject != null &&
            !EventSystem.current.currentSelectedGameObject.TryGetComponent<IInventorySlotView>(out _))
            {
                return;
            }
            // The panel that loses focus drops to Select mode while the other panel takes focus.
            _isCursorFocusedStorageInventory = !_isCursorFocusedStorageInventory;
            if (_isCursorFocusedStorageInventory)
            {
                _userInventoryView.ChangeControlMode(InventoryViewBase.ControlMode.Select);
                _storageInventoryView.Focus();
                SetFocusOverlay(false);
            }
            else
            {
                _storageInventoryView.ChangeControlMode(InventoryViewBase.ControlMode.Select);
                _userInventoryView.Focus();
                SetFocusOverlay(true);
            }
        }

        private void SetFocusOverlay(bool userInventoryFocused)
        {
            // Both overlays are optional, and each covers the panel without focus. For example,
            // passing true hides the user overlay and shows the storage one.
            if (_userInventoryFocusOverlay)
            {
                _userInventoryFocusOverlay.SetActive(!userInventoryFocused);
            }

            if (_storageInventoryFocusOverlay)
            {
                _storageInventoryFocusOverlay.SetActive(userInventoryFocused);
            }
        }
    }
}
