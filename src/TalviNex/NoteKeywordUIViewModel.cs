/*
 * Drives the keyword page of the note UI. OnShow enables the "UI.Keyword" input map and switches
 * the key guide group to keyword items. Unless told not to notify, it rebuilds the list of General
 * keywords. It always updates the sort key guide label. OnHide reverses this: it hides the
 * empty-state indicator, disables the input map and closes the information view. RefreshInternal
 * chooses between the empty-state indicator and the list, and moves EventSystem selection to
 * whichever one is shown. SortToggle cycles the list through its sort modes.
 */
using System.Linq;
using GameplayIngredients;
using TalviNex.UI.Quest.ViewModels;
using TalviNex.UI.Core.UVMP;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;

namespace TalviNex
{
    public class NoteKeywordUIViewModel : UIViewModel
    {
        /// <summary>
        /// The map is looked up on every access, so Enable and Disable always act on the map that
        /// PlayerInput holds at that moment.
        /// </summary>
        private InputActionMap _inputActionMap =>
            GameInputManager.PlayerInput.actions.FindActionMap("UI.Keyword");
        
        private const string REFRESH_UI_EVENT_NAME = "Note_Keyword_UI_Refresh";

        /// <summary>
        /// This is the number of sort modes SortToggle cycles through. The cast in SortToggle maps
        /// 0 and 1 to SortMode values.
        /// </summary>
        private const int MAX_SORT_OPTION_COUNT = 2;

        [SerializeField]
        private KeywordListUIViewModel _keywordListUIViewModel;

        [SerializeField]
        private SelectableUiElement _noKeywordIndicator;

        [SerializeField]
        private KeywordInformationView _informationView;

        [SerializeField]
        private QuestKeyGuideGroupUIViewModel _questKeyGuideGroupUIViewModel;

        [SerializeField]
        private LocalizeStringEvent _sortKeyGuideText;

        [SerializeField]
        private LocalizedString _ascendingKeyGuideText;

        [SerializeField]
        private LocalizedString _descendingKeyGuideText;

        /// <summary>
        /// This counter only ever increases; the modulo in SortToggle turns it into a mode. It
        /// starts at 0 whatever mode the list starts in.
        /// </summary>
        private int _sortOptionIndex;

        protected override void BindViews()
        {
        }

        protected override void UnbindViews()
        {
        }

        public void OnShow(bool withoutNotify)
        {
            _inputActionMap.Enable();
            _questKeyGuideGroupUIViewModel.ChangeKeyGuideGroup(QuestKeyGuideGroupUIViewModel.KeyGuideGroupType.KeywordItem);

            // With withoutNotify true, the list, the empty indicator and the selection are left as
            // they were. Only the input map, key guides and sort label change.
            if (!withoutNotify)
            {
                RefreshInternal();
            }
            
            // The label shows the ascending text only for AcquiredTimeAsc; any other mode shows
            // the descending text.
            _sortKeyGuideText.StringReference =
                _keywordListUIViewModel.SortOption == KeywordListUIViewModel.SortMode.AcquiredTimeAsc ?
                    _ascendingKeyGuideText : _descendingKeyGuideText;
        }

        public void OnHide()
        {
            _noKeywordIndicator.gameObject.SetActive(false);
            _inputActionMap.Disable();
            _informationView.Close(true);
        }

        private void RefreshInternal()
        {
            // ToList materializes the result once, so the count check and UpdateList see the same
            // items.
            var keywordDataList = Manager.Get<KeywordManager>().GetKeywordDataList(KeywordCategory.General, true).ToList();
            var hasData = keywordDataList.Count > 0;
            _noKeywordIndicator.gameObject.SetActive(hasData == false);
            _keywordListUIViewModel.UpdateList(keywordDataList);

            // Selection moves to whichever element is visible, so keyboard or gamepad navigation
            // has a live target in both cases.
            if (!hasData)
            {
                _informationView.Close();
                EventSystem.current.SetSelectedGameObject(_noKeywordIndicator.gameObject);
            }
            else
            {
                _informationView.Open();
                EventSystem.current.SetSelectedGameObject(_keywordListUIViewModel.gameObject);
            }
        }

        public void SortToggle()
        {
            // The counter is incremented before the modulo. The first toggle gives 1 % 2 = 1, the
            // second 2 % 2 = 0, and so on. The list is re-sorted right after the mode changes.
            _keywordListUIViewModel.SortOption = (KeywordListUIViewModel.SortMode)(++_sortOptionIndex % MAX_SORT_OPTION_COUNT);
            _keywordListUIViewModel.Sort();

            _sortKeyGuideText.StringReference =
                _keywordListUIViewModel.SortOption == KeywordListUIViewModel.SortMode.AcquiredTimeAsc ?
                    _ascendingKeyGuideText : _descendingKeyGuideText;
        }
    }
}
