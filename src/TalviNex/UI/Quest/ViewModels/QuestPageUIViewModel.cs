using System.Collections.Generic;
using System.Linq;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Quest.Views;
using UnityEngine;

namespace TalviNex.UI.Quest.ViewModels
{
    /// <summary>
    /// The journal page: one category page at a time (main, people, side quests, keywords). Opening shows the
    /// page chosen last; SetCurrentPage switches to a category, optionally on one of its entries.
    /// </summary>
    public class QuestPageUIViewModel : PageUIViewModel<QuestPageUIView>, IConsolidateUIController
    {
        [SerializeField] private List<ConsolidateQuestPageUIViewModel> _pages = new List<ConsolidateQuestPageUIViewModel>();

        private ConsolidateQuestPageUIViewModel.CategoryPageType _currentPage;
        private string _pendingListItemID;

        /// <summary>
        /// Unlocked while any of its categories is; has news while an unlocked category has.
        /// </summary>
        public bool IsUnlocked => _pages.Any(x => x && x.IsUnlocked);
        public bool IsDirty => _pages.Any(x => x && x.IsUnlocked && x.IsDirty);

        protected override void Awake()
        {
            base.Awake();
            ConsolidateUIManager.Register(nameof(ConsolidateUIManager.ConsolidateUIID.Quest), this);
        }

        private void OnDestroy()
        {
            ConsolidateUIManager.Unregister(nameof(ConsolidateUIManager.ConsolidateUIID.Quest), this);
        }

        public ConsolidateQuestPageUIViewModel.CategoryPageType CurrentPage => _currentPage;

        private ConsolidateQuestPageUIViewModel GetPage(ConsolidateQuestPageUIViewModel.CategoryPageType page) =>
            _pages.FirstOrDefault(x => x && x.Page == page);

        /// <summary>
        /// Shows the category (when it is unlocked) and hides the others; with the journal closed it is opened on it.
        /// </summary>
        public void SetCurrentPage(ConsolidateQuestPageUIViewModel.CategoryPageType page, string listItemID = null)
        {
            var target = GetPage(page);
            if (!target || !target.IsUnlocked)
                return;

            _currentPage = page;
            _pendingListItemID = listItemID;
            if (_view && !_view.IsOpened)
            {
                _view.Open();
                return;
            }

            ShowCurrentPage();
        }

        /// <summary>
        /// Moves to the next (or previous) unlocked category, wrapping around.
        /// </summary>
        public void ChangePage(int direction)
        {
            var unlocked = _pages.Where(x => x && x.IsUnlocked).ToList();
            if (unlocked.Count == 0)
                return;

            var index = unlocked.FindIndex(x => x.Page == _currentPage);
            var next = unlocked[((index + direction) % unlocked.Count + unlocked.Count) % unlocked.Count];
            SetCurrentPage(next.Page);
        }

        /// <summary>
        /// Lets every category refresh its item on the category bar (read and new marks).
        /// </summary>
        public void UpdateCategoryItemViews()
        {
            foreach (var page in _pages)
            {
                if (page)
                    page.UpdateCategoryItemView();
            }
        }

        protected override void View_OnOpen(IUIData viewData = null)
        {
            foreach (var page in _pages)
            {
                if (page)
                    page.Open();
            }

            ShowCurrentPage();
        }

        protected override void View_OnClose(PageUIView sender)
        {
            foreach (var page in _pages)
            {
                if (page)
                    page.Close();
            }
        }

        private void ShowCurrentPage()
        {
            var current = GetPage(_currentPage) ?? _pages.FirstOrDefault(x => x && x.IsUnlocked);
            if (!current)
                return;

            _currentPage = current.Page;
            foreach (var page in _pages)
            {
                if (page && page != current)
                    page.Hide();
            }

            current.Show(_pendingListItemID);
            _pendingListItemID = null;
            UpdateCategoryItemViews();
        }
    }
}
