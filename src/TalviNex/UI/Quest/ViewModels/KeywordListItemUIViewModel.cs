/*
 * One cell of the scrolling keyword list. OnUpdateContent hands the cell to its parent presenter.
 * UpdateFromModel stores the keyword, the shared information view and the quest page, loads the
 * keyword's metadata, and sets the icon, name and new/unread markers. Selecting a cell shows its
 * data in the information view and starts its text scroller. Deselecting marks the keyword read in
 * the metadata, clears the markers and asks the quest page to refresh its category views.
 * UpdateFromModel has to run before either selection callback, because both use the references it
 * stores.
 */
using GameplayIngredients;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.FancyScrollView;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TalviNex.UI.Quest.ViewModels
{
    public class KeywordListItemUIViewModel : FancyScrollItemUIViewModel<IKeywordListPresenter>, IKeywordListItemPresenter
    {
        private int _keywordId;
        /// <summary>
        /// This property is write-only; each assignment also reloads the metadata, so the metadata
        /// always matches the current id.
        /// </summary>
        private int KeywordId
        {
            set
            {
                _keywordId = value;
                _keywordMetadata = Manager.Get<KeywordManager>().GetKeywordMetadata(_keywordId);
            }
        }
        private KeywordMetadata _keywordMetadata;

        private KeywordData _data;

        /// <summary>
        /// FormerlySerializedAs keeps the references already assigned in scenes and prefabs under
        /// the old field names.
        /// </summary>
        [FormerlySerializedAs("_icon")] [SerializeField] private Image _iconView;
        [FormerlySerializedAs("_text")] [SerializeField] private LocalizeStringEvent _nameLabelView;
        [FormerlySerializedAs("_newIndicator")] [SerializeField] private GameObject _newIndicatorView;
        [FormerlySerializedAs("_unreadIndicator")] [SerializeField] private UnreadIndicatorUIView _unreadIndicatorView;
        [FormerlySerializedAs("_cursor")] [SerializeField] private GameObject _cursorView;
        [FormerlySerializedAs("_textScroller")] [SerializeField] private TextScroller _textScrollerView;

        private KeywordInformationView _informationView;
        private QuestPageUIViewModel _questPageViewModel;

        protected override void OnUpdateContent()
        {
            ParentPresenter.OnCellUpdate(this);
        }

        protected override void OnUpdatePosition(float position)
        {
        }

        protected override void OnSelect()
        {
            _textScrollerView.StartScroll();
            _cursorView.SetActive(true);
            _informationView.SetData(_data);
        }

        protected override void OnDeselect()
        {
            _textScrollerView.StopScroll();
            _cursorView.SetActive(false);
            _newIndicatorView.SetActive(false);
            _unreadIndicatorView.gameObject.SetActive(false);
            // The read state is saved before the quest page refresh, so the category views count
            // this keyword as read.
            SetRead();
            _questPageViewModel.UpdateCategoryItemViews();
        }

        public override void ClearContent()
        {
            _iconView.gameObject.SetActive(false);
            _newIndicatorView.SetActive(false);
            _unreadIndicatorView.gameObject.SetActive(false);
        }

        public void UpdateFromModel(KeywordData data, KeywordInformationView informationView,
            QuestPageUIViewModel questPageViewModel)
        {
            _data = data;
            _informationView = informationView;
            _questPageViewModel = questPageViewModel;

            KeywordId = data.Id;

            _iconView.gameObject.SetActive(true);
            _iconView.sprite = data.Icon;
            // Sizes the icon against a fixed reference of 16 pixels per unit rather than its
            // native size.
            TalviNex.Utility.Utility.SetNativeSizeWithFixedReferencePixelPerUnits(_iconView, 16f);

            if (!data.Name.IsEmpty)
            {
                _nameLabelView.StringReference = data.Name;
            }
            else
            {
                // With no localized name, the label shows the asset's raw object name.
                _nameLabelView.OnUpdateString.Invoke(data.name);
            }

            // The new marker stays until the keyword is first read. The unread marker shows while
            // the metadata is flagged as Updated.
            _newIndicatorView.SetActive(!_keywordMetadata.ReadCheck);
            _unreadIndicatorView.gameObject.SetActive(_keywordMetadata.Updated);
        }

        /// <summary>
        /// Clears both flags. Each check only skips the write when the flag is already in its final
        /// state.
        /// </summary>
        private void SetRead()
        {
            if (!_keywordMetadata.ReadCheck)
            {
                _keywordMetadata.ReadCheck = true;
            }

            if (_keywordMetadata.Updated)
            {
                _keywordMetadata.Updated = false;
            }
        }
    }
}
