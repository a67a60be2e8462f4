/*
 * Runs the catalog page: Initialize prepares the category controller and slot presenter, Open
 * switches the input map to UI.GridBuildingCatalog, hides the HUD, subscribes to category changes
 * and connects bridges, and Close undoes these. Category changes are forwarded with the filter
 * presenter's available theme GUIDs. Refresh requests build up as flags and are handled together
 * once per frame in LateUpdate. The remaining methods pass data to the presenters and expose this
 * component's coroutine methods through IBridgePresenter.
 */
using FancyScrollView;
using NaughtyAttributes;
using TalviNex.UI.GridBuildingSystem.Shared;
using TalviNex.UI.Core.UVMP.Shared;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using TalviNex.Core.ContentDatabase;
using UnityEngine.InputSystem;
using DG.Tweening;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Storage;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.UI.Core.UVMP.Shared;

namespace TalviNex.GridBuildingSystem.UI
{
    /// <summary>
    /// 原來的家具選單。
    /// </summary>
    public class GridBuildingCatalogUI : UIController<IUIData>, IGridBuildingCatalogPageUIBridgePresenter
    {
        /// <summary>
        /// Bits combined by Refresh; a value of 0 means no work is pending.
        /// </summary>
        [Flags]
        public enum RefreshFlag
        {
            Refresh = 1 << 1,
            ResetGridIndex = 1 << 2,
        }

        [SerializeField]
        private CatalogCategoryController _categoryController;

        [SerializeField]
        private PropFilterPresenter _propFilterPresenter;

        [SerializeField]
        private PropSlotPresenter _propSlotPresenter;

        [SerializeField]
        private GridBuildingCatalogUISoundEvents _soundEvents;

        [SerializeField]
        private GameObject _filterKeyGuideGroup;

        [SerializeField]
        private GridBuildingCatalogPageUIBridgeManager _bridgeManager;

        /// <summary>
        /// Arguments are the main GUID, the sub GUID and the theme GUIDs read from the filter
        /// presenter when the event is raised.
        /// </summary>
        public event Action<string, string, IReadOnlyList<string>> OnCategoryChangedAction;

        /// <summary>
        /// Data from the most recent Open; SetUpPropFilterPresenter passes it on.
        /// </summary>
        private IUIData _uiData;

        /// <summary>
        /// Flags pending for the next LateUpdate.
        /// </summary>
        private RefreshFlag _refreshDirty;

        /// <summary> 初始化 UI 與變數等等操作。 </summary>
        protected override void Initialize()
        {
            // SetUpCategoryController calls SetUp, which reads the category data built here, so
            // this must come first.
            _categoryController.Initialize();

            _propSlotPresenter.Initialize();
        }

        protected override void Open(IUIData data)
        {
            IsOpened = true;

            _uiData = data;

            // Close switches back to the previous action map, so Open and Close are expected to
            // alternate.
            GameInputManager.SwitchCurrentActionMapWithBinding("UI.GridBuildingCatalog", true);

            HUDVisibilityController.Hide(HUDType.All);

            // Paired with the removal in Close; a second Open without a Close would add the
            // handler twice.
            _categoryController.OnCategoryChanged += InvokeOnCategoryChangedAction;

            _bridgeManager.ConnectBridge(this, data);

            _soundEvents.OnOpenClose();

            _bridgeManager.ShowKeyGuide(true);
        }

        protected override void Close()
        {
            _soundEvents.OnOpenClose();

            HUDVisibilityController.Show(HUDType.All);

            _bridgeManager.DisconnectAllBridges();

            _categoryController.OnCategoryChanged -= InvokeOnCategoryChangedAction;

            GameInputManager.SwitchCurrentActionMapToPreviousActionMap();

            IsOpened = false;

            _bridgeManager.ShowKeyGuide(false);
        }

        private void InvokeOnCategoryChangedAction(string mainCategoryGuid, string subCategoryGuid)
        {
            // Theme GUIDs are read at the moment of the change, not cached.
            OnCategoryChangedAction?.Invoke(mainCategoryGuid, subCategoryGuid, _propFilterPresenter.AvailableThemeGuids);
        }

        /// <summary> 重整請求。預設為所有物件重繪與重整。 </summary>
        public void Refresh(RefreshFlag flag = RefreshFlag.Refresh)
        {
            // ORs the flags, so several requests in one frame merge into a single pass. Example:
            // Refresh(ResetGridIndex) followed by Refresh() sets both bits, and the next
            // LateUpdate does one reset and one refresh.
            _refreshDirty |= flag;
        }

        /// <summary> Unity 生命週期之遊戲畫面的更新。 </summary>
        private void LateUpdate()
        {
            if (_refreshDirty != 0)
            {
                // Within one pass the grid index reset runs before the bridge refresh.
                if (_refreshDirty.HasFlag(RefreshFlag.ResetGridIndex))
                {
                    _propSlotPresenter.ResetGridIndex(false);
                }

                if (_refreshDirty.HasFlag(RefreshFlag.Refresh))
                {
                    // GUIDs are read when the pass runs, not when the refresh was requested.
                    var categoryGuid = _categoryController.CurrentMainCategoryGuid;
                    var subCategoryGuid = _categoryController.CurrentSubCategoryGuid;

                    _bridgeManager.Refresh(categoryGuid, subCategoryGuid, _propFilterPresenter.AvailableThemeGuids);
                }

                // Clearing after both steps also drops any flag set while they ran.
                _refreshDirty = 0;
            }
        }

        public void UnityEvent_OnToggleFilter(bool show)
        {
            // Showing the filter hides the default key guide and shows the filter guide group;
            // hiding the filter does the reverse.
            ActiveDefaultKeyGuide(!show);

            _filterKeyGuideGroup.SetActive(show);
        }

        public void ActiveDefaultKeyGuide(bool show)
        {
            _bridgeManager.ShowKeyGuide(show);
        }

        /// <summary> 標籤選單的設置。 </summary>
        public void SetUpPropFilterPresenter(GridBuildingAsset[] gridBuildingAssets)
        {
            // ToArray hands the presenter a new array rather than the caller's.
            _propFilterPresenter.SetUp(gridBuildingAssets.ToArray(), _uiData);
        }

        public void SetUpPropSlotPresenterWithOutConnectBridge(IList<PropSlotData> items, IUIData uiData, bool blockingFocus = false)
        {
            _propSlotPresenter.SetUpWithOutFocusing(items, uiData, blockingFocus);
        }

        public void SetUpPropSlotPresenter(IList<PropSlotData> items, IUIData uiData, bool blockingFocus = false)
        {
            _propSlotPresenter.SetUp(items, uiData, blockingFocus);
        }

        /// <summary> 主、次分類選單讀取。 </summary>
        public void SetUpCategoryController(IList<string> disabledSubCategoryGUIDs)
        {
            _categoryController.SetUp(disabledSubCategoryGUIDs);
        }

        #region Coroutine Management
        /// <summary>
        /// Explicit IBridgePresenter members forward to this MonoBehaviour, so bridge coroutines
        /// run on this component.
        /// </summary>
        Coroutine IBridgePresenter.StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }

        void IBridgePresenter.StopCoroutine(IEnumerator routine)
        {
            StopCoroutine(routine);
        }

        void IBridgePresenter.StopCoroutine(Coroutine routine)
        {
            StopCoroutine(routine);
        }

        void IBridgePresenter.StopAllCoroutines()
        {
            StopAllCoroutines();
        }
        #endregion

    }
}
