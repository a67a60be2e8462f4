/*
 * Acts as a grid cell that passes the grid's calls (initialize, visibility, content, position) on
 * to the handlers its owner binds with BindEvents. Selection is not pushed to the cell. Each
 * LateUpdate compares the context's selected index with the cell's Index and raises select or
 * deselect only when that result changes. UpdateContent also sets the CanvasGroup's alpha, which
 * hides padding cells beyond the real item count.
 */
using FancyScrollView;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.UI.Core.UVMP.Components.FancyScrollView
{
    /// <summary>
    /// A grid cell; the grid counterpart of FancyScrollItemUIView. It relays the grid's lifecycle calls to the
    /// handlers its view model binds, and from LateUpdate raises select and deselect by comparing the context's
    /// selected index with its own Index.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class FancyGridItemUIView : FancyGridViewCell<int, FancyGridUIViewContext>
    {
        event UnityAction<FancyGridItemUIView> _onInitialized;
        event UnityAction<FancyGridItemUIView> _onVisible;
        event UnityAction<FancyGridItemUIView> _onInvisible;
        event UnityAction<FancyGridItemUIView> _onUpdateContent;
        event UnityAction<FancyGridItemUIView, float> _onUpdatePosition;
        event UnityAction<FancyGridItemUIView> _onSelect;
        event UnityAction<FancyGridItemUIView> _onDeselect;

        /// <summary>
        /// The selection state seen in the last LateUpdate, so select and deselect fire only on a
        /// change.
        /// </summary>
        bool _isSelected;

        public RectTransform RectTransform { get; protected set; }
        public CanvasGroup CanvasGroup { get; protected set; }

        internal FancyGridUIViewContext GetContext() => Context;

        /// <summary>
        /// Handlers are added, never replaced. Binding the same delegates twice makes each fire
        /// twice, and UnbindEvents must be given the same delegate instances to remove them.
        /// </summary>
        public void BindEvents(UnityAction<FancyGridItemUIView> onInitialize, UnityAction<FancyGridItemUIView> onVisible,
            UnityAction<FancyGridItemUIView> onInvisible, UnityAction<FancyGridItemUIView> onUpdateContent,
            UnityAction<FancyGridItemUIView, float> onUpdatePosition, UnityAction<FancyGridItemUIView> onSelect,
            UnityAction<FancyGridItemUIView> onDeselect)
        {
            _onInitialized += onInitialize;
            _onVisible += onVisible;
            _onInvisible += onInvisible;
            _onUpdateContent += onUpdateContent;
            _onUpdatePosition += onUpdatePosition;
            _onSelect += onSelect;
            _onDeselect += onDeselect;
        }

        public void UnbindEvents(UnityAction<FancyGridItemUIView> onInitialize, UnityAction<FancyGridItemUIView> onVisible,
            UnityAction<FancyGridItemUIView> onInvisible, UnityAction<FancyGridItemUIView> onUpdateContent,
            UnityAction<FancyGridItemUIView, float> onUpdatePosition, UnityAction<FancyGridItemUIView> onSelect,
            UnityAction<FancyGridItemUIView> onDeselect)
        {
            _onInitialized -= onInitialize;
            _onVisible -= onVisible;
            _onInvisible -= onInvisible;
            _onUpdateContent -= onUpdateContent;
            _onUpdatePosition -= onUpdatePosition;
            _onSelect -= onSelect;
            _onDeselect -= onDeselect;
        }

        protected virtual void Awake()
        {
            // RequireComponent ensures the CanvasGroup exists. RectTransform is null if the cell's
            // transform is not a RectTransform.
            CanvasGroup = GetComponent<CanvasGroup>();
            RectTransform = transform as RectTransform;
        }

        protected virtual void LateUpdate()
        {
            if (Context == null)
                return;

            // Say the context is selected at index 3. Cell 3 raises select once and then stays
            // quiet. When the index moves to 4, cell 3 raises deselect and cell 4 raises select,
            // each in its own LateUpdate.
            var currentSelect = Context.IsSelected && Context.SelectedIndex == Index;
            if (_isSelected != currentSelect)
            {
                _isSelected = currentSelect;
                if (currentSelect) _onSelect?.Invoke(this);
                else _onDeselect?.Invoke(this);
            }

            // While selected, the cursor follows the cell as it scrolls.
            if (currentSelect && Context.GridView && RectTransform)
                Context.GridView.OnUpdateSelectionCursorPosition(RectTransform);
        }

        /// <summary>
        /// A disabled cell gets no LateUpdate, so a selected cell raises deselect here. Otherwise
        /// its handlers would keep the selected state for a cell that is hidden.
        /// </summary>
        void OnDisable()
        {
            if (_isSelected)
            {
                _isSelected = false;
                _onDeselect?.Invoke(this);
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            // The handlers run only after the base initialization has finished.
            _onInitialized?.Invoke(this);
        }

        public override void SetVisible(bool visibility)
        {
            base.SetVisible(visibility);
            if (visibility) _onVisible?.Invoke(this);
            else _onInvisible?.Invoke(this);
        }

        public override void UpdateContent(int itemData)
        {
            _onUpdateContent?.Invoke(this);

            // Padding slots past the real data are hidden by alpha only, unless empty slots are shown.
            if (CanvasGroup)
                CanvasGroup.alpha = Context == null || Context.ShowEmptySlot || Index < Context.ItemCount ? 1 : 0;
        }

        public override void UpdatePosition(float position)
        {
            // The handlers see the new position before the base class applies it.
            _onUpdatePosition?.Invoke(this, position);
            base.UpdatePosition(position);
        }
    }
}
