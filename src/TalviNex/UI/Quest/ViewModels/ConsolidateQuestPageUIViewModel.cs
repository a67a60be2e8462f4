/*
 * Base class for one category page of the consolidated quest screen. Open and Close wrap the page
 * view's own open and close around Show and Hide. Show and Hide switch a CanvasGroup's alpha and
 * interactivity, then call the View_OnShow or View_OnHide hook that subclasses override. Hide also
 * raises RequestUpdateCategoryItem with this page's type so listeners can refresh that category's
 * entry.
 */
using System;
using TalviNex.UI.ConsolidateInfoUI.Shared;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace TalviNex.UI.Quest.ViewModels
{
    public abstract class ConsolidateQuestPageUIViewModel : UIViewModel<PageUIView>, IConsolidatePresenter
    {
        public event Action<CategoryPageType> RequestUpdateCategoryItem;

        [SerializeField] private CanvasGroup _canvasGroupView;
        public abstract LocalizedString TitleText { get; }
        /// <summary>
        /// Returns an empty string when no localized title is assigned, instead of trying to look
        /// one up.
        /// </summary>
        public string Title => TitleText.IsEmpty == false ? TitleText.GetLocalizedString() : string.Empty;
        public abstract bool IsUnlocked { get; }
        public abstract bool IsDirty { get; }
        public abstract CategoryPageType Page { get; }

        public void Open()
        {
            _view.Open();
            // Open passes withoutNotify true, so subclasses can skip heavy refresh work when the
            // page first opens.
            Show(null, true);
        }

        public void Close()
        {
            // Hide runs first, so the page's hook and the category update fire before the view
            // closes.
            Hide();
            _view.Close();
        }

        public void Show(string listItemID = null, bool withoutNotify = false)
        {
            _canvasGroupView.interactable = true;
            _canvasGroupView.alpha = 1f;

            View_OnShow(listItemID, withoutNotify);
        }

        public void Hide()
        {
            _canvasGroupView.interactable = false;
            _canvasGroupView.alpha = 0f;
            View_OnHide();

            // This runs after the subclass hook, so the category entry reflects any state the hook
            // changed.
            UpdateCategoryItemView();
        }

        protected virtual void View_OnHide()
        {
        }

        protected virtual void View_OnShow(string listItemID = null, bool withoutNotify = false)
        {
        }

        public void UpdateCategoryItemView()
        {
            RequestUpdateCategoryItem?.Invoke(Page);
        }

        public enum CategoryPageType
        {
            Main,
            People,
            Side,
            Keyword
        }
    }
}
