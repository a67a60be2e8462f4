/*
 * Runs the keyword-picking panel during a Dialogue System conversation. Open records the
 * conversation now playing and refreshes every category list for the actor. The player then moves
 * the cursor with MoveOneUnit and switches lists with MoveCategory. Select sends the conversation
 * to the one whose Target and Keyword fields match the speaker and keyword, or to the speaker's
 * default keyword conversation. Cancel jumps to the "End" entry of the recorded conversation.
 * _currentCategoryIndex is shared by every step, and Cancel relies on Open having stored
 * _originalConversation.
 */
using UnityEngine;
using TMPro;
using PixelCrushers.DialogueSystem;
using Opsive.Shared.Events;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.Localization.Components;
using UnityEngine.Localization;
using UnityEngine.Events;
using TalviNex.Save;
using UnityEngine.UI;
using GameplayIngredients;

namespace TalviNex {
    public class KeywordController : MonoBehaviour {
        /// <summary>
        /// One scroll view per category. Its array index is the category index that _dotIndicators
        /// and _keywordListCanvasGroups are read with.
        /// </summary>
        [SerializeField] private KeywordScrollView[] _keywordCircularLists;
        [SerializeField] private GameObject _keywordPanel;
        [SerializeField] private LocalizeStringEvent _categoryName;
        [SerializeField] private Image[] _dotIndicators;
        [SerializeField] private Sprite _selectedDotSprite;
        [SerializeField] private Sprite _deselectedDotSprite;
        [SerializeField] private GameObject _leftArrowObject;
        [SerializeField] private GameObject _rightArrowObject;
        /// <summary>
        /// Open sends "Focus" to the first set and "Unfocus" to the second. SetPlayerPanelUnfocus
        /// swaps the two triggers back.
        /// </summary>
        [SerializeField] private AnimatorTriggerSetter[] _focusAnimators;
        [SerializeField] private AnimatorTriggerSetter[] _unfocusAnimators;

        [SerializeField, Header("열었을 때")]
        private UnityEvent _onOpen = new();
        [SerializeField, Header("커서 움직일 때")]
        private UnityEvent _onMoveCursor = new();
        [SerializeField, Header("카테고리 변경할 때")]
        private UnityEvent _onMoveCategory = new();
        [SerializeField, Header("선택했을 때")]
        private UnityEvent _onSelect = new();

        /// <summary>
        /// Runs parallel to _keywordCircularLists. MoveCategory hides the previous list through its
        /// entry here, so each list object needs a CanvasGroup.
        /// </summary>
        private CanvasGroup[] _keywordListCanvasGroups;

        private bool _isOpened;
        private int _currentCategoryIndex;
        /// <summary>
        /// Captured by Open so that Cancel can find the "End" entry of the conversation the panel
        /// was opened from.
        /// </summary>
        private Conversation _originalConversation;

        public bool IsOpened => _isOpened;
        public KeywordScrollView CurrentKeywordList => _keywordCircularLists[_currentCategoryIndex];
        public CanvasGroup CurrentCanvasGroup => _keywordListCanvasGroups[_currentCategoryIndex];

        void Start() {
            Initialize();
        }

        /// <summary>
        /// Hides the panel at start, so nothing shows until Open.
        /// </summary>
        void Initialize() {
            _keywordListCanvasGroups = new CanvasGroup[_keywordCircularLists.Length];
            for (int i = 0; i < _keywordCircularLists.Length; i++) {
                _keywordListCanvasGroups[i] = _keywordCircularLists[i].GetComponent<CanvasGroup>();
            }
            _keywordPanel.SetActive(false);
        }

        /// <summary>
        /// Ignored while already open. Otherwise every list is refreshed for the actor, not just
        /// the visible one, so switching categories later shows current data.
        /// </summary>
        public void Open(string actorName) {
            if (_isOpened) return;

            SetPlayerPanelFocus();

            var currentID = DialogueManager.ConversationModel.GetConversationID(DialogueManager.CurrentConversationState);
            _originalConversation = DialogueManager.masterDatabase.GetConversation(currentID);

            for (int i = 0; i < _keywordCircularLists.Length; i++) {
                _keywordCircularLists[i].UpdateData(actorName);
            }

            // Only the current category's list is switched on. The open event fires last, after
            // the visuals and the opened flag are set.
            CurrentKeywordList.gameObject.SetActive(true);
            _keywordPanel.SetActive(true);

            UpdateCategoryVisual();

            _isOpened = true;

            _onOpen.Invoke();
        }

        /// <summary>
        /// Keeps _currentCategoryIndex, so the next Open shows the same category. Only ReInitialize
        /// resets it.
        /// </summary>
        public void Close() {
            if (!_isOpened) return;

            CurrentKeywordList.gameObject.SetActive(false);
            _keywordPanel.SetActive(false);

            _isOpened = false;
        }

        /// <summary>
        /// Any direction that is not positive, zero included, moves backwards. This does not check
        /// whether the panel is open.
        /// </summary>
        public void MoveOneUnit(int direction) {
            if (direction > 0) {
                if (CurrentKeywordList.SelectNextCell()) {
                    _onMoveCursor.Invoke();
                }
            }
            else {
                if (CurrentKeywordList.SelectPrevCell()) {
                    _onMoveCursor.Invoke();
                }
            }
        }

        /// <summary>
        /// Categories clamp rather than wrap. With 3 lists at index 2, a direction of +1 gives 3,
        /// which clamps to 2; that matches the origin, so nothing changes and no event fires.
        /// </summary>
        public void MoveCategory(int direction) {
            if (!_isOpened) return;

            var originIndex = _currentCategoryIndex;
            _currentCategoryIndex += direction;
            _currentCategoryIndex = Mathf.Clamp(_currentCategoryIndex, 0, _keywordCircularLists.Length - 1);

            if (originIndex == _currentCategoryIndex) return;

            // The new list is shown before the old one is hidden.
            var originList = _keywordListCanvasGroups[originIndex];
            CurrentKeywordList.gameObject.SetActive(true);
            originList.gameObject.SetActive(false);

            UpdateCategoryVisual();

            _onMoveCategory.Invoke();
        }

        /// <summary>
        /// The "nothing" placeholder has ID -1, so it matches neither branch. It returns false and
        /// the panel stays open. IDs that are strings route by text, and any other ID type is also
        /// ignored.
        /// </summary>
        public bool Select() {
            var keyword = CurrentKeywordList.Selected;
            bool isConversationMove = false;
            
            if (keyword.ID is int keywordId and > -1) {
                MoveToTargetConversation(keywordId);
                isConversationMove = true;
            }
            else if (keyword.ID is string KeywordEncounteredID) {
                MoveToTargetConversation(KeywordEncounteredID);
                isConversationMove = true;
            }

            if (isConversationMove) {
                SetPlayerPanelUnfocus();
                Close();
                _onSelect.Invoke();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Goes to the recorded conversation's "End" entry and calls OnContinue so the dialogue UI
        /// moves on. The focus triggers are then reversed and the panel is closed.
        /// </summary>
        public void Cancel() {
            var endEntry = _originalConversation.GetDialogueEntry("End");
            var endState = DialogueManager.ConversationModel.GetState(endEntry);
            DialogueManager.Instance.ConversationController.GotoState(endState);
            (DialogueManager.dialogueUI as AbstractDialogueUI).OnContinue();

            SetPlayerPanelUnfocus();
            Close();
        }

        /// <summary>
        /// Each list is refreshed and given selection 1, which SelectCell wraps by item count: a
        /// one-item list ends at index 0. The category index returns to 0, but the dots, arrows and
        /// list activation are not updated here.
        /// </summary>
        public void ReInitialize(string actorName) {
            foreach (var item in _keywordCircularLists) {
                item.UpdateData(actorName);
                item.SelectCell(1);
            }
            _currentCategoryIndex = 0;
        }

        /// <summary>
        /// The speaker of the current subtitle is the actor. The first conversation whose Target
        /// field equals that actor and whose Keyword field equals the ID is chosen. The actor is
        /// recorded as a contact even when no such conversation exists, and the note UI is told to
        /// refresh only on a first contact.
        /// </summary>
        void MoveToTargetConversation(int keywordId) {
            int actorId = DialogueManager.CurrentConversationState.subtitle.speakerInfo.id;
            Conversation conversation = DialogueManager.masterDatabase.conversations.Find(
                x => actorId == x.LookupInt("Target") && keywordId == x.LookupInt("Keyword"));
            
            if (Manager.Get<KeywordManager>().TryUpdateKeywordMetadata(keywordId, actorId)) {
                EventHandler.ExecuteEvent("Note_Keyword_UI_Refresh");
            }

            MoveConversation(conversation, actorId);
        }

        /// <summary>
        /// Compares the Keyword field as a value against the string ID, and records no contact
        /// metadata.
        /// </summary>
        void MoveToTargetConversation(string keywordId) {
            int actorId = DialogueManager.CurrentConversationState.subtitle.speakerInfo.id;
            Conversation conversation = DialogueManager.masterDatabase.conversations.Find(
                x => actorId == x.LookupInt("Target") && keywordId.Equals(x.LookupValue("Keyword")));

            MoveConversation(conversation, actorId);
        }

        /// <summary>
        /// If there is no match, falls back to the actor's conversation whose Keyword field is -1.
        /// Play starts at entry 0 of whichever conversation is found; an error is logged when
        /// neither exists.
        /// </summary>
        void MoveConversation(Conversation conversation, int actorId) {
            if (conversation == null) {
                conversation = DialogueManager.masterDatabase.conversations.Find(
                    x => x.LookupInt("Target") == actorId && x.LookupInt("Keyword") == -1);
            }

            if (conversation != null) {
                var entry = DialogueManager.masterDatabase.GetDialogueEntry(conversation.id, 0);
                var state = DialogueManager.ConversationModel.GetState(entry);
                DialogueManager.Instance.ConversationController.GotoState(state);
                (DialogueManager.dialogueUI as AbstractDialogueUI).OnContinue();
            }
            else {
                Debug.LogError($"[대화] <b>{DialogueManager.CurrentConversationState.subtitle.speakerInfo.nameInDatabase}</b>은(는) 기본 키워드 대화를 갖고 있지 않습니다!");
            }
        }

        void SetPlayerPanelFocus() {
            foreach (var focusAnimator in _focusAnimators) {
                focusAnimator.SetTrigger("Focus");
            }
            foreach (var unfocusAnimator in _unfocusAnimators) {
                unfocusAnimator.SetTrigger("Unfocus");
            }
        }

        /// <summary>
        /// Skipped when there is no current conversation state, or when the current speaker's id is
        /// 1 or 2.
        /// </summary>
        void SetPlayerPanelUnfocus() {
            if (DialogueManager.CurrentConversationState != null) {
                var actorID = DialogueManager.CurrentConversationState.subtitle.speakerInfo.id;
                if (actorID != 1 && actorID != 2) {

                    foreach (var focusAnimator in _focusAnimators) {
                        focusAnimator.SetTrigger("Unfocus");
                    }
                    foreach (var unfocusAnimator in _unfocusAnimators) {
                        unfocusAnimator.SetTrigger("Focus");
                    }
                }
            }
        }

        /// <summary>
        /// All dots are reset before the current one is marked. Each arrow shows only if that move
        /// is possible: with 3 lists at index 0, left is hidden and right is shown.
        /// </summary>
        void UpdateCategoryVisual() {
            foreach (var item in _dotIndicators) {
                item.sprite = _deselectedDotSprite;
            }
            _dotIndicators[_currentCategoryIndex].sprite = _selectedDotSprite;
            _categoryName.StringReference = CurrentKeywordList.CategoryName;
            _leftArrowObject.SetActive(_currentCategoryIndex > 0);
            _rightArrowObject.SetActive(_currentCategoryIndex < _keywordCircularLists.Length - 1);
        }

    }
}
