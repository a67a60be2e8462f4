/*
 * Fills one unlock-condition row from its item model: the localized condition text, and a mark
 * shown only when IsUnlock is set. ClearContent blanks the text and hides the mark so the row can
 * be reused.
 */
using TalviNex.UI.Core.UVMP.Components;
using TMPro;
using UnityEngine;

namespace TalviNex.UI.Quest.ViewModels
{
    /// <summary>
    /// One unlock condition row: its text, and a mark when it is met.
    /// </summary>
    public class QuestUnlockConditionListContainerItemUIViewModel : ListContainerItemUIViewModel<QuestUnlockConditionListContainerItemModel>
    {
        [SerializeField] private TextMeshProUGUI _conditionTextView;
        [SerializeField] private GameObject _unlockedMarkView;

        protected override void BindViews()
        {
        }

        protected override void UnbindViews()
        {
        }

        public override void ClearContent()
        {
            _conditionTextView.text = string.Empty;
            if (_unlockedMarkView)
                _unlockedMarkView.SetActive(false);
        }

        public override void SetContent(QuestUnlockConditionListContainerItemModel itemModel)
        {
            // A null or empty localized string gives empty text instead of a lookup.
            _conditionTextView.text = itemModel.ConditionText == null || itemModel.ConditionText.IsEmpty
                ? string.Empty
                : itemModel.ConditionText.GetLocalizedString();
            if (_unlockedMarkView)
                _unlockedMarkView.SetActive(itemModel.IsUnlock);
        }
    }
}
