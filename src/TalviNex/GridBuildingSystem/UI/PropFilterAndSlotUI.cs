/*
 * Drives the filter panel and the prop slot grid of the grid building catalog UI.
 * PropFilterPresenter builds one filter entry per theme used by the assets given to SetUp,
 * remembers their on/off states per UI data type name across disables, sorts them, and passes them
 * to PropFilterView, which slides the panel and feeds PropFilterScrollRect. Each
 * PropFilterContentCell sends submit, move and cancel input back to the presenter, which flips a
 * flag and asks the catalog controller to refresh. PropSlotPresenter relays grid selection and
 * input to a bridge manager. UIController<T> opens and closes only for matching data, tracked by
 * IsOpened.
 */
using System.Linq;
using DG.Tweening;

namespace TalviNex.GridBuildingSystem.UI {
    public class PropFilterPresenter : UnityEngine.MonoBehaviour, IPresenter {
        [UnityEngine.SerializeField]
        private UnityEngine.Events.UnityEvent<bool> _onToggleFilter;
        [UnityEngine.SerializeField]
        private GridBuildingCatalogUI _uiController;
        [UnityEngine.SerializeField]
        private PropFilterView _filterWindow;
        [UnityEngine.SerializeField]
        private PropFilterScrollRect _filterScrollRect;
        [UnityEngine.SerializeField]
        private TalviNex.UI.GridBuildingSystem.Shared.GridBuildingCatalogUISoundEvents _soundEvents;
        /// <summary>
        /// Runtime type name of the uiData last passed to SetUp, used as the key into
        /// _propFilterViewDataDict; it stays null until SetUp runs, so OnDisable saves nothing
        /// before then.
        /// </summary>
        private string _currentDataType;
        private PropFilterViewData[] _propFilterViewDataList;
        /// <summary>
        /// Themes from the last rebuild; SetUp compares against them to decide whether to rebuild,
        /// and ToggleFilterWindow refuses to open while this is null or empty.
        /// </summary>
        private TalviNex.Core.ContentDatabase.GridBuildingThemeInfo[] _cachedActiveThemes;
        /// <summary>
        /// Saved filter arrays per data type name, written in OnDisable and read by SetUp only when
        /// the theme set has changed.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, PropFilterViewData[]> _propFilterViewDataDict = new System.Collections.Generic.Dictionary<string, PropFilterViewData[]>();
        /// <summary>
        /// Reads _propFilterViewDataList, so SetUp must have run first. With no filter on, every id
        /// is returned, meaning nothing is filtered out; otherwise only the ids that are on.
        /// Example: A on and B off gives [A]; both off gives [A, B].
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<string> AvailableThemeGuids {
            get {
                if (_propFilterViewDataList.All(x => !x.IsOn)) {
                    return _propFilterViewDataList.Select(x => x.FilterId).ToArray();
                }
                return _propFilterViewDataList.Where(x => x.IsOn).Select(x => x.FilterId).ToArray();
            }
        }
        /// <summary>
        /// Stores the array reference itself, not a copy, so a later rebuild for the same data type
        /// can restore on states by GUID.
        /// </summary>
        private void OnDisable() {
            if (!string.IsNullOrEmpty(_currentDataType)) {
                _propFilterViewDataDict[_currentDataType] = _propFilterViewDataList;
            }
        }
        /// <summary>
        /// Rebuilds the filter list only when the set of themes used by the assets changes, then
        /// always re-sorts and pushes the list to the view.
        /// </summary>
        public void SetUp(System.Collections.Generic.IList<GridBuildingAsset> gridBuildingAsset, TalviNex.IUIData uiData) {
            TalviNex.Core.ContentDatabase.GridBuildingInfoTableAsset gridBuildingInfoTable = TalviNex.Core.ContentDatabase.ContentDatabaseHandler.GetTable<TalviNex.Core.ContentDatabase.GridBuildingInfoTableAsset>();
            _currentDataType = uiData.GetType().Name;
            TalviNex.Core.ContentDatabase.GridBuildingThemeInfo[] previousThemes = _cachedActiveThemes;
            // Deferred query; the Where below runs Distinct again for each theme it tests.
            System.Collections.Generic.IEnumerable<string> activeThemeGuids = gridBuildingAsset.Select(x => x.ThemeGuid).Distinct();
            // Keeps only themes that at least one asset uses, in the order of the table's
            // ThemeFields values.
            TalviNex.Core.ContentDatabase.GridBuildingThemeInfo[] activeThemes = gridBuildingInfoTable.ThemeFields.Values.Where(x => activeThemeGuids.Contains(x.GUID)).ToArray();
            // SequenceEqual compares element by element in order, so the same themes in a
            // different order also trigger a rebuild. When nothing changed, the current list keeps
            // its on states and selected index.
            if (previousThemes == null || !activeThemes.SequenceEqual(previousThemes)) {
                _cachedActiveThemes = activeThemes;
                // Saved data for this type name carries on states over by GUID; themes not in the
                // saved data start off.
                if (_propFilterViewDataDict.TryGetValue(_currentDataType, out PropFilterViewData[] savedData) && savedData != null) {
                    _propFilterViewDataList = _cachedActiveThemes.Select(x => new PropFilterViewData {
                        FilterId = x.GUID,
                        FilterContent = x.LocalizedName.GetLocalizedString(),
                        IsOn = IsSavedFilterOn(savedData, x.GUID)
                    }).ToArray();
                } else {
                    _propFilterViewDataList = _cachedActiveThemes.Select(x => new PropFilterViewData {
                        FilterId = x.GUID,
                        FilterContent = x.LocalizedName.GetLocalizedString(),
                        IsOn = false
                    }).ToArray();
                }
                // A rebuilt list can put different entries at the old index, so selection restarts
                // at the first entry.
                _filterScrollRect.ResetSelectedIndex();
            }
            // Ascending rarity ratio, with ratios of zero or less moved to the end as
            // float.MaxValue, and ties ordered by display name, case-insensitive in the current
            // culture. Example: ratios 0.3, 0 and 0.1 sort as 0.1, 0.3, then 0.
            System.Array.Sort(_propFilterViewDataList, (x, y) => {
                float xRatio = gridBuildingInfoTable.GetThemeRarityRatio(x.FilterId);
                float yRatio = gridBuildingInfoTable.GetThemeRarityRatio(y.FilterId);
                if (xRatio <= 0f) {
                    xRatio = float.MaxValue;
                }
                if (yRatio <= 0f) {
                    yRatio = float.MaxValue;
                }
                int ratioComparison = xRatio.CompareTo(yRatio);
                if (ratioComparison != 0) {
                    return ratioComparison;
                }
                return string.Compare(x.FilterContent, y.FilterContent, System.StringComparison.CurrentCultureIgnoreCase);
            });
            // The view updates its active icon from these states and hands the list to the scroll
            // rect.
            _filterWindow.SetUp(_propFilterViewDataList);
        }
        /// <summary>
        /// Returns false when the id is absent from the saved data; otherwise returns IsOn of the
        /// first entry with that id.
        /// </summary>
        private static bool IsSavedFilterOn(PropFilterViewData[] savedData, string filterId) {
            if (!savedData.Select(x => x.FilterId).Contains(filterId)) {
                return false;
            }
            return System.Array.Find(savedData, viewData => viewData.FilterId == filterId).IsOn;
        }
        /// <summary>
        /// Does nothing until SetUp has found at least one theme. Otherwise it toggles the view,
        /// then reports the new visibility through _onToggleFilter and plays a sound.
        /// </summary>
        public void ToggleFilterWindow() {
            if (_cachedActiveThemes == null || _cachedActiveThemes.Length == 0) {
                return;
            }
            _filterWindow.Toggle();
            _onToggleFilter.Invoke(_filterWindow.IsShowed);
            _soundEvents.OnToggleFilterWindow();
        }
        /// <summary>
        /// index is a position in the sorted list, as given by the cell's Index. After the flip,
        /// the active icon reflects whether any filter is on, the catalog refreshes and resets its
        /// grid index, and the cells redraw their check icons.
        /// </summary>
        public void ToggleFilterContent(int index) {
            _propFilterViewDataList[index].IsOn = !_propFilterViewDataList[index].IsOn;
            bool anyFilterOn = _propFilterViewDataList.Any(x => x.IsOn);
            _filterWindow.SetFilterActive(anyFilterOn);
            _uiController.Refresh(GridBuildingCatalogUI.RefreshFlag.Refresh | GridBuildingCatalogUI.RefreshFlag.ResetGridIndex);
            _filterScrollRect.RefreshView();
            _soundEvents.OnSelect();
        }
        /// <summary>
        /// Turns every filter off and refreshes without the ResetGridIndex flag. No sound is
        /// played, unlike ToggleFilterContent.
        /// </summary>
        public void ResetFilter() {
            for (int i = 0; i < _propFilterViewDataList.Length; i++) {
                _propFilterViewDataList[i].IsOn = false;
            }
            _filterWindow.SetFilterActive(false);
            _uiController.Refresh(GridBuildingCatalogUI.RefreshFlag.Refresh);
            _filterScrollRect.RefreshView();
        }
        public void MoveFocus(UnityEngine.EventSystems.MoveDirection direction) {
            _filterScrollRect.ScrollTo(direction, 0.12f, EasingCore.Ease.OutQuad);
            _soundEvents.OnMoveCursor();
        }
    }
    /// <summary>
    /// Connects the prop grid to the bridge manager: grid selection changes are re-raised as
    /// OnUpdateSelection, and submit, cancel, move and filter toggles are forwarded to the manager.
    /// </summary>
    public class PropSlotPresenter : UnityEngine.MonoBehaviour, IPresenter, TalviNex.UI.GridBuildingSystem.Shared.IPropSlotPresenter, TalviNex.UI.Core.UVMP.Shared.IBridgePresenter, TalviNex.UI.Core.UVMP.Shared.IPresenter {
        [UnityEngine.SerializeField]
        private GridBuildingCatalogUI _uiController;
        [UnityEngine.SerializeField]
        private PropFilterPresenter _propFilterPresenter;
        [UnityEngine.SerializeField]
        private TalviNex.UI.TabController _mainCategoryTabController;
        [UnityEngine.SerializeField]
        private TalviNex.UI.TabController _subCategoryTabController;
        [UnityEngine.SerializeField]
        private PropGridView _gridView;
        [UnityEngine.SerializeField]
        private TalviNex.EventSystemSelectedObjectTracker _tracker;
        [UnityEngine.SerializeField]
        private TalviNex.UI.GridBuildingSystem.UINavigationCursor _navigationCursor;
        [UnityEngine.SerializeField]
        private TalviNex.UI.GridBuildingSystem.Shared.GridBuildingCatalogUISoundEvents _soundEvents;
        [UnityEngine.SerializeField]
        private TalviNex.UI.GridBuildingSystem.Shared.PropSlotBridgeManager _propSlotBridgeManager;
        [UnityEngine.SerializeField]
        private CatalogCategoryController _categoryController;
        /// <summary>
        /// Set from Model.UIData on each setup; null when the data is another type.
        /// </summary>
        public GridSpace GridSpace { get; private set; }
        /// <summary>
        /// Carries only the grid index; the slot data from the grid view event is dropped.
        /// </summary>
        public event System.Action<int> OnUpdateSelection;
        public void MoveCursorToIndex(int index, bool force = false) {
            _gridView.JumpTo(index, force);
        }
        /// <summary>
        /// Sizes the bridge manager with the number of main category items.
        /// </summary>
        public void Initialize() {
            _propSlotBridgeManager.Initialize(_categoryController.MainCategoryController.ItemCount);
        }
        /// <summary>
        /// The handler is added here and removed in OnDisable, so repeated enable and disable
        /// cycles never subscribe it twice.
        /// </summary>
        public void OnEnable() {
            _gridView.OnUpdateSelection += InvokeOnUpdateSelectionAction;
        }
        public void OnDisable() {
            _gridView.OnUpdateSelection -= InvokeOnUpdateSelectionAction;
            // Every bridge is dropped while disabled; SetUp connects one again.
            _propSlotBridgeManager.DisconnectAllBridges();
        }
        private void InvokeOnUpdateSelectionAction(TalviNex.UI.GridBuildingSystem.Shared.PropSlotData propSlotData, int gridIndex) {
            OnUpdateSelection?.Invoke(gridIndex);
        }
        /// <summary>
        /// Same content update as SetUp, but the bridges are left as they are, and the grid then
        /// validates its selection.
        /// </summary>
        public void SetUpWithOutFocusing(System.Collections.Generic.IList<TalviNex.UI.GridBuildingSystem.Shared.PropSlotData> items, TalviNex.IUIData uiData, bool blockingFocus = false) {
            this.GridSpace = uiData is Model.UIData data ? data.GridSpace : null;
            // Focus blocking holds only during UpdateContents and is cleared right after.
            _gridView.SetBlockingFocus(blockingFocus);
            _gridView.UpdateContents(items);
            _gridView.SetBlockingFocus(false);
            _gridView.ValidateAndJumpToSelection(false);
        }
        public void SetUp(System.Collections.Generic.IList<TalviNex.UI.GridBuildingSystem.Shared.PropSlotData> items, TalviNex.IUIData uiData, bool blockingFocus = false) {
            this.GridSpace = uiData is Model.UIData data ? data.GridSpace : null;
            _gridView.SetBlockingFocus(blockingFocus);
            _gridView.UpdateContents(items);
            _gridView.SetBlockingFocus(false);
            // All bridges are disconnected first, then one is connected for this presenter and the
            // given uiData.
            _propSlotBridgeManager.DisconnectAllBridges();
            _propSlotBridgeManager.ConnectBridge(this, uiData);
        }
        /// <summary>
        /// Forces a jump to the first cell, with focus blocked only if asked, then raises a
        /// selection change event.
        /// </summary>
        public void ResetGridIndex(bool blockingFocus) {
            _gridView.SetBlockingFocus(blockingFocus);
            _gridView.JumpTo(0, true);
            _gridView.SetBlockingFocus(false);
            _tracker.RaiseSelectedGameObjectChangedEvent(true);
        }
        public void OnSubmit(IGridBuildingAsset gridBuildingAsset, bool isDisabled) {
            _propSlotBridgeManager.OnSubmit(gridBuildingAsset, isDisabled);
        }
        /// <summary>
        /// The bridge manager is told of the cancel before the catalog controller closes.
        /// </summary>
        public void OnCancel() {
            _propSlotBridgeManager.OnCancel();
            ((TalviNex.IUIController)_uiController).Close();
        }
        public void OnPropToItem(string propID, int amount) {
            _propSlotBridgeManager.OnPropToItem(propID, amount);
        }
        /// <summary>
        /// Returns false, with itemDefinition null, for a blank id, for an id that PropDatabase has
        /// no IGridBuildingAsset for, and for a prop with no inventory item definition.
        /// </summary>
        public bool TryGetItemDefinition(string propID, out Opsive.UltimateInventorySystem.Core.ItemDefinition itemDefinition) {
            itemDefinition = null;
            if (string.IsNullOrWhiteSpace(propID)) {
                return false;
            }
            if (!PropDatabase.TryGet<IGridBuildingAsset>(propID, out IGridBuildingAsset _)) {
                return false;
            }
            itemDefinition = Opsive.UltimateInventorySystem.Core.InventorySystemManager.GetItemDefinition(propID);
            if (itemDefinition == null) {
                // Only this last case is logged, because the prop exists but has no item
                // definition.
                UnityEngine.Debug.LogError("[GridBuildingCatalogUI] '" + propID + "'에 대응하는 아이템 데이터가 없습니다!");
            }
            return itemDefinition != null;
        }
        public void OnToggleFilter() {
            _propFilterPresenter.ToggleFilterWindow();
        }
        /// <summary>
        /// The navigation cursor is teleported before the tab moves; the sub category move below
        /// follows the same order.
        /// </summary>
        public void OnMainCategoryMove(UnityEngine.EventSystems.MoveDirection direction) {
            _navigationCursor.TeleportCursor();
            _mainCategoryTabController.MoveTab(direction);
            _soundEvents.OnMoveMainCategory();
        }
        public void OnSubCategoryMove(UnityEngine.EventSystems.MoveDirection direction) {
            _navigationCursor.TeleportCursor();
            _subCategoryTabController.MoveTab(direction);
            _soundEvents.OnMoveSubCategory();
        }
        /// <summary>
        /// The bridge manager hears every move, but the sound plays only when the grid reports that
        /// it scrolled.
        /// </summary>
        public void OnMove(UnityEngine.EventSystems.MoveDirection direction) {
            _propSlotBridgeManager.OnMove();
            if (_gridView.ScrollTo(direction, 0.12f, EasingCore.Ease.OutQuad)) {
                _soundEvents.OnMoveCursor();
            }
        }
        /// <summary>
        /// Passes the filter window visibility on to the bridge manager.
        /// </summary>
        public void UnityEvent_OnToggleFilter(bool show) {
            _propSlotBridgeManager.OnToggleFilter(show);
        }
        /// <summary>
        /// These explicit interface members let the bridge manager run and stop coroutines on this
        /// component through the MonoBehaviour methods.
        /// </summary>
        UnityEngine.Coroutine TalviNex.UI.Core.UVMP.Shared.IBridgePresenter.StartCoroutine(System.Collections.IEnumerator routine) {
            return base.StartCoroutine(routine);
        }
        void TalviNex.UI.Core.UVMP.Shared.IBridgePresenter.StopCoroutine(System.Collections.IEnumerator routine) {
            base.StopCoroutine(routine);
        }
        void TalviNex.UI.Core.UVMP.Shared.IBridgePresenter.StopCoroutine(UnityEngine.Coroutine routine) {
            base.StopCoroutine(routine);
        }
        void TalviNex.UI.Core.UVMP.Shared.IBridgePresenter.StopAllCoroutines() {
            base.StopAllCoroutines();
        }
    }
    /// <summary>
    /// Generic base for a UI screen whose data must be of type T; the interface calls check the
    /// data type and IsOpened, then call the protected virtual hooks.
    /// </summary>
    public class UIController<T> : UnityEngine.MonoBehaviour, TalviNex.IUIController where T : TalviNex.IUIData {
        public bool IsOpened { get; protected set; }
        /// <summary>
        /// Ignored while already open. The GameObject is activated before Open(T) runs, and
        /// IsOpened is set only after it returns. Data of another type logs a warning and leaves
        /// the UI closed.
        /// </summary>
        void TalviNex.IUIController.Open(TalviNex.IUIData data) {
            if (IsOpened) {
                return;
            }
            if (data is T typedData) {
                gameObject.SetActive(true);
                Open(typedData);
                IsOpened = true;
                return;
            }
            UnityEngine.Debug.LogWarning(string.Format("[{0}] 들어온 'ui-data: {1}'가 {2}과 일치하지 않아서 UI가 열리지 않았습니다.", "UIController", data.GetType(), typeof(T)));
        }
        /// <summary>
        /// Runs the reverse order of opening: Close() runs while the object is still active, then
        /// the object is deactivated.
        /// </summary>
        void TalviNex.IUIController.Close() {
            if (!IsOpened) {
                return;
            }
            Close();
            gameObject.SetActive(false);
            IsOpened = false;
        }
        /// <summary>
        /// Show and Hide do not check IsOpened.
        /// </summary>
        void TalviNex.IUIController.Show() {
            Show();
        }
        void TalviNex.IUIController.Hide() {
            Hide();
        }
        /// <summary>
        /// Forwards only data of type T, whether or not the UI is open; other types log a warning.
        /// </summary>
        void TalviNex.IUIController.ReceiveExtraData(TalviNex.IUIData extraData) {
            if (extraData is T typedData) {
                ReceiveExtraData(typedData);
                return;
            }
            UnityEngine.Debug.LogWarning(string.Format("[{0}] 들어온 'ui-data: {1}'가 {2}과 일치하지 않습니다.", "UIController", extraData.GetType(), typeof(T)));
        }
        protected virtual void Open(T data) { }
        protected virtual void Close() { }
        protected virtual void Show() { }
        protected virtual void Hide() { }
        protected virtual void ReceiveExtraData(T extraData) { }
        /// <summary>
        /// Initialize runs first, then the object is deactivated, so a controller placed active in
        /// the scene starts closed.
        /// </summary>
        protected virtual void Start() {
            Initialize();
            gameObject.SetActive(false);
        }
        protected virtual void Initialize() { }
    }
    /// <summary>
    /// One row of the filter list. It shows a name and a check icon, and sends its input to the
    /// PropFilterPresenter found among its parents.
    /// </summary>
    public class PropFilterContentCell : FancyScrollView.FancyScrollRectCell<PropFilterViewData, PropFilterContext>, IView<PropFilterPresenter>, IPropFilterToggleHandler, UnityEngine.EventSystems.IEventSystemHandler, IPropFilterResetHandler, UnityEngine.EventSystems.ISubmitHandler, UnityEngine.EventSystems.IMoveHandler, UnityEngine.EventSystems.ICancelHandler {
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject _checkIcon;
        [UnityEngine.SerializeField]
        private TMPro.TextMeshProUGUI _textComponent;
        public PropFilterPresenter Presenter { get; private set; }
        private void Awake() {
            Presenter = GetComponentInParent<PropFilterPresenter>();
        }
        /// <summary>
        /// When this row holds the selected index, it becomes the EventSystem's selected object, so
        /// each redraw after a selection change moves input focus along with it.
        /// </summary>
        public override void UpdateContent(PropFilterViewData itemData) {
            if (Context.SelectedIndex == Index) {
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(gameObject);
            }
            _textComponent.text = itemData.FilterContent;
            _checkIcon.SetActive(itemData.IsOn);
        }
        /// <summary>
        /// The toggle handler and cancel both toggle the filter window, so cancel closes an open
        /// window.
        /// </summary>
        void IPropFilterToggleHandler.OnToggleFilter(UnityEngine.EventSystems.BaseEventData eventData) {
            Presenter.ToggleFilterWindow();
        }
        void IPropFilterResetHandler.OnResetFilter(UnityEngine.EventSystems.BaseEventData eventData) {
            Presenter.ResetFilter();
        }
        void UnityEngine.EventSystems.ISubmitHandler.OnSubmit(UnityEngine.EventSystems.BaseEventData eventData) {
            // Toggles the filter at this row's index, which matches the presenter's sorted list.
            Presenter.ToggleFilterContent(Index);
        }
        void UnityEngine.EventSystems.IMoveHandler.OnMove(UnityEngine.EventSystems.AxisEventData eventData) {
            Presenter.MoveFocus(eventData.moveDir);
        }
        void UnityEngine.EventSystems.ICancelHandler.OnCancel(UnityEngine.EventSystems.BaseEventData eventData) {
            Presenter.ToggleFilterWindow();
        }
    }
    public class PropFilterContext : FancyScrollView.FancyScrollRectContext {
        /// <summary>
        /// -1 means nothing is selected; JumpToLastIndex treats any negative value as 0.
        /// </summary>
        public int SelectedIndex = -1;
    }
    public class PropFilterScrollRect : FancyScrollView.FancyScrollRect<PropFilterViewData, PropFilterContext> {
        [UnityEngine.SerializeField]
        private PropFilterContentCell _cellPrefab;
        [UnityEngine.SerializeField]
        private bool _wrap;
        [UnityEngine.SerializeField]
        private int _maxVisibleItemCount = 9;
        protected override UnityEngine.GameObject CellPrefab {
            get { return _cellPrefab.gameObject; }
        }
        /// <summary>
        /// Row height is read from the prefab's RectTransform height.
        /// </summary>
        protected override float CellSize {
            get { return ((UnityEngine.RectTransform)_cellPrefab.transform).sizeDelta.y; }
        }
        protected override bool Scrollable {
            get { return true; }
        }
        public void UpdateData(System.Collections.Generic.IList<PropFilterViewData> items) {
            UpdateContents(items);
        }
        public void RefreshView() {
            Refresh();
        }
        /// <summary>
        /// Sizes the container to at most _maxVisibleItemCount rows. Example: 5 items, 40 tall rows
        /// and spacing 4 give 5*40 + 4*4 = 216; with 12 items the cap of 9 gives 9*40 + 8*4 = 392.
        /// </summary>
        protected override void Refresh() {
            int visibleCount = UnityEngine.Mathf.Min(ItemsSource.Count, _maxVisibleItemCount);
            UnityEngine.RectTransform container = (UnityEngine.RectTransform)cellContainer;
            UnityEngine.Vector2 size = container.sizeDelta;
            size.y = visibleCount * CellSize + (visibleCount - 1) * spacing;
            container.sizeDelta = size;
            UnityEngine.Vector2 position = container.anchoredPosition;
            // The container moves down by half its height plus 9, so it grows downward as more
            // rows become visible.
            position.y = -9f - size.y / 2f;
            container.anchoredPosition = position;
            base.Refresh();
        }
        /// <summary>
        /// The target index is taken from the current selection, then the scroll animates with the
        /// item centred at alignment 0.5.
        /// </summary>
        public void ScrollTo(UnityEngine.EventSystems.MoveDirection direction, float duration, EasingCore.Ease ease) {
            int index = GetIndexFromDirection(Context.SelectedIndex, direction);
            ScrollTo(index, duration, ease);
        }
        public void ScrollTo(int index, float duration, EasingCore.Ease ease) {
            UpdateSelection(index);
            base.ScrollTo(index, duration, ease, 0.5f, null);
        }
        public void JumpTo(UnityEngine.EventSystems.MoveDirection direction) {
            int index = GetIndexFromDirection(Context.SelectedIndex, direction);
            JumpTo(index);
        }
        /// <summary>
        /// A scroll with zero duration, so the move is immediate.
        /// </summary>
        public void JumpTo(int index) {
            UpdateSelection(index);
            base.ScrollTo(index, 0f, 0.5f, null);
        }
        /// <summary>
        /// Restores the remembered selection, or 0 if there is none. Pass refresh to force a
        /// redraw, because UpdateSelection only redraws when the index changes.
        /// </summary>
        public void JumpToLastIndex(bool refresh = false) {
            JumpTo(Context.SelectedIndex < 0 ? 0 : Context.SelectedIndex);
            if (refresh) {
                Refresh();
            }
        }
        /// <summary>
        /// Sets the index without redrawing; the next JumpTo or Refresh shows it.
        /// </summary>
        public void ResetSelectedIndex() {
            Context.SelectedIndex = 0;
        }
        /// <summary>
        /// Redraws only when the index changes; each redraw re-selects the matching row in
        /// UpdateContent.
        /// </summary>
        private void UpdateSelection(int index) {
            if (Context.SelectedIndex == index) {
                return;
            }
            Context.SelectedIndex = index;
            Refresh();
        }
        /// <summary>
        /// Up moves -1 and Down moves +1; other directions keep the index. Out of range indices
        /// wrap when _wrap is set and are clamped otherwise. Example: with 4 items at index 3, Down
        /// gives 0 with wrap and 3 without.
        /// </summary>
        private int GetIndexFromDirection(int currentIndex, UnityEngine.EventSystems.MoveDirection direction) {
            int AdjustIndex(int index, int min, int max) {
                if (index < min) {
                    return _wrap ? max : min;
                }
                if (index > max) {
                    return _wrap ? min : max;
                }
                return index;
            }
            int offset;
            switch (direction) {
                case UnityEngine.EventSystems.MoveDirection.Up:
                    offset = -1;
                    break;
                case UnityEngine.EventSystems.MoveDirection.Down:
                    offset = 1;
                    break;
                default:
                    offset = 0;
                    break;
            }
            return AdjustIndex(currentIndex + offset, 0, ItemsSource.Count - 1);
        }
    }
    /// <summary>
    /// Slides the filter panel in and out horizontally, hides the prop information panel while the
    /// filter is shown, and toggles an icon that marks when any filter is on.
    /// </summary>
    public class PropFilterView : UnityEngine.MonoBehaviour {
        [UnityEngine.SerializeField]
        private PropFilterScrollRect _scrollRect;
        [UnityEngine.SerializeField]
        private UnityEngine.Canvas _contentView;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject _activeIcon;
        [UnityEngine.SerializeField]
        private UnityEngine.CanvasGroup _PropInformationPanelCanvasGroup;
        [UnityEngine.SerializeField]
        private float _animationTime = 0.2f;
        [UnityEngine.SerializeField]
        private DG.Tweening.Ease _animationEase = DG.Tweening.Ease.Linear;
        public bool IsShowed { get; private set; }
        /// <summary>
        /// The active icon shows when at least one entry is on, then the list is passed to the
        /// scroll rect.
        /// </summary>
        public void SetUp(System.Collections.Generic.IList<PropFilterViewData> dataList) {
            bool anyFilterOn = dataList.Any(x => x.IsOn);
            SetFilterActive(anyFilterOn);
            _scrollRect.UpdateData(dataList);
        }
        public void Toggle() {
            if (!IsShowed) {
                Show();
                return;
            }
            Hide();
        }
        /// <summary>
        /// The information panel becomes transparent, and the last selection is restored and
        /// redrawn before the slide in. DOKill stops any running slide first, and the content
        /// canvas is enabled when the new tween starts.
        /// </summary>
        public void Show() {
            if (IsShowed) {
                return;
            }
            IsShowed = true;
            _PropInformationPanelCanvasGroup.alpha = 0f;
            UnityEngine.RectTransform rectTransform = transform as UnityEngine.RectTransform;
            _scrollRect.JumpToLastIndex(true);
            rectTransform.DOKill();
            rectTransform.DOAnchorPosX(2f, _animationTime)
                .SetEase(_animationEase)
                .OnStart(() => _contentView.enabled = true);
        }
        /// <summary>
        /// The content canvas is disabled only on completion, so it stays drawn while the panel
        /// slides out. A Show that kills this tween skips OnComplete, so the canvas stays enabled.
        /// </summary>
        public void Hide() {
            if (!IsShowed) {
                return;
            }
            IsShowed = false;
            _PropInformationPanelCanvasGroup.alpha = 1f;
            UnityEngine.RectTransform rectTransform = transform as UnityEngine.RectTransform;
            rectTransform.DOKill();
            rectTransform.DOAnchorPosX(rectTransform.sizeDelta.x - 11f, _animationTime)
                .SetEase(_animationEase)
                .OnComplete(() => _contentView.enabled = false);
        }
        public void SetFilterActive(bool value) {
            _activeIcon.SetActive(value);
        }
    }
    /// <summary>
    /// Shared grid cell state: the focus blocking flag and the selected slot data and index, where
    /// -1 means none.
    /// </summary>
    public class PropGridContext : FancyScrollView.FancyGridViewContext {
        public bool BlockingFocus;
        public TalviNex.UI.GridBuildingSystem.Shared.PropSlotData SelectedData;
        public int SelectedIndex = -1;
    }
}
