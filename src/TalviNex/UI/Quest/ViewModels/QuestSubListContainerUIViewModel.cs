/*
 * Keeps the chapter's rows in _viewModels and relays their events. OnItemAdded records a row and
 * subscribes to its four events, OnItemRemoved undoes both, and each handler re-raises the row's
 * event on the container unchanged.
 */
using System;
using System.Collections.Generic;
using TalviNex.UI.Core.UVMP.Components;

namespace TalviNex.UI.Quest.ViewModels
{
    /// <summary>
    /// The quests under one chapter of the main quest list; their rows' select, deselect, submit and track
    /// toggle are raised as the list's own events.
    /// </summary>
    public class QuestSubListContainerUIViewModel : ListContainerUIViewModel<QuestSubListContainerItemModel, QuestSubListContainerItemUIViewModel>
    {
        /// <summary>
        /// Rows are kept in the order the base class adds them; removing one leaves the others'
        /// order as it was.
        /// </summary>
        private readonly List<QuestSubListContainerItemUIViewModel> _viewModels = new List<QuestSubListContainerItemUIViewModel>();

        public event Action<ItemSelectedArgs> OnSelect;
        public event Action OnDeselect;
        public event Action OnSubmit;
        public event Action OnToggle;

        /// <summary>
        /// The rows in the order of the data.
        /// </summary>
        public IReadOnlyList<QuestSubListContainerItemUIViewModel> ViewModels => _viewModels;

        protected override void OnUpdateData()
        {
        }

        protected override void OnItemAdded(QuestSubListContainerItemUIViewModel itemViewModel)
        {
            _viewModels.Add(itemViewModel);
            itemViewModel.OnSelect += Item_OnSelect;
            itemViewModel.OnDeselect += Item_OnDeselect;
            itemViewModel.OnSubmit += Item_OnSubmit;
            itemViewModel.OnToggle += Item_OnToggle;
        }

        protected override void OnItemRemoved(QuestSubListContainerItemUIViewModel itemViewModel)
        {
            // Both steps undo OnItemAdded, so a removed row drops out of ViewModels and no longer
            // raises this list's events.
            _viewModels.Remove(itemViewModel);
            itemViewModel.OnSelect -= Item_OnSelect;
            itemViewModel.OnDeselect -= Item_OnDeselect;
            itemViewModel.OnSubmit -= Item_OnSubmit;
            itemViewModel.OnToggle -= Item_OnToggle;
        }

        /// <summary>
        /// The args pass through as received; with no listener the null-conditional call does
        /// nothing.
        /// </summary>
        private void Item_OnSelect(ItemSelectedArgs args) => OnSelect?.Invoke(args);
        private void Item_OnDeselect() => OnDeselect?.Invoke();
        private void Item_OnSubmit() => OnSubmit?.Invoke();
        private void Item_OnToggle() => OnToggle?.Invoke();
    }
}
