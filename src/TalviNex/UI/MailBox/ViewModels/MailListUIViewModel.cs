/*
 * Builds a scrolling mail list from MailBoxData's normal and migration mails, filtered by category
 * and sorted, and fills each visible cell with a mail and its catalog asset. _modelList holds the
 * current ordered pointers. Each pointer records the mail's index within its own source list and
 * whether it is a migration mail, which is what the MailBoxData calls take. QueueDiscardMail marks
 * pointers for removal, and a later BindViews applies the marks through SyncMailList when the list
 * is kept. Moving and submitting mark mails checked or read through MailBoxData, then refresh the
 * view.
 */
using System.Collections.Generic;
using System.Linq;
using TalviNex.MailSystem;
using TalviNex.MailSystem.ModelSchema;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.FancyScrollView;
using TalviNex.UI.Core.UVMP.Shared.FancyScrollView;
using TalviNex.UI.MailBox.Views;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace TalviNex.UI.MailBox.ViewModels
{
    /// <summary>
    /// Mail List UI View
    /// </summary>
    public class MailListUIViewModel : FancyScrollUIViewModel<IMailListItemPresenter>,
                                       IMailListPresenter
    {
        #region Fields

        /// <summary>
        /// Cell indexes, SelectedIndex and ItemCount refer to positions in this list, not to
        /// MailBoxData indexes.
        /// </summary>
        private List<MailModelPointer> _modelList = new List<MailModelPointer>();
        /// <summary>
        /// Set by QueueDiscardMail and consumed by BindViews, which then runs SyncMailList once.
        /// </summary>
        private bool _discardMailQueued;
        /// <summary>
        /// Starts as the first enum member, Unread, until a category is loaded.
        /// </summary>
        private MailListCategoryType _currentCategory;

        [SerializeField] private MailListPageUIView _parentView;

        [SerializeField] private GameObject _emptyContentView;
        [SerializeField] private CanvasGroup _alphaTransitionView;
        #endregion

        #region Properties

        public override int ItemCount => _modelList?.Count ?? 0;
        #endregion

        #region Methods
        #region BindViews methods

        protected override void BindViews()
        {
            base.BindViews();

            // When the list is kept across contexts, it is loaded only if empty and is resynced
            // only when discards are pending. Otherwise it is rebuilt for the current category,
            // keeping the current index.
            if (MailBoxPageUIView.MaintainListForFollowContext)
            {
                if (_modelList.Count == 0)
                {
                    LoadMailList(_currentCategory);
                }

                if (_discardMailQueued == true)
                {
                    _discardMailQueued = false;
                    SyncMailList();
                }
            }
            else
            {
                LoadMailList(_currentCategory, true);
            }
        }
        #endregion
        #region Mail Database
        
        protected override void UnbindViews()
        {
            base.UnbindViews();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            UnloadMailList();
        }

        public void QueueDiscardMail(int dataIndex, bool isMigration)
        {
            // Matches on both index and flag because the two source lists number from zero
            // independently, so index 3 can exist in each.
            MailModelPointer _modelPendingForDeletion = _modelList.FirstOrDefault(model => model.DataIndex == dataIndex && model.IsMigration == isMigration);
            if (_modelPendingForDeletion != null)
            {
                _modelPendingForDeletion.IsDiscarded = true;
                _discardMailQueued = true;
            }
        }
        #endregion
        public void OnCategoryChanged(CategoryUIView sender, int categoryIndex)
        {
            // Relies on category indexes following the enum order: 0 Unread, 1 Parcel, 2 Archive,
            // 3 All.
            MailListCategoryType targetCategory = (MailListCategoryType)categoryIndex;

            if (_currentCategory == targetCategory)
            {
                return;
            }

            LoadMailList(targetCategory);
        }

        /// <summary>
        /// Load Mail Category
        /// </summary>
        public void LoadMailList(MailListCategoryType category, bool keepCurrentIndex = false)
        {
            _currentCategory = category;
            // Clearing first means a null query, which happens when no MailBoxData instance
            // exists, leaves an empty list, and the empty-content view then shows.
            _modelList.Clear();
            var fetchedPointerModels = QueryMailByCategory(category);
            if (fetchedPointerModels != null)
            {
                _modelList.AddRange(fetchedPointerModels);
            }
            RefreshViewData(keepCurrentIndex, true);
        }


        private void SyncMailList()
        {
            // Fresh snapshots of both source lists, used to find where each kept mail now sits
            // after removals shifted positions.
            var fetchedActiveMailDatas = MailBoxData.NormalMails
                                                    .Select((mail, index) => new MailModelPointer(index, mail))
                                                    .ToList();

            var fetchedMigrationMailDatas = MailBoxData.MigrationMails
                                                       .Select((mail, index) => new MailModelPointer(index, mail, true))
                                                       .ToList();

            // Walks backwards so that RemoveAt does not shift entries still to be visited.
            for (int i = _modelList.Count - 1; i >= 0; i--)
            {
                var pointer = _modelList[i];

                if (pointer.IsDiscarded == true)
                {
                    _modelList.RemoveAt(i);
                    continue;
                }

                if (pointer.IsMigration)
                {
                    // Matches by model reference. For example, if normal mail 2 was removed, the
                    // mail formerly at 4 is found at 3, and its DataIndex becomes 3.
                    pointer.DataIndex = fetchedMigrationMailDatas.FindIndex(fetchedPointer => fetchedPointer.Model == pointer.Model);
                }
                else
                {
                    pointer.DataIndex = fetchedActiveMailDatas.FindIndex(fetchedPointer => fetchedPointer.Model == pointer.Model);
                }

                // FindIndex gives -1 when the mail is no longer in its source list, so the pointer
                // is dropped.
                if (pointer.DataIndex == -1)
                {
                    _modelList.RemoveAt(i);
                }
            }

            RefreshViewData(true);
        }

        private IEnumerable<MailModelPointer> QueryMailByCategory(MailListCategoryType category)
        {
            if (!MailBoxData.Instance)
            {
                return null;
            }

            // Indexes are taken before sorting and filtering, so each pointer keeps its position
            // in its own source list.
            var activeMails = MailBoxData.NormalMails
                                         .Select((mail, index) => new MailModelPointer(index, mail))
                                           ;
            var migrationMails = MailBoxData.MigrationMails
                                            .Select((mail, index) => new MailModelPointer(index, mail, true))
                                              ;

            // Mails received today come first, then migration before normal mails (a descending
            // bool puts true first), then higher source index first. The query is lazy and runs
            // when AddRange enumerates it.
            var query = activeMails
                       .Concat(migrationMails)
                       .OrderByDescending(pointer => pointer.Model.State.HasFlag(Mail.MailState.ReceivedToday))
                       .ThenByDescending(pointer => pointer.IsMigration)
                       .ThenByDescending(pointer => pointer.DataIndex)
                      ;
            IEnumerable<MailModelPointer> filtered = query;
            switch (category)
            {
                // Unread and Archive split on the Seen flag. Parcel takes mails with ContainsItem
                // whether seen or not. All keeps everything.
                case MailListCategoryType.Unread:
                    filtered = query.Where(pointer => !pointer.Model.State.HasFlag(Mail.MailState.Seen));
                    break;

                case MailListCategoryType.Parcel:
                    filtered = query.Where(pointer => pointer.Model.State.HasFlag(Mail.MailState.ContainsItem));
                    break;

                case MailListCategoryType.Archive:
                    filtered = query.Where(pointer => pointer.Model.State.HasFlag(Mail.MailState.Seen));
                    break;

                case MailListCategoryType.All:
                    break;
            }

            return filtered;
        }

        public void UnloadMailList()
        {
            _modelList.Clear();
        }
        #endregion


        #region UVMP ViewModel - FancyView
        public override void OnCellUpdate(IMailListItemPresenter childPresenter)
        {
            int nextIndex = childPresenter.Index;

            // Index is a position in _modelList; cells outside it are blanked.
            if (_modelList == null || nextIndex < 0 || nextIndex >= _modelList.Count)
            {
                childPresenter.ClearContent();
                return;
            }

            MailModelPointer modelPointer = _modelList[childPresenter.Index];
            // A mail whose catalog asset cannot be found shows as an empty cell.
            if (!MailBoxData.TryGetMailAssetByCatalogID(modelPointer.Model.CatalogID, out MailAsset fetchedResourceAsset))
            {
                childPresenter.ClearContent();
                return ;
            }

            // A returned asset whose ID differs from the requested catalog ID blanks the cell and
            // throws.
            if (modelPointer.Model.CatalogID != fetchedResourceAsset.ID)
            {
                childPresenter.ClearContent();
                throw new System.InvalidOperationException();
            }

            // These are set before UpdateFromModel so the cell can report its mail back, for
            // example to QueueDiscardMail.
            childPresenter.DataIndex = modelPointer.DataIndex;
            childPresenter.IsMigration = modelPointer.IsMigration;
            childPresenter.UpdateFromModel(modelPointer. Model, fetchedResourceAsset);
        }

        protected override void OnMove(MoveDirection moveDirection)
        {
            if (SelectedIndex < 0 || SelectedIndex >= ItemCount)
            {
                return;
            }

            var currentPointer = _modelList[SelectedIndex];
            var currentState = currentPointer.Model.State;

            // Only a selected mail still flagged ReceivedToday is marked checked; any other move
            // does nothing.
            if (!currentState.HasFlag(Mail.MailState.ReceivedToday))
            {
                return;
            }

            if (!MailBoxData.TryMarkAsCheckedMailAtIndex(currentPointer.DataIndex, currentPointer.IsMigration))
            {
                return;
            }
            // Refresh does not re-query, so the mail keeps its list position even though sorting
            // depends on ReceivedToday. The view then scrolls back to the selection.
            RefreshViewData(true, false);
            _view.ScrollTo(SelectedIndex, ScrollAlignmentHalfOffset);

        }

        protected override void OnSubmitItem()
        {
            if (SelectedIndex < 0 || SelectedIndex >= ItemCount)
            {
                return;
            }

            // Steps run in order: mark checked, read the state, then mark read. Any failure
            // returns without refreshing or forwarding.
            var currentPointer = _modelList[SelectedIndex];
            if (!MailBoxData.TryMarkAsCheckedMailAtIndex(currentPointer.DataIndex, currentPointer.IsMigration))
            {
                return;
            }

            if (!MailBoxData.TryGetMailDataFromIndex(currentPointer.DataIndex, out var fetchedModelData, currentPointer.IsMigration))
            {
                return;
            }

            // Captured before TryMarkAsReadMailAtIndex. It is true when the mail was not yet seen
            // before this submit.
            bool wasDataRead = !fetchedModelData.State.HasFlag(Mail.MailState.Seen);

            if (!MailBoxData.TryMarkAsReadMailAtIndex(currentPointer.DataIndex, currentPointer.IsMigration))
            {
                return;
            }
            RefreshViewData(true);

            // Forwards the source-list index and flag, not the list position.
            _parentView.Forward_OnSelectMail(currentPointer.DataIndex, wasDataRead, currentPointer.IsMigration);
        }

        protected override void RefreshViewData(bool keepCurrentIndex = false, bool jump = true)
        {
            // The empty view follows the list count before the base refresh runs.
            _emptyContentView.SetActive(ItemCount == 0);
            base.RefreshViewData(keepCurrentIndex, jump);

        }
        #endregion

        /// <summary>
        /// Links a list entry to one mail in MailBoxData's normal or migration list. DataIndex is
        /// the mail's position there and is re-resolved by SyncMailList.
        /// </summary>
        private class MailModelPointer
        {
            public int DataIndex
            {
                get;
                set;
            }
            public IMailModelSchema Model
            {
                get;
                set;
            }
            public bool IsMigration
            {
                get;
                set;
            }

            /// <summary>
            /// Set by QueueDiscardMail; the pointer is removed on the next SyncMailList.
            /// </summary>
            public bool IsDiscarded
            {
                get;
                set;
            }
            public MailModelPointer(int dataIndex, IMailModelSchema model, bool isMigration = false)
            {
                DataIndex = dataIndex;
                Model = model;
                IsMigration = isMigration;
            }
        }
    }
}

namespace TalviNex.UI.MailBox
{
    /// <summary>
    /// Member order matters because OnCategoryChanged casts a category index to this enum.
    /// </summary>
    public enum MailListCategoryType
    {
        Unread,
        Parcel,
        Archive,
        All
    }
}
