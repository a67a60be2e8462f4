/*
 * A list entry for one delivery quest. SetContent copies a QuestListItemUIModel into private
 * fields, and the property setters refresh the name text, the dim overlay, the state label and the
 * new-quest badge. A click jumps the running Dialogue System conversation to a stored entry, or
 * starts that conversation if none is running. Selection reports the item's sibling index through
 * OnSelect. A later deselect or disable marks the quest as read in the quest manager and clears
 * its badge. The parent container listens through OnSubmit, OnSelect and OnDeselect.
 */
using PixelCrushers.DialogueSystem;
using TalviNex.UI.Core.UVMP.Components;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Localization;
using UnityEngine.EventSystems;
using GameplayIngredients;
using NaughtyAttributes;

namespace TalviNex.UI.IndividualNPCQuest.ViewModels
{
    public class DeliveryQuestListContainerItemUIViewModel : ListContainerItemUIViewModel<QuestListItemUIModel>
    {
        [BoxGroup("QuestStateIcon"), SerializeField] private Sprite _inProgressSprite;
        [BoxGroup("QuestStateIcon"), SerializeField] private Sprite _successSprite;

        /// <summary>
        /// Localized labels for the state text, one for InProgress and one for Success; the
        /// QuestDataState setter picks between them.
        /// </summary>
        [BoxGroup("퀘스트 상태 텍스트"), SerializeField] private LocalizedString _inProgressText;
        [BoxGroup("퀘스트 상태 텍스트"), SerializeField] private LocalizedString _successText;

        private string _questID;           
        private string _questName;
        private QuestDataState _questDataState;

        /// <summary>
        /// ItemButton_Click uses these two values to find the dialogue entry; an empty title makes
        /// the click log an error and close the conversation.
        /// </summary>
        private string _conversationTitle { get; set; }
        private int _conversationEntryID { get; set; }

        private bool _isNewQuest;
        /// <summary>
        /// Set on select and cleared after marking, so a quest is marked read at most once per
        /// selection, whether through deselect or through disable.
        /// </summary>
        private bool _selectedFlag;

        public event System.Action OnSubmit;
        public event System.Action<int> OnSelect;
        public event System.Action OnDeselect;

        [SerializeField] private TextMeshProUGUI _questStateTextView;
        [SerializeField] private Image _newQuestImageView;
        [SerializeField] private TextMeshProUGUI _questNameTextView;
        [SerializeField] private TextScroller _textScrollerView;
        [SerializeField] private Image _disableImageView;

        private const string _questItemViewModelName = nameof(QuestListContainerItemUIViewModel);

        /// <summary>
        /// The setter writes straight into the text view, so _questNameTextView must be assigned
        /// before SetContent or ClearContent runs.
        /// </summary>
        public string QuestName
        {
            get { return _questName; }
            set
            {
                _questName = value;
                _questNameTextView.text = _questName;
            }
        }

        public QuestDataState QuestDataState
        {
            set
            {
                _questDataState = value;

                // Disabled and completed quests get the dim overlay, so Success is both dimmed and
                // labelled.
                _disableImageView.enabled = (_questDataState == QuestDataState.Disable || _questDataState == QuestDataState.Success);
                // WaitToStart and Disable show no state text and return early, so the name colour keeps
                // whatever it was set to before.
                if (_questDataState == QuestDataState.WaitToStart || _questDataState == QuestDataState.Disable)
                {
                    _questStateTextView.gameObject.SetActive(false);
                    return;
                }
                else
                {
                    _questStateTextView.gameObject.SetActive(true);
                }

                // Success sets the name to a fixed HTML colour parsed from a valid literal, then
                // shows the success label.
                if (_questDataState == QuestDataState.Success)
                {
                    ColorUtility.TryParseHtmlString("#B6845B", out Color color);
                    _questNameTextView.color = color;
                    _questStateTextView.SetText(_successText.GetLocalizedString());
                }
                else
                {
                    // Any state that reaches here other than Success turns the name black. For
                    // None this means the state text stays visible with whatever label it last
                    // had, because only InProgress and Success set a label.
                    _questNameTextView.color = Color.black;
                }
                if (_questDataState == QuestDataState.InProgress)
                {
                    _questStateTextView.SetText(_inProgressText.GetLocalizedString());
                }
            }            
        }

        /// <summary>
        /// Drives the badge directly; MarkQuestAsRead relies on this getter to skip quests that are
        /// already read.
        /// </summary>
        public bool IsNewQuest       
        {
            get => _isNewQuest;
            set
            {
                _isNewQuest = value;
                _newQuestImageView.gameObject.SetActive(_isNewQuest);
            }
        }

        #region ListContainerItemUIViewModel 상속좌
        protected override void BindViews()
        {

        }

        protected override void UnbindViews()
        {

        }

        /// <summary>
        /// Drops every OnSubmit handler when the object is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            OnSubmit = null;
        }

        /// <summary>
        /// Resets only the name and the state; the quest ID, conversation data and badge keep their
        /// last values until the next SetContent.
        /// </summary>
        public override void ClearContent()
        {
            QuestDataState = QuestDataState.None;
            QuestName = string.Empty;
        }

        /// <summary>
        /// IsNewQuest is assigned last, so the badge reflects the new model even if the state
        /// setter returned early.
        /// </summary>
        public override void SetContent(QuestListItemUIModel itemUIModel)
        {
            _questID = itemUIModel.ID;
            QuestName = itemUIModel.Name;
            QuestDataState = itemUIModel.QuestDataState;
            _conversationTitle = itemUIModel.Conversation;
            _conversationEntryID = itemUIModel.ConversationEntryID;
            IsNewQuest = itemUIModel.IsNewQuest;
        }
        #endregion

        /// <summary>
        /// OnSubmit is raised before any lookup, so listeners run even when navigation fails. After
        /// that the chain runs title, then conversation from the master database, then the entry by
        /// conversation id and entry ID, then the conversation state. Each missing link logs and
        /// closes the conversation controller.
        /// </summary>
        public void ItemButton_Click()
        {
            OnSubmit?.Invoke();
            if(string.IsNullOrEmpty(_conversationTitle))
            {
                Debug.LogError("[QuestListContainerItemUIViewModel] " + _questName + " 퀘스트에 Conversation이 입력되지 않았습니다.", this);
                DialogueManager.conversationController.Close();
                return;
            }

            var conversation = DialogueManager.masterDatabase.GetConversation(_conversationTitle);
            if (conversation == null)
            {
                Debug.LogError("[QuestListContainerItemUIViewModel] Conversation " + _conversationTitle + " 이 존재하지 않습니다.", this);
                DialogueManager.conversationController.Close();
                return;
            }

            var dialogueEntry = DialogueManager.masterDatabase.GetDialogueEntry(conversation.id, _conversationEntryID);
            if (dialogueEntry == null)
            {
                Debug.LogError("[QuestListContainerItemUIViewModel] Conversation " + _conversationTitle + " 의 ConversationEntry가 존재하지 않습니다.", this);
                DialogueManager.conversationController.Close();
                return;
            }

            // No conversation is running, so the quest conversation is started at the stored entry
            // instead of jumping to a state.
            if(DialogueManager.ConversationModel == null)
            {
                Debug.LogError("[QuestListContainerItemUIViewModel] 현재 실행중인 대화가 존재하지 않습니다. 퀘스트 대화를 실행합니다.", this);
                DialogueManager.StartConversation(_conversationTitle, null, null, _conversationEntryID);
                return;
            }

            var conversationState = DialogueManager.ConversationModel.GetState(dialogueEntry);
            if (conversationState == null)
            {
                Debug.LogError("[QuestListContainerItemUIViewModel] Conversation " + _conversationTitle + " 의 ConversationState가 존재하지 않습니다.", this);
                DialogueManager.conversationController.Close();
                return;
            }

            DialogueManager.ConversationController.GotoState(conversationState);
        }

        /// <summary>
        /// Raises OnSubmit alone, without any dialogue navigation.
        /// </summary>
        public void OnSubmitted()
        {
            OnSubmit?.Invoke();
        }

        /// <summary>
        /// Writes this item's quest ID into the global variable with the fixed ID; no event is
        /// raised.
        /// </summary>
        public void DeliveryItemButton_Click()
        {
            GlobalVariable.Set(710, _questID);
        }

        #region 선택 이벤트, 텍스트 스크롤
        /// <summary>
        /// Restarts the scroll, stopping any scroll that is already running first.
        /// </summary>
        public void SelectionTriggerView_StartScroll()
        {
            _textScrollerView.StopScroll();
            _textScrollerView.StartScroll();
        }
        public void SelectionTriggerView_StopScroll()
        {
            _textScrollerView.StopScroll();
        }

        /// <summary>
        /// The sibling index is what the container uses to index its model list, so it matches the
        /// right quest only while child order equals model order.
        /// </summary>
        public void SelectionTriggerView_Select(BaseEventData eventData)
        {
            _selectedFlag = true;
            OnSelect?.Invoke(transform.GetSiblingIndex());
        }

        /// <summary>
        /// Marks read only if this item was selected since the last marking. OnDeselect is raised
        /// on every deselect so the container can recheck the badges.
        /// </summary>
        public void SelectionTriggerView_Deselect(BaseEventData eventData)
        {
            if (_selectedFlag)
            {
                MarkQuestAsRead();
                _selectedFlag = false;
            }
            OnDeselect?.Invoke();
        }

        /// <summary>
        /// A selected item that gets disabled, for example when its page closes, is still marked
        /// read; OnDeselect is not raised on this path.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();

            if (_selectedFlag)
            {
                MarkQuestAsRead();
                _selectedFlag = false;
            }
        }
        #endregion

        /// <summary>
        /// Marking is skipped for quests that are not new, so the ID is appended to
        /// AlreadyReadQuestIDList once per new-to-read change. If no data set is found for the ID,
        /// only the badge is cleared.
        /// </summary>
        private void MarkQuestAsRead()
        {
            if (IsNewQuest == false) 
                return;

            var questData = GameplayIngredients.Manager.Get<IndividualNpcQuestManager>().GetDeliveryQuestDataSetByQuestID(_questID);
            questData?.AlreadyReadQuestIDList.Add(_questID);

            IsNewQuest = false;
        }
    }
}
