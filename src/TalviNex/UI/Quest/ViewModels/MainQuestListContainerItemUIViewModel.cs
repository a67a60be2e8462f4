/*
 * Shows one chapter row of the main quest list. SetContent fills the chapter header and builds one
 * sub-list item per quest. It also raises the header's new and unread flags, and reselects the
 * header or a quest when the saved selection names this chapter. Select, deselect, submit and
 * toggle events from the header and the sub-list are relayed upward through this row's own events.
 * Header selection carries only the chapter as the accordion ID. BindViews and UnbindViews must
 * stay paired so that no handler is attached twice.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using PixelCrushers.QuestMachine;
using TalviNex.Quest;
using TalviNex.UI.Core.UVMP.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI.Quest.ViewModels
{
    public class MainQuestListContainerItemUIViewModel : ListContainerItemUIViewModel<MainQuestListContainerItemModel>
    {
        public event Action<ItemSelectedArgs> OnSelect;
        public event Action OnDeselect;
        public event Action OnSubmit;
        public event Action OnToggle;

        /// <summary>
        /// The setter also writes the text view, keeping the field and the label in step; the
        /// chapter string doubles as the accordion ID in selection args.
        /// </summary>
        private string ChapterText
        {
            get => _chapterText;
            set
            {
                _chapterText = value;
                _chapterView.text = _chapterText;
            }
        }
        private string _chapterText;

        [SerializeField]
        private TextMeshProUGUI _chapterView;

        [SerializeField]
        private Image _coverView;

        [SerializeField]
        private QuestItemContainerUIViewModel _questItemContainerViewModel;

        [SerializeField]
        private QuestSubListContainerUIViewModel _questSubListContainerViewModel;

        /// <summary>
        /// Holds the quests from the last SetContent, which SubListItem_OnDeselect reuses to
        /// recompute the header flags.
        /// </summary>
        private List<PixelCrushers.QuestMachine.Quest> _quests;

        protected override void BindViews()
        {
            _questItemContainerViewModel.OnSelect += QuestItem_OnSelect;
            _questItemContainerViewModel.OnDeselect += QuestItem_OnDeselect;
            _questItemContainerViewModel.OnSubmit += ViewModel_OnSubmit;

            _questSubListContainerViewModel.OnSelect += SubListItem_OnSelect;
            _questSubListContainerViewModel.OnDeselect += SubListItem_OnDeselect;
            _questSubListContainerViewModel.OnSubmit += ViewModel_OnSubmit;
            _questSubListContainerViewModel.OnToggle += ViewModel_OnToggle;
        }

        protected override void UnbindViews()
        {
            _questItemContainerViewModel.OnSelect -= QuestItem_OnSelect;
            _questItemContainerViewModel.OnDeselect -= QuestItem_OnDeselect;
            _questItemContainerViewModel.OnSubmit -= ViewModel_OnSubmit;

            _questSubListContainerViewModel.OnSelect -= SubListItem_OnSelect;
            _questSubListContainerViewModel.OnDeselect -= SubListItem_OnDeselect;
            _questSubListContainerViewModel.OnSubmit -= ViewModel_OnSubmit;
            _questSubListContainerViewModel.OnToggle -= ViewModel_OnToggle;
        }

        public override void ClearContent()
        {
        }

        public override void SetContent(MainQuestListContainerItemModel itemModel)
        {
            _quests = itemModel.Quests;
            // itemModel.Quests must be non-null; Count is read directly.
            bool isQuestEmpty = _quests.Count == 0;

            ChapterText = itemModel.Chapter;
            _coverView.sprite = itemModel.UIBackgroundImage;

            var isContentQuest = itemModel.IsContentQuest;
            // The empty label appears only for a content-quest chapter that has no quests.
            _questItemContainerViewModel.UseEmptyLabel = isContentQuest && isQuestEmpty;

            ItemSelectedArgs currentSelectedArgs = itemModel.ItemSelectedArgs;
            // Compares against the chapter just assigned, so the saved selection is matched to
            // this row's new chapter.
            bool isSameChapter = currentSelectedArgs.IsSelectedAccordion(_chapterText);
            int subItemIndexToOpen = -1;

            List<QuestSubListContainerItemModel> subListItemModels = new List<QuestSubListContainerItemModel>();
            for (int i = 0; i < _quests.Count; i++)
            {
                var quest = _quests[i];
                string questID = quest.id.value;
                // UpdateIndicator folds each quest into the header flags, so the header ends up
                // flagged if any quest qualifies.
                UpdateIndicator(quest);
                ItemSelectedArgs itemSelectedArgs = new ItemSelectedArgs()
                {
                    AccordionItemID = ChapterText,
                    QuestItemID = questID
                };

                if (isSameChapter && currentSelectedArgs.QuestItemID == questID)
                {
                    subItemIndexToOpen = i;
                }

                // Numbered chapters get a prefix built from the row index and a 1-based quest
                // position; Index "2" with the third quest gives "2-3. ". Content quests get none.
                string prefix = isContentQuest ? string.Empty : $"{itemModel.Index}-{i + 1}. ";
                subListItemModels.Add(new QuestSubListContainerItemModel()
                {
                    Prefix = prefix,
                    Quest = quest,
                    ItemSelectedArgs = itemSelectedArgs
                });
            }
            // SetData must come before the selection below, so that ViewModels already holds the
            // item at subItemIndexToOpen.
            _questSubListContainerViewModel.SetData(subListItemModels);

            bool isFolded = itemModel.IsFolded;
            // If the saved selection names this chapter but none of its quests, the header is
            // selected. If it names one of the quests, that sub-item is selected and the accordion
            // is forced open, whatever IsFolded said.
            if (isSameChapter)
            {
                if (subItemIndexToOpen == -1)
                {
                    _questItemContainerViewModel.Select();
                }
                else
                {
                    isFolded = false;
                    _questSubListContainerViewModel.ViewModels[subItemIndexToOpen].Select();
                }
            }

            _questItemContainerViewModel.IsFolded = isFolded;
            if (!isFolded)
            {
                _questItemContainerViewModel.ShowAccordionImmediately();
            }
        }

        private void QuestItem_OnSelect()
        {
            OnSelect?.Invoke(new ItemSelectedArgs()
            {
                AccordionItemID = ChapterText
            });
        }

        private void QuestItem_OnDeselect()
        {
            OnDeselect?.Invoke();
        }

        private void SubListItem_OnSelect(ItemSelectedArgs itemSelectedArgs)
        {
            OnSelect?.Invoke(itemSelectedArgs);
        }

        private void SubListItem_OnDeselect()
        {
            // Both flags are cleared and then recomputed from every quest, so they drop only when
            // no quest still reports new or unread.
            _questItemContainerViewModel.IsNew = false;
            _questItemContainerViewModel.IsUnread = false;
            foreach (var quest in _quests)
            {
                UpdateIndicator(quest);
            }
            OnDeselect?.Invoke();
        }

        private void ViewModel_OnSubmit()
        {
            OnSubmit?.Invoke();
        }

        private void ViewModel_OnToggle()
        {
            OnToggle?.Invoke();
        }

        /// <summary>
        /// IsNew only ever gains true here. IsUnread is forced off whenever IsNew is set, so the
        /// header shows at most one of the two. Suppose quest A has unread nodes and quest B is
        /// newly updated. After A, IsUnread is true. After B, IsNew is true and IsUnread becomes
        /// false.
        /// </summary>
        private void UpdateIndicator(PixelCrushers.QuestMachine.Quest quest)
        {
            var metaData = QuestMetaDataManager.GetData(quest.id.value);
            _questItemContainerViewModel.IsNew |= metaData.IsNewUpdated;

            bool isUnread = _questItemContainerViewModel.IsUnread || metaData.HasUnreadNodes(quest);
            _questItemContainerViewModel.IsUnread = !_questItemContainerViewModel.IsNew & isUnread;
        }

        /// <summary>
        /// Unloads the sub-list's data when this row is removed from its container.
        /// </summary>
        public override void OnItemRemoved()
        {
            _questSubListContainerViewModel.UnloadData();
        }
    }
}
