/*
 * Holds the notebook's category pages in a serialized list and registers itself with
 * ConsolidateUIManager under the Note ID for as long as the object lives. SetCurrentPage stores
 * the wanted category and entry. If the view is closed, it opens the view, and View_OnOpen opens
 * every page before calling ShowCurrentPage; otherwise it shows the page at once. ShowCurrentPage
 * falls back to the first unlocked page when the stored one is missing or locked, hides every
 * other page and hands the pending entry over once.
 */
using System.Collections.Generic;
using System.Linq;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Note.Shared;
using TalviNex.UI.Note.Views;
using UnityEngine;

namespace TalviNex.UI.Note.ViewModels
{
    /// <summary>
    /// The notebook: one category page at a time. SetCurrentPage opens it (when closed) on a category and,
    /// optionally, one of its entries.
    /// </summary>
    public class NotePageUIViewModel : PageUIViewModel<NotePageUIView>, IConsolidateUIController
    {
        [SerializeField] private List<ConsolidateNotePageUIViewModel> _pages = new List<ConsolidateNotePageUIViewModel>();

        private ConsolidateNotePageUIViewModel.CategoryPage _currentPage;
        /// <summary>
        /// Entry to focus on the next ShowCurrentPage; it is cleared after one use, so later page
        /// changes don't jump to it again.
        /// </summary>
        private string _pendingListItemID;

        /// <summary>
        /// Unlocked while any of its categories is; has news while an unlocked category has.
        /// </summary>
        public bool IsUnlocked => _pages.Any(x => x && x.IsUnlocked);
        public bool IsDirty => _pages.Any(x => x && x.IsUnlocked && x.IsDirty);

        protected override void Awake()
        {
            base.Awake();
            ConsolidateUIManager.Register(nameof(ConsolidateUIManager.ConsolidateUIID.Note), this);
        }

        private void OnDestroy()
        {
            ConsolidateUIManager.Unregister(nameof(ConsolidateUIManager.ConsolidateUIID.Note), this);
        }

        public ConsolidateNotePageUIViewModel.CategoryPage CurrentPage => _currentPage;

        private ConsolidateNotePageUIViewModel GetPage(ConsolidateNotePageUIViewModel.CategoryPage page) =>
            _pages.FirstOrDefault(x => x && x.Page == page);

        public void SetCurrentPage(ConsolidateNotePageUIViewModel.CategoryPage page, string listItemID = null)
        {
            var target = GetPage(page);
            // A missing or locked category is ignored, and the current page and pending entry stay
            // unchanged.
            if (!target || !target.IsUnlocked)
                return;

            _currentPage = page;
            _pendingListItemID = listItemID;
            if (_view && !_view.IsOpened)
            {
                _view.Open();
                // The stored page and entry wait for View_OnOpen, which calls ShowCurrentPage
                // after opening every page.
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
            // The double modulo keeps the index in range for negative steps: with 3 unlocked
            // pages, index 0 and direction -1 give ((-1 % 3) + 3) % 3 = 2, the last page. If the
            // current page is not unlocked, FindIndex gives -1, so direction 1 picks page 0.
            SetCurrentPage(unlocked[((index + direction) % unlocked.Count + unlocked.Count) % unlocked.Count].Page);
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
            var current = GetPage(_currentPage);
            if (!current || !current.IsUnlocked)
                current = _pages.FirstOrDefault(x => x && x.IsUnlocked);
            if (!current)
                return;

            // Keeps _currentPage equal to the page actually shown, so ChangePage steps from there.
            _currentPage = current.Page;
            foreach (var page in _pages)
            {
                if (page && page != current)
                    page.Hide();
            }

            current.Show(_pendingListItemID);
            // Cleared so that later page changes don't reopen this entry.
            _pendingListItemID = null;
        }
    }
}
