/*
 * Connects the collectibles-crafting catalogue's prop-slot grid to the crafting system. It
 * remembers the cursor's grid index for each main/sub tab pair and restores it on connect. It
 * passes the recipe of the slot under the cursor to the crafting manager. On submit it opens the
 * ingredient delivery UI with callbacks that either return to the catalogue or forward exit and
 * success to the shared UI data. Initialize has to run before OnConnect, because SetGridIndex
 * indexes the array that Initialize allocates.
 */
using NaughtyAttributes;
using TalviNex.Core.CollectiblesCraftingSystem;
using TalviNex.Core.ContentDatabase;
using TalviNex.UI.GridBuildingSystem.Shared;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.GridBuildingSystem;
using UnityEngine;

namespace TalviNex.UI.CollectiblesCraftingUI
{
    public class CollectiblesCraftingPropSlotSystemBridge : PropSlotSystemBridge
    {
        // Editor
        [SerializeField] private TabController _mainCategoryTabController;
        [SerializeField] private TabController _subCategoryTabController;
        [SerializeField] private EventSystemSelectedObjectTracker _tracker;
        [SerializeField] private GridBuildingCatalogUISoundEvents _soundEvents;

        [SerializeField] private UnityEngine.Localization.LocalizedString _blockCraftingLocalizedString;

        // Non-Editor
        public override string RequiredDataTypeName => "CollectiblesCraftingUIData";
        /// <summary>
        /// Saved cursor positions, indexed by main tab, then sub tab, holding a grid index.
        /// Initialize allocates the outer array. Each inner row is created on first visit, sized to
        /// the sub tab count at that moment.
        /// </summary>
        private int[][] _savedSlotGridViewIndex;
        /// <summary>
        /// Latest index reported by UIContext's selection updates. OnMove and OnToggleFilter both
        /// read it.
        /// </summary>
        private int _lastGridIndex;

        private CollectiblesCraftingUIData _uiData;

        /// <summary>
        /// NaughtyAttributes shows this as an inspector button.
        /// </summary>
        [Button]
        private void RemoveRecord()
        {
            CollectiblesCraftingSystemManager.RemoveRecord();
        }

        public override void Refresh()
        {
        }

        protected override void OnConnect(IUIData viewData)
        {
            // Any other data type returns before the subscription, so no positions are saved for
            // it.
            if (viewData is CollectiblesCraftingUIData data)
            {
                _uiData = data;
            }
            else return;

            // OnDisconnect removes this handler.
            UIContext.OnUpdateSelection += SaveCurrentGridIndex;
            SetGridIndex();
        }

        /// <summary>
        /// Stores the index under the current tab pair. For example, main tab 1, sub tab 2 and grid
        /// index 5 set [1][2] to 5.
        /// </summary>
        private void SaveCurrentGridIndex(int gridIndex)
        {
            int mainCategorySelectedTabIndex = _mainCategoryTabController.SelectedIndex;
            int subCategorySelectedTabIndex = _subCategoryTabController.SelectedIndex;
            _savedSlotGridViewIndex[mainCategorySelectedTabIndex][subCategorySelectedTabIndex] = gridIndex;
            _lastGridIndex = gridIndex;
        }

        private void SetGridIndex()
        {
            int mainCategorySelectedTabIndex = _mainCategoryTabController.SelectedIndex;
            int subCategorySelectedTabIndex = _subCategoryTabController.SelectedIndex;
            // A row created here is all zeros, so a tab pair that was never visited restores the
            // first slot.
            _savedSlotGridViewIndex[mainCategorySelectedTabIndex] ??= new int[_subCategoryTabController.ItemCount];
            int gridIndex = _savedSlotGridViewIndex[mainCategorySelectedTabIndex][subCategorySelectedTabIndex];
            UIContext.MoveCursorToIndex(gridIndex, true);
            // Raises the tracker's event so listeners react to the restored cursor.
            _tracker.RaiseSelectedGameObjectChangedEvent(true);
        }

        protected override void OnDisconnect()
        {
            UIContext.OnUpdateSelection -= SaveCurrentGridIndex;
        }

        public override void Initialize(int mainCategoryItemCount)
        {
            _savedSlotGridViewIndex = new int[mainCategoryItemCount][];
        }

        /// <summary>
        /// The empty padding slots that the page bridge appends are null entries, so landing on one
        /// records nothing.
        /// </summary>
        public override void OnMove()
        {
            if (_uiData.PropSlotDatas[_lastGridIndex] == null)
            {
                return;
            }

            ItemDefinition itemDefinition = InventorySystemManager.GetItemDefinition(_uiData.PropSlotDatas[_lastGridIndex].GridBuildingAsset.ID);

            // A slot whose item has no recipe records nothing.
            if (!ContentDatabaseHandler.GetTable<CollectiblesCraftingRecipeDataTableAsset>().TryGetRecipe(itemDefinition, out CollectiblesCraftingRecipeData recipe))
            {
                return;
            }
            CollectiblesCraftingSystemManager.AddUpdatedRegisteredRecipe(recipe.Key);
        }

        /// <summary>
        /// The select sound plays before either check, so it sounds even when crafting is blocked.
        /// </summary>
        public override void OnSubmit(IGridBuildingAsset gridBuildingAsset, bool isDisabled)
        {
            _soundEvents.OnSelect();
            // While prop crafting is locked, the player gets a high-priority localized system
            // message and no UI opens.
            if (!CollectiblesCraftingSystemManager.IsGridBuildingPropCraftUnlocked)
            {
                NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.High, new SystemMessageFormat(_blockCraftingLocalizedString.GetLocalizedString()));
                return;
            }

            ItemDefinition itemDefinition = InventorySystemManager.GetItemDefinition(gridBuildingAsset.ID);
            if (!ContentDatabaseHandler.GetTable<CollectiblesCraftingRecipeDataTableAsset>().TryGetRecipe(itemDefinition, out CollectiblesCraftingRecipeData recipe))
            {
                Debug.LogError($"[{typeof(CollectiblesCraftingPropSlotSystemBridge)}] {gridBuildingAsset.ID}에 대한 레시피가 존재하지 않습니다.");
                return;
            }

            // The HUD is hidden before the delivery UI opens on the DefaultUI root.
            HUDVisibilityController.Hide(HUDType.All);
            // OpenLastUICallback reopens GridCatalogUI with the same _uiData, so the slot list and
            // callbacks carry over. PropSlotData is the entry whose asset is this same asset
            // reference.
            UIManager.GetRootUI("DefaultUI").Open("NewDelivery", new CollectiblesIngredientDeliverySystemBridgeData()
            {
                RecipeData = recipe,
                OpenLastUICallback = () => { UIManager.GetRootUI("DefaultUI").Open("GridCatalogUI", _uiData); },
                ExitCallback = () => { _uiData.ExitCallback.Invoke(); },
                SuccessCallback = (string outputItemName) => { _uiData.SuccessCallback.Invoke(outputItemName); },
                PropSlotData = _uiData.PropSlotDatas.Find(x => x.GridBuildingAsset == (GridBuildingAsset)gridBuildingAsset)
            });

        }

        public override void OnCancel()
        {
            // With no exit callback set, cancelling does nothing.
            _uiData.ExitCallback?.Invoke();
        }

        public override void OnPropToItem(string propID, int amount)
        {
        }

        public override void OnToggleFilter(bool show)
        {
            if (!show)
            {
                // When the filter closes, the cursor goes back to the last selected slot.
                UIContext.MoveCursorToIndex(_lastGridIndex, true);
            }
        }
    }
}
