/*
 * Builds the main and sub category tab lists from GridBuildingInfoTableAsset and drives two
 * TabControllers with them. Each list starts with an "all" entry whose GUID is the empty string.
 * Initialize must run before SetUp or any tab change, because it fills _mainCategoryData,
 * _subCategoryData and the per-main saved sub index that the handlers read. A main tab change
 * rebuilds the sub tabs and restores the sub index last chosen under that main. A sub tab change
 * raises OnCategoryChanged with both GUIDs, centres the chosen tab and saves its index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TalviNex.Core.ContentDatabase;
using TalviNex.UI;

namespace TalviNex.GridBuildingSystem.UI
{
    public class CatalogCategoryController : MonoBehaviour
    {
        /// <summary>
        /// Returns the GUID at the selected main index, or empty before Initialize or with nothing
        /// selected. Index 0 is the "all" entry, whose GUID is also empty, so callers cannot tell
        /// it from no selection.
        /// </summary>
        public string CurrentMainCategoryGuid
        {
            get
            {
                if (_mainCategoryData != null && _mainCategoryController.SelectedIndex >= 0)
                {
                    return _mainCategoryData[_mainCategoryController.SelectedIndex].Guid;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Looks up the sub list by the current main GUID, so the "all" main (empty key) still
        /// finds its one-entry list. Example: with main index 2 and sub index 0 selected, this
        /// gives the empty GUID of that main's leading "all" sub entry.
        /// </summary>
        public string CurrentSubCategoryGuid
        {
            get
            {
                if (_subCategoryData.TryGetValue(CurrentMainCategoryGuid, out var value) && _subCategoryController.SelectedIndex >= 0)
                {
                    return value[_subCategoryController.SelectedIndex].Guid;
                }
                return string.Empty;
            }
        }

        public TabController MainCategoryController => _mainCategoryController;
        public TabController SubCategoryController => _subCategoryController;

        /// <summary>
        /// Only OnSubCategoryChanged raises it; main tab changes reach listeners only through the
        /// sub tab change that follows.
        /// </summary>
        public event OnCategoryChangedCallback OnCategoryChanged;

        /// <summary>
        /// Pairs a main category GUID with the view data given to the main TabController;
        /// IsDisabled starts false and SetUp recomputes it.
        /// </summary>
        private class MainCategory
        {
            public readonly string Guid;
            public readonly MainCategoryTabView.Data MainCategoryViewData;

            public MainCategory(string guid, Sprite selected, Sprite deselected, Sprite disabled)
            {
                Guid = guid;
                MainCategoryViewData = new()
                {
                    Selected = selected,
                    Deselected = deselected,
                    Disabled = disabled,
                    IsDisabled = false,
                };
            }
        }

        /// <summary>
        /// Pairs a sub category GUID with its tab view data; IsDisabled is recomputed on each main
        /// tab change.
        /// </summary>
        private class SubCategory
        {
            public readonly string Guid;
            public readonly SubCategoryTabView.Data SubCategoryViewData;

            public SubCategory(string id, Sprite icon)
            {
                Guid = id;
                SubCategoryViewData = new()
                {
                    Icon = icon,
                    IsDisabled = false
                };
            }
        }

        [SerializeField]
        private TabController _mainCategoryController = default;

        [SerializeField]
        private TabController _subCategoryController = default;

        [SerializeField]
        private ScrollRect _subCategoryScrollRect = default;

        [SerializeField]
        private GameObject[] _subCategoryArrows = default;

        [SerializeField]
        private RectTransform _subCategoryFrame = default;

        [SerializeField]
        private RectTransform _subCategoryContainer = default;

        /// <summary>
        /// Index-aligned with the main tab items: element 0 is the "all" entry, followed by the
        /// table's main categories in table order.
        /// </summary>
        private MainCategory[] _mainCategoryData;
        /// <summary>
        /// Keyed by main GUID, including the empty key for the "all" main; every array begins with
        /// an "all" sub entry, so no list is empty.
        /// </summary>
        private Dictionary<string, SubCategory[]> _subCategoryData = new();

        /// <summary>
        /// One AxisEventData shared by both Move methods; each call only overwrites moveDir.
        /// </summary>
        private AxisEventData _cachedEventData;

        /// <summary>
        /// Last sub index chosen per main tab index, sized once to the main tab count.
        /// OnSubCategoryChanged writes it and OnMainCategoryChanged reads it by main index.
        /// </summary>
        private int[] _savedSubCategoryIndex;

        /// <summary>
        /// Assigned in SetUp; the disabled checks call Contains on it, so they rely on SetUp having
        /// run first.
        /// </summary>
        private IList<string> _disabledSubCategoryGUIDs;

        /// <summary> 主分類與次分類選單初始化。 </summary>
        public void Initialize()
        {
            // Bound to the EventSystem that is current at this call; the Move methods reuse it
            // afterwards.
            _cachedEventData = new(EventSystem.current);

            // Removing before adding keeps a single subscription when Initialize runs more than
            // once.
            _mainCategoryController.OnTabChanged -= OnMainCategoryChanged;
            _mainCategoryController.OnTabChanged += OnMainCategoryChanged;

            _subCategoryController.OnTabChanged -= OnSubCategoryChanged;
            _subCategoryController.OnTabChanged += OnSubCategoryChanged;

            var tableAsset = ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>();

            var totalSelectSprite = tableAsset.MainCategoryIcon_TotalSelected;
            var totalDeselectSprite = tableAsset.MainCategoryIcon_TotalDeselected;
            var totalDisabledSprite = tableAsset.MainCategoryIcon_TotalDisabled;

            // Prepend puts the "all" entry, with an empty GUID and the table's Total icons, at
            // index 0.
            _mainCategoryData = tableAsset.MainCategories
                .Select(x => new MainCategory(x.GUID, x.Icon_Selected, x.Icon_Deselected, x.Icon_Disabled))
                .Prepend(new(string.Empty, totalSelectSprite, totalDeselectSprite, totalDisabledSprite))
                .ToArray();

            var tabData = _mainCategoryData.Select(x => x.MainCategoryViewData);

            // Pushes the main tab views while keeping whatever index is already selected.
            _mainCategoryController.UpdateItems(tabData, _mainCategoryController.SelectedIndex, false);


            foreach (var main in _mainCategoryData)
            {
                // The "all" main gets no table subs; every other main gets the subs whose
                // MainCategoryGUID matches, in table order. Example: mains A, B and subs a1(A),
                // b1(B), a2(A) give "" → [all], A → [all, a1, a2], B → [all, b1].
                var subs = string.IsNullOrEmpty(main.Guid)
                    ? Enumerable.Empty<SubCategory>()
                    : tableAsset.SubCategories
                    .Where(x => x.MainCategoryGUID == main.Guid)
                    .Select(x => new SubCategory(x.GUID, x.Icon));

                var totalIcon = ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>().SubCategoryIcon_Total;

                subs = subs.Prepend(new(string.Empty, totalIcon));

                // Indexer assignment replaces an existing entry, so repeated Initialize calls rebuild
                // the sub lists; main GUIDs must be unique and distinct from the empty string.
                _subCategoryData[main.Guid] = subs.ToArray();
            }

            // Allocated only on the first call, so later Initialize calls keep the saved sub
            // indices.
            if (_savedSubCategoryIndex == null)
            {
                _savedSubCategoryIndex = new int[MainCategoryController.ItemCount];
            }
        }

        /// <summary> 分類控制的 UI 流程。 </summary>
        public void SetUp(IList<string> disabledSubCategoryGUIDs)
        {
            // A null argument becomes an empty list, so nothing is disabled and the Contains calls
            // stay valid.
            _disabledSubCategoryGUIDs = disabledSubCategoryGUIDs ?? new List<string>();

            // Lazy Select: IsMainCategoryDisabled runs when UpdateItems enumerates the sequence.
            var tabData = _mainCategoryData.Select(x =>
            {
                var itemData = x.MainCategoryViewData;
                itemData.IsDisabled = IsMainCategoryDisabled(x.Guid);
                return itemData;
            });
            _mainCategoryController.UpdateItems(tabData, _mainCategoryController.SelectedIndex, false);

            // Re-applies the current main index after the disabled flags have been refreshed.
            _mainCategoryController.SetTabIndex(_mainCategoryController.SelectedIndex, true);
        }

        /// <summary>
        /// ExecuteEvents only reaches components on the selected object that implement
        /// IMainCategoryMoveHandler; other objects ignore the call.
        /// </summary>
        public void MoveMainCategory(MoveDirection direction)
        {
            _cachedEventData.moveDir = direction;

            ExecuteEvents.Execute<IMainCategoryMoveHandler>(
                EventSystem.current.currentSelectedGameObject,
                _cachedEventData,
                (handler, e) => handler.OnMove(e as AxisEventData));
        }

        /// <summary>
        /// A separate handler interface lets the same selected object react differently to main and
        /// sub moves.
        /// </summary>
        public void MoveSubCategory(MoveDirection direction)
        {
            _cachedEventData.moveDir = direction;

            ExecuteEvents.Execute<ISubCategoryMoveHandler>(
                EventSystem.current.currentSelectedGameObject,
                _cachedEventData,
                (handler, e) => handler.OnMove(e as AxisEventData));
        }

        private void OnMainCategoryChanged(int previous, int next)
        {
            var mainCategoryGuid = CurrentMainCategoryGuid;
            // An unknown main GUID leaves the sub tabs and arrows unchanged.
            if (!_subCategoryData.TryGetValue(mainCategoryGuid, out var subCategoryData))
            {
                return;
            }

            var tabData = subCategoryData.Select(x =>
            {
                var itemData = x.SubCategoryViewData;
                itemData.IsDisabled = IsSubCategoryDisabled(mainCategoryGuid, x.Guid);
                return itemData;
            });
            // The saved index is read by the handler's next argument, while the GUID above comes
            // from SelectedIndex, so both are expected to point at the same main tab.
            _subCategoryController.UpdateItems(tabData, _savedSubCategoryIndex[next], true);

            // Arrows show only when the sub tab container is wider than its visible frame.
            // Example: a 600-wide frame with an 800-wide container turns them on.
            var active = _subCategoryFrame.rect.width < _subCategoryContainer.rect.width;
            foreach (var arrow in _subCategoryArrows)
            {
                arrow.SetActive(active);
            }
        }

        private void OnSubCategoryChanged(int previous, int next)
        {
            // Listeners are notified before the scroll and before the index is saved.
            OnCategoryChanged?.Invoke(CurrentMainCategoryGuid, CurrentSubCategoryGuid);

            var content = _subCategoryController.Content;

            // Skips scrolling for -1 (no selection) or an index past the last child.
            if (next >= 0 && next <= content.childCount - 1)
            {
                _subCategoryScrollRect.ScrollToCenter(content.GetChild(next) as RectTransform, RectTransform.Axis.Horizontal);
            }

            // Saved under the current main index so OnMainCategoryChanged can restore it when that
            // main is selected again.
            _savedSubCategoryIndex[MainCategoryController.SelectedIndex] = next;
        }

        /// <summary>
        /// The "all" main is never disabled, and an unknown GUID is not either. Otherwise every
        /// real sub must be disabled; a main with only its "all" entry passes All trivially and is
        /// disabled. Example: [all, a1] with a1 disabled → true.
        /// </summary>
        private bool IsMainCategoryDisabled(string mainGUID)
        {
            if (string.IsNullOrEmpty(mainGUID)) 
                return false;

            if (_subCategoryData.TryGetValue(mainGUID, out var subCategoryViewData))
            {
                return subCategoryViewData.All(x => 
                    string.IsNullOrEmpty(x.Guid) || _disabledSubCategoryGUIDs.Contains(x.Guid));
            }
            return false;
        }

        /// <summary>
        /// The "all" sub is disabled when its main has at least one real sub and all real subs are
        /// disabled; Length &gt; 1 excludes lists holding only "all". Example: [all, a1, a2] with
        /// {a1, a2} disabled disables "all", while {a1} alone leaves "all" enabled. Otherwise the
        /// result is a plain Contains on the given GUID.
        /// </summary>
        private bool IsSubCategoryDisabled(string mainGUID, string subGUID)
        {
            if (string.IsNullOrEmpty(subGUID) &&
                _subCategoryData.TryGetValue(mainGUID, out var subCategoryViewData) &&
                subCategoryViewData.Length > 1 &&
                subCategoryViewData.All(x =>
                    string.IsNullOrEmpty(x.Guid) || _disabledSubCategoryGUIDs.Contains(x.Guid)))
            {
                return true;
            }
            return _disabledSubCategoryGUIDs.Contains(subGUID);
        }

        /// <summary>
        /// An empty string in either argument stands for the "all" entry at that level.
        /// </summary>
        public delegate void OnCategoryChangedCallback(string mainCategoryGuid, string subCategoryGuid);
    }
}
