/*
 * A keyword list built on FancyScrollView. Initialize works out layout numbers into the shared
 * KeywordContext, which every KeywordCell reads to place itself. Data comes from KeywordManager
 * for the configured category; an empty result is replaced by a one-item placeholder with ID -1,
 * which KeywordController refuses to select. The Scroller reports scroll and selection changes
 * back, and selection is kept in Context.SelectedIndex, wrapping at both ends.
 */
using FancyScrollView;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.EventSystems;
using System;
using GameplayIngredients;

namespace TalviNex {
    public class KeywordScrollView : FancyScrollView<KeywordCell.ViewData, KeywordScrollView.KeywordContext> {
        [SerializeField] Scroller scroller = null;
        [SerializeField] GameObject cellPrefab = null;
        [SerializeField] AnimationCurve _positionCurve = new AnimationCurve();
        [SerializeField] float _density = 6f;
        [SerializeField] KeywordCategory _keywordCategory;
        [SerializeField] LocalizedString _categoryName;
        [SerializeField] LocalizedString _nothingKeywordName;

        /// <summary>
        /// One reused array for the placeholder item, rebuilt on each UpdateData so its localized
        /// name stays current.
        /// </summary>
        readonly KeywordCell.ViewData[] _nothingKeywordData = new KeywordCell.ViewData[1];

        Action<int> onSelectionChanged;

        public class KeywordContext {
            public int SelectedIndex;
            public Action<int> OnCellClicked;
            public AnimationCurve PositionCurve;
            public float Density = 4f;
            public float LowerBound;
            public float UpperBound;
            public float Unit;
            public float ChangeSideLowerBound;
            public float ChangeSideUpperBound;
            public int CellSize;
        }

        public LocalizedString CategoryName => _categoryName;
        public KeywordCell.ViewData Selected => ItemsSource[Context.SelectedIndex];
        public int Length => ItemsSource.Count;

        protected override GameObject CellPrefab => cellPrefab;

        /// <summary>
        /// Example: with a border height of 120, half is 60, and Density 6 gives Unit 10. A
        /// cellInterval of 0.2 gives CellSize 5, bounds of ±35 and side-change bounds of ±30. A
        /// cellInterval of 0.25 gives CellSize 4; the even count trims the bounds to ±25 and the
        /// side-change bounds to ±20.
        /// </summary>
        protected override void Initialize() {
            base.Initialize();

            Context.PositionCurve = _positionCurve;
            Context.Density = _density;

            scroller.OnValueChanged(UpdatePosition);
            scroller.OnSelectionChanged(UpdateSelection);

            // Needs a ViewportBorder on a parent object.
            var height = GetComponentInParent<ViewportBorder>().BorderTransform.rect.height * 0.5f;

            Context.CellSize = Mathf.CeilToInt(1 / cellInterval);
            Context.Unit = height * 1.0f / Context.Density;
            Context.LowerBound = Context.Unit * (-1 * Context.CellSize * 0.5f - 1);
            Context.UpperBound = Context.Unit * (+1 * Context.CellSize * 0.5f + 1);

            if (Context.CellSize % 2 == 0) {
                Context.LowerBound += Context.Unit * 0.5f;
                Context.UpperBound -= Context.Unit * 0.5f;
            }

            Context.ChangeSideLowerBound = Context.LowerBound + Context.Unit * 0.5f;
            Context.ChangeSideUpperBound = Context.UpperBound - Context.Unit * 0.5f;
        }

        /// <summary>
        /// A repeat of the current index is ignored, so cells are refreshed and the callback fires
        /// only on a real change.
        /// </summary>
        void UpdateSelection(int index) {
            if (Context.SelectedIndex == index) {
                return;
            }

            Context.SelectedIndex = index;
            Refresh();
            onSelectionChanged?.Invoke(index);
        }

        /// <summary>
        /// Keeps the old selection where it can. For example, index 4 with a new list of 2 items
        /// becomes 1.
        /// </summary>
        public void UpdateData(string actorName) {
            var result = Manager.Get<KeywordManager>().GetKeywordViewDataList(_keywordCategory, actorName);

            _nothingKeywordData[0] = new KeywordCell.ViewData(-1, _nothingKeywordName.GetLocalizedString(), null, actorName);

            if (result == null || result.Count <= 0) {
                result = _nothingKeywordData;
            }

            Context.SelectedIndex = Mathf.Clamp(Context.SelectedIndex, 0, result.Count - 1);
            UpdateContents(result);
            scroller.SetTotalCount(result.Count);
        }

        public void OnSelectionChanged(Action<int> callback) {
            onSelectionChanged = callback;
        }

        /// <summary>
        /// newIndex always differs from SelectedIndex, so this returns true. Running past the end
        /// wraps in SelectCell.
        /// </summary>
        public bool SelectNextCell() {

            var newIndex = Context.SelectedIndex + 1;
            if (Context.SelectedIndex == newIndex) {
                return false;
            }

            SelectCell(newIndex);
            return true;
        }

        public bool SelectPrevCell() {

            var newIndex = Context.SelectedIndex - 1;
            if (Context.SelectedIndex == newIndex) {
                return false;
            }

            SelectCell(newIndex);
            return true;
        }

        /// <summary>
        /// Wraps by item count. With 3 items, 3 becomes 0 and -1 becomes 2. The selection updates
        /// at once, and the scroll animates over 0.35 seconds.
        /// </summary>
        public void SelectCell(int index) {
            index = (int)Mathf.Repeat(index, ItemsSource.Count);
            UpdateSelection(index);
            scroller.ScrollTo(index, 0.35f);
        }
    }
}
