/*
 * Bridges the grid-building catalog's prop slot grid to placement and inventory logic. OnConnect
 * takes the prop inventory and grid space from UIData, subscribes to the grid view's selection
 * changes and restores the cursor position saved for the current main and sub category tab pair.
 * Submitting a slot either runs a prop select command on the grid cursor or toggles a grid space
 * material, spending and returning counts in the prop inventory. OnPropToItem turns props back
 * into player inventory items, checking free space before removing anything. Initialize must run
 * before OnConnect, because saving and restoring grid positions both index into the array it
 * creates.
 */
using System.Collections.Generic;
using TalviNex.Core;
using TalviNex.GridBuildingSystem;
using TalviNex.GridBuildingSystem.UI;
using TalviNex.GridBuildingSystem.UI.Model;
using TalviNex.UI;
using TalviNex.UI.GridBuildingSystem.Shared;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace TalviNex
{
    public class GridBuildingCatalogPropSlotSystemBridge : PropSlotSystemBridge
    {
        [SerializeField] private GridBuildingCatalogUI _uiController;
        [SerializeField] private TabController _mainCategoryTabController;
        [SerializeField] private TabController _subCategoryTabController;
        [SerializeField] private PropGridView _gridView;
        [SerializeField] private EventSystemSelectedObjectTracker _tracker;
        [SerializeField] private GridBuildingCatalogUISystemMessages _systemMessages;
        [SerializeField] private GridBuildingCatalogUISoundEvents _soundEvents;
        private GridSpace _gridSpace;
        private PropDataInventory _propInventory;

        public override string RequiredDataTypeName => "UIData";
        
        private IUIData _cachedUIData;
        
        /// <summary>
        /// Saved grid position per main category, then per sub category. Initialize sizes the outer
        /// array, and SetGridIndex creates each inner array on first visit with one entry per sub
        /// category tab. Unvisited entries stay 0, so the first visit jumps to slot 0.
        /// </summary>
        private int[][] _savedSlotGridViewIndex;
        /// <summary>
        /// Most recent selection from any category, used by OnToggleFilter to put the cursor back
        /// after the filter closes.
        /// </summary>
        private int _lastGridIndex;

        public override void Refresh()
        {
            // To do nothing
        }

        protected override void OnConnect(IUIData viewData)
        {
            // Any other data type leaves the bridge unconnected, with no subscription and no
            // cached inventory or grid space.
            if(viewData is not UIData uiData)
            {
                return;
            }

            // Each selection change in the grid view is recorded for the currently selected tab
            // pair; OnDisconnect removes this handler.
            _gridView.OnUpdateSelection += SaveCurrentGridIndex;

            _propInventory = uiData.Inventory;
            _gridSpace = uiData.GridSpace;
            _cachedUIData = uiData;
            
            // Runs after the fields are cached, so the saved position for the current tabs is
            // reapplied on every connect.
            SetGridIndex();
        }

        private void SaveCurrentGridIndex(PropSlotData propSlotData, int gridIndex)
        {
            var mainCategoryIndex = _mainCategoryTabController.SelectedIndex;
            var subCategoryIndex = _subCategoryTabController.SelectedIndex;

            _savedSlotGridViewIndex[mainCategoryIndex][subCategoryIndex] = gridIndex;
            _lastGridIndex = gridIndex;
        }

        private void SetGridIndex()
        {
            var mainCategoryIndex = _mainCategoryTabController.SelectedIndex;
            var subCategoryIndex = _subCategoryTabController.SelectedIndex;
            
            // Creates the row for this main category on its first visit, sized to the sub category
            // tab count at that moment.
            _savedSlotGridViewIndex[mainCategoryIndex] ??= new int[_subCategoryTabController.ItemCount];
            var savedIndex = _savedSlotGridViewIndex[mainCategoryIndex][subCategoryIndex];
            
            _gridView.JumpTo(savedIndex, true);
            
            _tracker.RaiseSelectedGameObjectChangedEvent(true);
        }

        protected override void OnDisconnect()
        {
            _gridView.OnUpdateSelection -= SaveCurrentGridIndex;
        }

        public override void Initialize(int mainCategoryItemCount)
        {
            _savedSlotGridViewIndex = new int[mainCategoryItemCount][];
        }
        
        public override void OnMove()
        {
            // To do nothing
        }

        public override void OnSubmit(IGridBuildingAsset gridBuildingAsset, bool isDisabled)
        {
            // Without a grid space from OnConnect nothing happens, not even the select sound.
            if (!_gridSpace) return;

            // A disabled category only shows a message and returns before the sound plays.
            if (isDisabled)
            {
                _systemMessages.NotifySystemMessage_NotAvailableCategory();
                return;
            }

            // Other asset types fall through to the sound with no other effect. The sound also
            // plays when a local handler below only shows a failure message, because their return
            // leaves just the local function.
            switch (gridBuildingAsset)
            {
                case PropData propData:
                    OnPropDataSelect(propData);
                    break;
                case GridSpaceMaterial gridSpaceMaterial:
                    OnGridSpaceMaterialSelect(gridSpaceMaterial);
                    // Only the material branch asks the catalog UI to refresh here.
                    _uiController.Refresh(GridBuildingCatalogUI.RefreshFlag.Refresh);
                    break;
            }

            _soundEvents.OnSelect();
            return;

            void OnPropDataSelect(PropData propData)
            {
                if (_gridSpace.CanSelect(propData))
                {
                    // The command carries the inventory, the asset, the cursor and the cached UI
                    // data. A false result from ExecuteCommand is reported to the player as a zero
                    // prop count.
                    var command = new PropSelectCommand(_propInventory, propData, _gridSpace.GridCursor, _cachedUIData);

                    if (!_gridSpace.GridCursor.ExecuteCommand(command))
                    {
                        _systemMessages.NotifySystemMessage_ZeroPropCount();
                        return;
                    }
                }
                else
                {
                    _systemMessages.NotifySystemMessage_NotAvailableProp();
                }
            }

            void OnGridSpaceMaterialSelect(GridSpaceMaterial gridSpaceMaterial)
            {
                // Selecting the material already in use toggles it off: its use goes back to the
                // inventory and that material type reverts to its default.
                if (!_gridSpace.IsAlreadyUsingSameGridSpaceMaterial(gridSpaceMaterial))
                {
                    // One use is taken before the material is applied. If SetGridSpaceMaterial
                    // returns the material it replaced, that material's use is given back. So
                    // swapping A for B restores A's count and lowers B's by one.
                    if (_propInventory.Use(gridSpaceMaterial.ID))
                    {
                        if (_gridSpace.SetGridSpaceMaterial(gridSpaceMaterial) is GridSpaceMaterial prevMaterial)
                        {
                            _propInventory.Return(prevMaterial.ID);
                        }
                    }
                    else
                    {
                        _systemMessages.NotifySystemMessage_ZeroPropCount();
                    }
                }
                else
                {
                    _propInventory.Return(gridSpaceMaterial.ID);
                    _gridSpace.SetGridSpaceMaterialDefault(gridSpaceMaterial.Type);
                }
            }
        }
        
        public override void OnCancel()
        {
            // To do nothing
        }

        public override void OnPropToItem(string propID, int amount)
        {
            // Stops silently when the ID is blank or unknown to PropDatabase, and after an error
            // log when no item definition matches.
            if (!TryGetItemDefinition(propID, out ItemDefinition itemDefinition)) return;

            Inventory inventory = InventorySystemManager.GetInventoryIdentifier(InventoryUtility.INVENTORY_ID_PLAYER).Inventory;
            ItemInfo itemInfo = new ItemInfo(itemDefinition, amount);
            
            // Free space is checked before any prop is removed, so a full player inventory leaves
            // the prop count unchanged. For example, asking for 5 when only 3 fit fails here.
            if (InventoryUtility.CanAddItem(inventory, itemInfo) < amount)
            {
                Debug.Log($"[GridBuildingCatalogUI] 인벤토리 공간이 부족하여 '{propID}' 프롭을 아이템화 할 수 없습니다.");
                _systemMessages.NotifySystemMessage_FailurePropToItemByNotEnoughInventory();
                return;
            }

            // A false result from Remove is reported as too few props, and nothing is added to the
            // player inventory.
            if (!_propInventory.Remove(propID, amount))
            {
                Debug.Log($"[GridBuildingCatalogUI] PropDataInventory에 있는 '{propID}' 프롭 개수가 부족하여 아이템화 할 수 없습니다.");
                _systemMessages.NotifySystemMessage_FailurePropToItemByZeroPropCount();
                return;
            }
            
            InventoryUtility.AddItem(inventory, itemInfo, notification: InventoryUtility.NotificationType.Default);
            
            _uiController.Refresh(GridBuildingCatalogUI.RefreshFlag.Refresh);
            
            Debug.Log($"[GridBuildingCatalogUI] PropDataInventory에 있는 '{propID}' 프롭을 {amount}개 아이템화 했습니다.");

            // The display name comes from the predefined inventory rule and is used only in the
            // success message.
            string itemName = Core.ContentDatabase.InventoryPredefinedRule.Default.GetItemName(itemDefinition);
            _systemMessages.NotifySystemMessage_SuccessPropToItem(itemName);
            _soundEvents.OnPropToItem();
        }

        private bool TryGetItemDefinition(string propID, out ItemDefinition itemDefinition)
        {
            itemDefinition = null;

            if (string.IsNullOrWhiteSpace(propID)) return false;
            if (!PropDatabase.TryGet(propID, out IGridBuildingAsset _)) return false;

            // The item definition is looked up with the same ID string as the prop.
            itemDefinition = InventorySystemManager.GetItemDefinition(propID);
            if (!itemDefinition)
            {
                Debug.LogError($"[GridBuildingCatalogUI] '{propID}'에 대응하는 아이템 데이터가 없습니다!");
            }

            // Returned through the Unity object bool conversion, so a missing definition yields
            // false.
            return itemDefinition;
        }

        public override void OnToggleFilter(bool show)
        {
            // Closing the filter returns the grid cursor to the last recorded selection; opening
            // it changes nothing here.
            if (!show)
            {
                _gridView.JumpTo(_lastGridIndex, true);
            }
        }
    }
}
