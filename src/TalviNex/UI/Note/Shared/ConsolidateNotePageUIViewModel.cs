using System;
using TalviNex.UI.ConsolidateInfoUI.Shared;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex.UI.Note.Shared
{
    /// <summary>
    /// Base for a category page of the notebook (cats, fish, ...). Showing and hiding go through the canvas
    /// group and the page's own input context; while shown the page takes the input of its context.
    /// </summary>
    public abstract class ConsolidateNotePageUIViewModel : UIViewModel<PageUIView>, IConsolidatePresenter
    {
        /// <summary>
        /// The notebook's categories, in the order of its category bar.
        /// </summary>
        public enum CategoryPage
        {
            Cat,
            Fishing,
        }

        public event Action<CategoryPage> RequestUpdateCategoryItem;

        [SerializeField] private CategoryPage _page;
        [SerializeField] private LocalizedString _titleText;
        [SerializeField] private CanvasGroup _canvasGroupView;
        [SerializeField] protected PassiveInputContextUIView _passiveInputContextUIView;

        public CategoryPage Page => _page;
        public string Title => _titleText == null || _titleText.IsEmpty ? string.Empty : _titleText.GetLocalizedString();
        public abstract bool IsUnlocked { get; }
        public abstract bool IsDirty { get; }

        /// <summary>
        /// The entry to show first, given by the notebook when it opens on this page (e.g. a cat's ID).
        /// </summary>
        protected string RequestedListItemID { get; private set; }

        public void Open()
        {
            if (_view)
                _view.Open();
            Show(null, true);
        }

        public void Close()
        {
            Hide();
            if (_view)
                _view.Close();
        }

        public void Show(string listItemID = null, bool withoutNotify = false)
        {
            RequestedListItemID = listItemID;
            if (_canvasGroupView)
            {
                _canvasGroupView.interactable = true;
                _canvasGroupView.alpha = 1f;
            }
            if (_passiveInputContextUIView)
                _passiveInputContextUIView.Activate();

            View_OnShow();
        }

        public void Hide()
        {
            if (_canvasGroupView)
            {
                _canvasGroupView.interactable = false;
                _canvasGroupView.alpha = 0f;
            }
            if (_passiveInputContextUIView)
                _passiveInputContextUIView.Deactivate();

            View_OnHide();
            UpdateCategoryItemView();
        }

        public void UpdateCategoryItemView() => RequestUpdateCategoryItem?.Invoke(_page);

        protected virtual void View_OnShow()
        {
        }

        protected virtual void View_OnHide()
        {
        }
    }
}
