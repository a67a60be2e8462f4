/*
 * Feeds a scrolling keyword list. UpdateList wraps each KeywordData in a pointer, sorts the list
 * and refreshes the scroll view. OnCellUpdate then fills each visible cell by its index into that
 * sorted list. The sort orders keywords by acquired date from KeywordManager metadata, ascending
 * or descending per SortOption, and breaks ties by display name. Setting SortOption changes
 * nothing on screen until Sort runs again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameplayIngredients;
using PixelCrushers;
using TalviNex.UI.Core.UVMP.Components.FancyScrollView;
using UnityEngine;

namespace TalviNex.UI.Quest.ViewModels
{
    public class KeywordListUIViewModel : FancyScrollUIViewModel<IKeywordListItemPresenter>, IKeywordListPresenter
    {
        public enum SortMode
        {
            AcquiredTimeAsc,
            AcquiredTimeDesc,
        }

        private class DataModelPointer
        {
            public KeywordData Model { get; set; }

            public DataModelPointer(KeywordData model)
            {
                Model = model;
            }
        }

        [SerializeField]
        private KeywordInformationView _informationView;

        [SerializeField]
        private QuestPageUIViewModel _questPageViewModel;

        private List<DataModelPointer> _modelList = new();

        /// <summary>
        /// Falls back to 0 if the list is null, which the field initializer otherwise prevents.
        /// </summary>
        public override int ItemCount => _modelList?.Count ?? 0;

        public SortMode SortOption { get; set; }

        /// <summary>
        /// Replaces the whole list rather than merging, so keywordDataList must not be null; an
        /// empty list leaves zero cells after the refresh.
        /// </summary>
        public void UpdateList(List<KeywordData> keywordDataList)
        {
            _modelList.Clear();
            _modelList.AddRange(keywordDataList.Select(data => new DataModelPointer(data)));
            Sort();
        }

        public override void OnCellUpdate(IKeywordListItemPresenter childPresenter)
        {
            int index = childPresenter.Index;

            // A cell whose index is out of range is cleared instead of throwing, for example index
            // 5 after the list shrank to 3 entries.
            if (_modelList == null || index < 0 || index >= _modelList.Count)
            {
                childPresenter.ClearContent();
                return;
            }

            var model = _modelList[childPresenter.Index];
            // An entry whose model tests false, such as a null one, is drawn as an empty cell.
            if (!model.Model)
            {
                childPresenter.ClearContent();
                return;
            }

            childPresenter.UpdateFromModel(model.Model, _informationView, _questPageViewModel);
        }

        public void Sort()
        {
            // Sorts in place; Comparison is read fresh here, so it always uses the current
            // SortOption.
            _modelList.Sort(Comparison);
            // The refresh must follow the sort, because cells read their model by index and the
            // indices now point at new entries.
            RefreshViewData(true, true);
        }

        /// <summary>
        /// Builds a new comparer on each read and fetches KeywordManager once, so both local
        /// helpers reuse it for every comparison. Descending negates only the date comparison, so
        /// keywords with equal dates still order by name ascending in both modes: "A" comes before
        /// "B" either way.
        /// </summary>
        private Comparison<DataModelPointer> Comparison
        {
            get
            {
                var manager = Manager.Get<KeywordManager>();

                Comparison<DataModelPointer> comparison;
                if (SortOption == SortMode.AcquiredTimeDesc)
                {
                    comparison = (a, b) => {
                        int compare = -CompareByAcquiredTime(a, b);
                        if (compare == 0)
                        {
                            compare = CompareByName(a, b);
                        }
                        return compare;
                    };
                }
                else
                {
                    comparison = (a, b) => {
                        int compare = CompareByAcquiredTime(a, b);
                        if (compare == 0)
                        {
                            compare = CompareByName(a, b);
                        }
                        return compare;
                    };
                }
                return comparison;


                int CompareByAcquiredTime(DataModelPointer a, DataModelPointer b)
                {
                    var aMetadata = manager.GetKeywordMetadata(a.Model.Id);
                    var bMetadata = manager.GetKeywordMetadata(b.Model.Id);
                    return aMetadata.AcquiredDate.CompareTo(bMetadata.AcquiredDate);
                }

                int CompareByName(DataModelPointer a, DataModelPointer b)
                {
                    // The names come from data looked up again by Id through the manager, not from
                    // the pointer's own model.
                    var aData = manager.GetKeywordData(a.Model.Id);
                    var bData = manager.GetKeywordData(b.Model.Id);

                    // When the localized Name is empty, the asset's name is used, so unnamed
                    // keywords still get a sort key; string.CompareTo is culture-sensitive.
                    var aName = aData.Name.IsEmpty ? aData.name : aData.Name.GetLocalizedString();
                    var bName = bData.Name.IsEmpty ? bData.name : bData.Name.GetLocalizedString();

                    return aName.CompareTo(bName);
                }
            }
        }
    }
}
