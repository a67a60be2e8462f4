/*
 * Drives one row of the quest list. SetContent copies a QuestListItemUIModel into properties whose
 * setters push each value straight into the bound Image and TextMeshPro views, and it keeps the
 * conversation title and entry ID for later. Clicking the row raises OnSubmit and then moves the
 * Dialogue System to that conversation entry: it starts the conversation if none is running, or
 * jumps the running one to the entry's state. Select events from the EventTrigger send the row's
 * sibling index to listeners. When the row loses selection or is disabled, the quest is recorded
 * as read and its new-quest marker is hidden.
 */
using System;
using NaughtyAttributes;
using PixelCrushers.DialogueSystem;
using static TalviNex.Encyclopedia;
using TalviNex.LevelTheme;
using TalviNex.UI.Core.UVMP.Components;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace TalviNex.UI.IndividualNPCQuest.ViewModels
{
    public class QuestListContainerItemUIViewModel : ListContainerItemUIViewModel<QuestListItemUIModel>
    {
        [BoxGroup("QuestTypeColor")][SerializeField] private Color _mainQuestColor;
        [BoxGroup("QuestTypeColor")][SerializeField] private Color _sideQuestColor;
        [BoxGroup("QuestTypeColor")][SerializeField] private Color _npcQuestColor;
        [BoxGroup("QuestTypeColor")][SerializeField] private Color _tutorialQuestColor;
        /// <summary>
        /// Each assignment to QuestDataState calls GetLocalizedString again, so the label uses the
        /// locale that is active at that moment.
        /// </summary>
        [BoxGroup("퀘스트 상태 텍스트")][SerializeField] private LocalizedString _inProgressText;
        [BoxGroup("퀘스트 상태 텍스트")][SerializeField] private LocalizedString _successText;

        private string _questName;
        private QuestType _questType;
        private QuestDataState _questDataState;
        /// <summary>
        /// Mirrors the active state of _newQuestImageView. MarkQuestAsRead returns early while this
        /// is false, so each SetContent that sets it true leads to at most one read record.
        /// </summary>
        private bool _isNewQuest;
        /// <summary>
        /// Set on select and cleared on deselect or OnDisable, so MarkQuestAsRead never runs for a
        /// row that was not selected.
        /// </summary>
        private bool _selectedFlag;
        
        [SerializeField] private Image _questTypeImageView;
        [SerializeField] private Image _newQuestImageView;
        [SerializeField] private TextMeshProUGUI _questNameTextView;
        [SerializeField] private TextScroller _textScrollerView; 
        [SerializeField] private Button _selectionButtonView;
        [SerializeField] private EventTrigger _selectionTriggerView;
        [SerializeField] private Image _deliveryQuestTypeImage;
        [SerializeField] private TextMeshProUGUI _questStateTextView;

        private const string _questItemViewModelName = "QuestListContainerItemUIViewModel";
        /// <summary>
        /// MarkQuestAsRead uses this as the key into IndividualNpcQuestManager and skips the record
        /// when it is null or empty. ClearContent does not reset it.
        /// </summary>
        public string QuestID { get; private set; }
        public string QuestName
        {
            get => _questName;
            set
            {
                _questName = value;
                _questNameTextView.text = _questName;
            }
        }
        public QuestType QuestType
        {
            get => _questType;
            set
            {
                _questType = value;
                // The default arm returns the image's current color, so an unmapped type such as
                // None or Delivery keeps the previous tint.
                _questTypeImageView.color = value switch
                {
                    QuestType.Main => _mainQuestColor,
                    QuestType.Side => _sideQuestColor,
                    QuestType.Npc => _npcQuestColor,
                    QuestType.Tutorial => _tutorialQuestColor,
                    _ => _questTypeImageView.color,
                };
            }
        }

        public QuestDataState QuestDataState
        {
            get => _questDataState;
            set
            {
                _questDataState = value;

                // The backing field is assigned before this return, so a row prefab without a
                // state label still stores the state.
                if (_questStateTextView == null)
                    return;
                
                switch (_questDataState)
                {
                    // Disable and None hide the label; every other state shows the in-progress
                    // text.
                    case QuestDataState.Disable:
                    case QuestDataState.None:
                        _questStateTextView.gameObject.SetActive(false);
                        break;
                    case QuestDataState.Success:
                        _questStateTextView.gameObject.SetActive(true);
                        _questStateTextView.SetText(_successText.GetLocalizedString(), keepOpeningTags: true);
                        break;
                    default:
                        _questStateTextView.gameObject.SetActive(true);
                        _questStateTextView.SetText(_inProgressText.GetLocalizedString(), keepOpeningTags: true);
                        break;
                }
            }
        }
        
        /// <summary>
        /// Written by SetContent and read only by ItemButton_Click. An empty title makes the click
        /// log an error and close the conversation controller.
        /// </summary>
        private string _conversationTitle{ get; set; }
        /// <summary>
        /// Used as the start entry when no conversation is running, and as the key for the
        /// DialogueEntry whose state is jumped to when one is running.
        /// </summary>
        private int _conversationEntryID{ get; set; }

        public bool IsNewQuest
        {
            get => _isNewQuest;
            set
            {
                _isNewQuest = value;
                _newQuestImageView.gameObject.SetActive(_isNewQuest);
            }
        }
        
        /// <summary>
        /// Raised by ItemButton_Click and OnSubmitted. The list container forwards it to its
        /// OnItemSubmitted UnityEvent.
        /// </summary>
        public event Action OnSubmit;
        /// <summary>
        /// Carries the row's sibling index. The list container forwards it to OnItemSelected, which
        /// uses it to pick the model shown in the preview.
        /// </summary>
        public event Action<int> OnSelect;

        protected override void BindViews()
        {
        }

        protected override void UnbindViews()
        {
        }

        private void OnDestroy()
        {
            OnSubmit = null;
        }

        /// <summary>
        /// QuestType.None hits the setter's default arm, so the tint stays as it was. QuestID, the
        /// conversation fields and IsNewQuest keep their last values until the next SetContent.
        /// </summary>
        public override void ClearContent()
        {
            // 초기화
            QuestType = QuestType.None;
            QuestDataState = default;
            QuestName = string.Empty;
        }

        /// <summary>
        /// Each setter updates its view at once. QuestType must be assigned through this method
        /// before SetLevelThemeTypeIcon is called, because that method reads _questType.
        /// </summary>
        public override void SetContent(QuestListItemUIModel itemUIModel)
        {
            QuestID = itemUIModel.ID;
            QuestName = itemUIModel.Name;
            QuestType = itemUIModel.Type;
            QuestDataState = itemUIModel.QuestDataState;
            _conversationTitle = itemUIModel.Conversation;
            _conversationEntryID = itemUIModel.ConversationEntryID;
            IsNewQuest = itemUIModel.IsNewQuest;
        }

        /// <summary>
        /// A Delivery row hides the type image and shows the theme icon on _deliveryQuestTypeImage.
        /// For example, an index of -1, or one equal to LevelThemes.Count, falls back to theme 0.
        /// For any other type the delivery sprite is left untouched.
        /// </summary>
        public void SetLevelThemeTypeIcon(LevelThemeType levelThemeType)
        {
            // The type image is hidden only for Delivery, so call this after QuestType is
            // set.
            _questTypeImageView.gameObject.SetActive(_questType != QuestType.Delivery);

            if (_questType == QuestType.Delivery)
            {
                var levelThemes = TalviNex.Encyclopedia.ContentData.LevelThemes;
                int index = levelThemeType.ToOrderIndex();

                if (index < 0 || index >= levelThemes.Count)
                    index = 0;

                ILevelThemeModelSchema levelTheme = levelThemes[index];

                // A null theme entry leaves the previous delivery sprite in place.
                if (levelTheme != null)
                {
                    _deliveryQuestTypeImage.sprite = levelTheme.IconSprite;
                }
            }
        }

        /// <summary>
        /// OnSubmit fires before any check. A missing title, an unknown conversation or an unknown
        /// entry each logs an error, closes the controller and returns. A valid entry either starts
        /// the conversation or jumps the running one to that entry.
        /// </summary>
        public void ItemButton_Click()
        {
            OnSubmit?.Invoke();
            
            // ConversationTitle이 비어있는지 확인.
            if (string.IsNullOrEmpty(_conversationTitle))
            {
                Debug.LogError($"[{nameof(QuestListContainerItemUIViewModel)}] {_questName} 퀘스트에 Conversation이 입력되지 않았습니다.", this);
                DialogueManager.conversationController.Close();
                
                return;
            }
            
            var conversationAsset = DialogueManager.masterDatabase.GetConversation(_conversationTitle);
            
            if (conversationAsset == null)
            { 
                // 동일한 ConversationTitle에 가진 Asset이 없을 시 Close.
                Debug.LogError($"[{nameof(QuestListContainerItemUIViewModel)}] Conversation {_conversationTitle} 이 존재하지 않습니다.", this);
                DialogueManager.conversationController.Close();
                
                return;
            }

            // ConversationEntryID로 DialogueEntry를 가져옴
            var dialogEntry = DialogueManager.masterDatabase.GetDialogueEntry(conversationAsset.id, _conversationEntryID);
            
            if (dialogEntry == null)
            {
                Debug.LogError($"[{nameof(QuestListContainerItemUIViewModel)}] Conversation {_conversationTitle} 의 ConversationEntry가 존재하지 않습니다.", this);
                DialogueManager.conversationController.Close();
                return;
            }

            // DialogueModel이 존재하지 않으면 실행
            if (DialogueManager.ConversationModel == null)
            {
                // Passing _conversationEntryID as the start entry opens the dialogue at this
                // quest's node instead of the conversation's own start.
                Debug.LogError($"[{nameof(QuestListContainerItemUIViewModel)}] 현재 실행중인 대화가 존재하지 않습니다. 퀘스트 대화를 실행합니다.", this);
                DialogueManager.StartConversation(_conversationTitle, null , null, _conversationEntryID);
                return;
            }
            else
            {
                // DialogueEntry에 매핑된 ConversationState를 호출
                var state = DialogueManager.ConversationModel.GetState(dialogEntry);

                // A null state from the current model closes the controller instead of jumping.
                if (state == null)
                {
                    Debug.LogError($"[{nameof(QuestListContainerItemUIViewModel)}] Conversation {_conversationTitle} 의 ConversationState가 존재하지 않습니다.", this);
                    DialogueManager.conversationController.Close();
                    
                    return;
                }

                // Moves the running conversation to the quest's entry without starting a new
                // conversation.
                DialogueManager.ConversationController.GotoState(state);
            }
        }

        /// <summary>
        /// Raises OnSubmit only, without the conversation handling that ItemButton_Click performs.
        /// </summary>
        public void OnSubmitted()
        {
            OnSubmit?.Invoke();
        }
        
        public void SelectionTriggerView_StartScroll()
        {
            // StopScroll runs before StartScroll so each trigger begins the scroll anew.
            _textScrollerView.StopScroll();
            _textScrollerView.StartScroll();
        }

        public void SelectionTriggerView_StopScroll()
        {
            _textScrollerView.StopScroll();
        }
        
        public void SelectionTriggerView_Select(BaseEventData eventData)
        {
            // Sends the row's position among its siblings. The container sets each added row's
            // sibling index to its add order.
            OnSelect?.Invoke(transform.GetSiblingIndex());
            _selectedFlag = true;
        }
        public void SelectionTriggerView_Deselect(BaseEventData eventData)
        {
            // Read marking waits until selection leaves the row, so the new marker stays visible
            // while the row is selected.
            if (_selectedFlag)
            {
                MarkQuestAsRead();
                _selectedFlag = false;
            }
        }
        protected override void OnDisable()
        {
            base.OnDisable();

            // Covers a row that is disabled while still selected, so the quest is still recorded
            // as read.
            if (_selectedFlag)
            {
                MarkQuestAsRead();
                _selectedFlag = false;
            }
        }
        
        /// <summary>
        /// Adds QuestID to the data set's AlreadyReadQuestIDList and hides the new marker. If the
        /// data set is null, the add is skipped but the marker is still hidden.
        /// </summary>
        private void MarkQuestAsRead()
        {
            if (IsNewQuest == false)
                return;

            if (string.IsNullOrEmpty(QuestID))
                return;

            var questDataSet = GameplayIngredients.Manager.Get<IndividualNpcQuestManager>().GetQuestDataSet(QuestID);
            questDataSet?.AlreadyReadQuestIDList.Add(QuestID);

            IsNewQuest = false;
        }

        /// <summary>
        /// Has the handler shape needed to subscribe to OnShowCompletedEvent. It gives the row's
        /// button focus in the EventSystem.
        /// </summary>
        public void Select(Core.UVMP.UIView uiView = null)
        {
            _selectionButtonView.Select();
        }
    }
}
