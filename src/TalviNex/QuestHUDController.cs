/*
 * Drives a sliding quest-tracker panel: it listens for Quest Machine messages to cap how many
 * active quests may be tracked, and it draws the tracked quests as pooled blocks. A repaint from
 * the quest journal enters through IQuestHUD.Repaint, which defers itself while the game is
 * loading and otherwise calls Refresh. Refresh first resets the pool, which hides every block and
 * strips it back to its first child. It then fills one block per visible quest, in the current
 * sort order, with heading and body templates built from the quest's HUD content and from each
 * active node. Open and Close slide the box with DOTween, swap input action maps and manage UI
 * selection. Block callbacks handle sort cycling, removal transitions and submit, and they share
 * the pool, the pool cursor and the selected-block field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using NaughtyAttributes;
using PixelCrushers;
using PixelCrushers.QuestMachine;
using TalviNex.Core.Delivery.Potion;
using TalviNex.LevelTheme;
using TalviNex.Quest;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.HUD.ViewModels;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.UI;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace TalviNex
{
    /// <summary>
    /// Serves as the Quest Machine HUD and as a MessageSystem listener; the inherited IsOpened flag
    /// guards Open and Close, so a repeated call returns without tweening again.
    /// </summary>
    public class QuestHUDController : HUDBase, IUIController, IQuestHUD, IMessageHandler
    {
        /// <summary>
        ///     Tween duration (seconds) for the HUD box slide in/out
        /// </summary>
        private const float HUD_MOVE_DURATION = 0.24f;

        /// <summary>
        ///     Ease amplitude for the HUD box slide
        /// </summary>
        private const float HUD_MOVE_EASE_AMPLITUDE = 3;

        /// <summary>
        ///     Ease period for the HUD box slide
        /// </summary>
        private const float HUD_MOVE_EASE_PERIOD = 0.5f;

        /// <summary>
        /// Each of the three state flags is ANDed with the quest's own showInTrackHUD in
        /// IsVisibleQuest, so a quest must be tracked and in an enabled state to be drawn.
        /// </summary>
        [SerializeField]
        private bool _showActiveQuests = true;

        [SerializeField]
        private bool _showSuccessfulQuests;

        [SerializeField]
        private bool _showFailedQuests;

        /// <summary>
        /// Cap compared with the number of active, tracked quests; the check uses greater-than, so
        /// exactly this many are allowed. It is also the denominator of the count label.
        /// </summary>
        [SerializeField]
        [Label("등록할 수 있는 최대 퀘스트 개수")]
        private int _maxTrackingSize;

        [SerializeField]
        private QuestGroupConverter _questGroupConverter;

        /// <summary>
        /// Number of blocks created in Start; Refresh grows the pool one block at a time when more
        /// visible quests exist.
        /// </summary>
        [SerializeField]
        private int _questBlockPoolCount = 10;

        /// <summary>
        /// Action map switched to on Open; Close restores whatever map was active before.
        /// </summary>
        [SerializeField]
        private string _openedActionMap = "UI.QuestView";

        /// <summary>
        /// Shown when a quest's state change leaves more tracked active quests than the cap allows.
        /// </summary>
        [BoxGroup("현지화 텍스트")]
        [SerializeField, Label("갯수를 초과하여 수락 불가 메시지")]
        private LocalizedString _cannotAcceptQuestMessage;

        /// <summary>
        /// Shown when turning tracking on for a quest would exceed the cap; the toggle is reverted.
        /// </summary>
        [BoxGroup("현지화 텍스트")]
        [SerializeField, Label("갯수를 초과하여 토글 불가 메시지")]
        private LocalizedString _cannotToggleQuestMessage;
        
        /// <summary>
        /// Sort toasts follow a fixed mapping from SortMode, and each is shown after
        /// QuestBlock_OnSort advances the mode.
        /// </summary>
        [BoxGroup("현지화 텍스트")]
        [SerializeField, Label("최근 퀘스트순 정렬 메시지")]
        private LocalizedString _dateAscendingSortMessage;

        [BoxGroup("현지화 텍스트")]
        [SerializeField, Label("오래된 퀘스트순 정렬 메시지")]
        private LocalizedString _dateDescendingSortMessage;

        [BoxGroup("현지화 텍스트")]
        [SerializeField, Label("퀘스트 카테고리순 정렬 메시지")]
        private LocalizedString _categoryPriorityAscendingSortMessage;

        [BoxGroup("현지화 텍스트")]
        [SerializeField, Label("퀘스트 카테고리 역순 정렬 메시지")]
        private LocalizedString _categoryPriorityDescendingSortMessage;

        /// <summary>
        /// Shown only after a successful track toggle, not after a quest becomes active under the
        /// cap.
        /// </summary>
        [BoxGroup("현지화 텍스트")]
        [SerializeField, Label("퀘스트 등록 메시지")]
        private LocalizedString _questRegisteredMessage;

        /// <summary>
        /// Theme display names used only for potion delivery body content, chosen by its
        /// LevelThemeType.
        /// </summary>
        [BoxGroup("현지화 텍스트")]
        [SerializeField, Label("초록숲 테마")]
        private LocalizedString _greenForestThemeName;
        [BoxGroup("현지화 텍스트")]
        [SerializeField, Label("구름계곡 테마")]
        private LocalizedString _rainbowForestThemeName;
        [BoxGroup("현지화 텍스트")]
        [SerializeField, Label("별바다동굴 테마")]
        private LocalizedString _starSeaCaveThemeName;

        /// <summary>
        /// Prefab for one quest block; it needs a QuestBlockUIViewModel component on its root, and
        /// its first child survives every pool reset.
        /// </summary>
        [Foldout("템플릿")]
        [SerializeField]
        private GameObject _questBlockTemplate;
        
        /// <summary>
        /// Used for heading level 1 and as the fallback when no subheading template matches.
        /// </summary>
        [Foldout("템플릿")]
        [SerializeField]
        private UnityUITextTemplate _questHeadingTemplate;
        
        /// <summary>
        /// Body prefab; the first UnityUITextTemplate found in its children receives the text.
        /// </summary>
        [Foldout("템플릿")]
        [SerializeField]
        private GameObject _questBodyTemplate;
        
        /// <summary>
        /// Extra prefab instantiated above the body line for potion delivery content to show its
        /// theme name.
        /// </summary>
        [Foldout("템플릿")]
        [SerializeField]
        private GameObject _questBodyThemeTemplate;

        /// <summary>
        /// Index 0 serves heading level 2, index 1 level 3, and so on.
        /// </summary>
        [Foldout("템플릿")]
        [SerializeField,]
        private UnityUITextTemplate[] _subheadingTemplates;
        
        /// <summary>
        /// Shows the drawn quest count against the cap, for example "3" and "5".
        /// </summary>
        [Foldout("바인딩 된 뷰/모델")]
        [SerializeField]
        private SeparatedValueLabelUIView _separatedValueLabelView;
        
        [Foldout("바인딩 된 뷰/모델")]
        [SerializeField]
        private ToastMessageUIView _toastMessageView;

        /// <summary>
        /// Its interactable flag is flipped and restored after content is added to trigger a layout
        /// pass.
        /// </summary>
        [Foldout("바인딩 된 뷰/모델")]
        [SerializeField]
        private CanvasGroup _canvasGroup;

        [Foldout("바인딩 된 뷰/모델")]
        [SerializeField]
        private KeyGuideGroup _questKeyGuideGroup;

        [Foldout("바인딩 된 뷰/모델")]
        [SerializeField]
        private KeyGuideGroup _noQuestKeyGuideGroup;

        /// <summary>
        /// Height control is turned off during a block's removal transition and back on when it
        /// finishes.
        /// </summary>
        [Foldout("바인딩 된 뷰/모델")]
        [SerializeField]
        private VerticalLayoutGroup _layoutGroup;

        /// <summary>
        /// Rebuilt after each Refresh so navigation matches the blocks now active.
        /// </summary>
        [Foldout("바인딩 된 뷰/모델")]
        [SerializeField]
        private VerticalNavigationAutoConfigure _autoConfigure;

        [Foldout("바인딩 된 뷰/모델")]
        [SerializeField]
        private ScrollRectEnsureVisible _ensureVisible;

        [Foldout("바인딩 된 뷰/모델")]
        [SerializeField]
        private RectTransform _questBoxTransform;

        /// <summary>
        /// Shown when nothing is tracked, and also used as the selection target whenever the wanted
        /// block is missing or inactive.
        /// </summary>
        [Foldout("바인딩 된 뷰/모델")]
        [SerializeField]
        private GameObject _noQuestMessageObject;

        [Foldout("바인딩 된 뷰/모델")]
        [SerializeField]
        private GameObject _newIndicator;

        /// <summary>
        /// Activated only when the open tween completes, but deactivated at once on Close.
        /// </summary>
        [SerializeField, Foldout("바인딩 된 뷰/모델")]
        private GameObject _keyGuideContainer;

        /// <summary>
        /// Parent of every pooled block.
        /// </summary>
        [Foldout("바인딩 된 뷰/모델")]
        [SerializeField]
        private RectTransform _contentContainer;

        [Foldout("이벤트")]
        [SerializeField]
        private UnityEvent _onOpen;

        [Foldout("이벤트")]
        [SerializeField]
        private UnityEvent _onClose;

        /// <summary>
        /// Raised only when the selection moves from one block to a different block.
        /// </summary>
        [SerializeField, Foldout("이벤트")]
        private UnityEvent _onCursorMove;
        
        public bool isVisible => IsVisible;
        
        /// <summary>
        /// Blocks in creation order; after Refresh the first _poolCursor entries are the drawn
        /// quests in sorted order, and the rest are inactive.
        /// </summary>
        private readonly List<QuestBlockUIViewModel> _questBlockPool = new();

        /// <summary>
        /// Last selected block; null after Close, so the first selection after reopening does not
        /// raise _onCursorMove.
        /// </summary>
        private QuestBlockUIViewModel _selectedQuestBlockViewModel;

        /// <summary>
        /// Defaults to DateAscending, the enum's zero value.
        /// </summary>
        private SortMode _sortMode;

        /// <summary>
        /// Non-null while a deferred repaint is waiting for loading to finish, so only one such
        /// coroutine exists at a time.
        /// </summary>
        private Coroutine _repaintDeferredCallRoutine;

        /// <summary>
        /// Last key-guide state, reapplied when the open tween completes so the guide matches the
        /// content drawn while sliding.
        /// </summary>
        private bool _recentKeyGuideState;

        private void Start()
        {
            InitializePools(_questBlockPoolCount);

            // Lets other code close the HUD through the Opsive event "QuestHUDClose"; unregistered
            // in OnDestroy.
            EventHandler.RegisterEvent("QuestHUDClose", Close);
        }

        private void OnDestroy()
        {
            // Removes every MessageSystem subscription of this handler, but only when an object
            // tagged QuestJournal with that component is still found.
            var questJournal = GameObject.FindWithTag("QuestJournal")?.GetComponent<QuestJournal>();

            if (questJournal != null)
            {
                MessageSystem.RemoveListener(this);
            }

            EventHandler.UnregisterEvent("QuestHUDClose", Close);
        }

        private void OnEnable()
        {
            // The cap is enforced only while this component is enabled, because the subscriptions
            // follow OnEnable and OnDisable.
            SubscribeQuestMessages();
        }

        private void OnDisable()
        {
            UnsubscribeQuestMessages();
        }

        public void SubscribeQuestMessages()
        {
            // An empty parameter string subscribes to the message for every parameter, so every
            // quest's messages arrive.
            MessageSystem.AddListener(this, "Quest Track Toggle Changed", string.Empty);
            MessageSystem.AddListener(this, "Quest State Changed", string.Empty);
        }

        public void UnsubscribeQuestMessages()
        {
            MessageSystem.RemoveListener(this, "Quest Track Toggle Changed", string.Empty);
            MessageSystem.RemoveListener(this, "Quest State Changed", string.Empty);
        }

        public void OnMessage(MessageArgs messageArgs)
        {
            // Messages not sent by a Quest are ignored.
            if(messageArgs.sender is not PixelCrushers.QuestMachine.Quest quest) return;

            switch (messageArgs.message)
            {
                case "Quest Track Toggle Changed":

                    // Only a toggle to true is checked; turning tracking off can never exceed the
                    // cap.
                    if(messageArgs.values[0] is not true) return;

                    CheckQuestTrackable(quest, _cannotToggleQuestMessage.GetLocalizedString());
                    break;

                case "Quest State Changed":

                    // Only messages whose first value is null reach the check; in Quest Machine a
                    // non-null first value names a node whose state changed, rather than the quest
                    // itself.
                    if(messageArgs.firstValue is not null) break;

                    CheckQuestTrackable(quest, _cannotAcceptQuestMessage.GetLocalizedString());
                    break;
            }

            return;

            void CheckQuestTrackable(PixelCrushers.QuestMachine.Quest quest, string message)
            {
                // A quest that is not active or not tracked cannot push the count over the cap, so
                // it is skipped.
                if (quest.GetState() != QuestState.Active || !quest.showInTrackHUD) return;

                //Quest state가 Active이고, Traking 상태가 true인 퀘스트의 개수
                int numberOfTrackingQuest = QuestMachine.GetQuestJournal("Player").questList.Count(bc => bc.GetState() == QuestState.Active && bc.showInTrackHUD);
                
                //퀘스트 목록을 전부다 체크했을 때 - 퀘스트 토글 값을 true로 할 수 없는 상태일 때
                if (numberOfTrackingQuest > _maxTrackingSize)
                {
                    // The count already includes this quest, so with a cap of 3 and three tracked
                    // quests, a fourth gives 4 > 3 and its own tracking is turned off.
                    quest.showInTrackHUD = false;

                    NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.High, new SystemMessageFormat(message));
                }
                //퀘스트 등록에 성공했을 때
                else
                {
                    // Quests accepted under the cap stay silent; only a manual toggle gets the
                    // registered message.
                    if(messageArgs.message == "Quest Track Toggle Changed") 
                        NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.High, new SystemMessageFormat(_questRegisteredMessage.GetLocalizedString()));
                }
            }
        }

        /// <summary>
        /// Null yields false; a tracked Successful quest stays hidden unless _showSuccessfulQuests
        /// is set.
        /// </summary>
        private bool IsVisibleQuest(PixelCrushers.QuestMachine.Quest quest)
        {
            if (quest == null) return false;

            var state = quest.GetState();

            return quest.showInTrackHUD && (state == QuestState.Active && _showActiveQuests ||
                                            state == QuestState.Successful && _showSuccessfulQuests ||
                                            state == QuestState.Failed && _showFailedQuests);
        }

        /// <summary>
        /// Returns true at the first visible quest; a null or empty container yields false.
        /// </summary>
        private bool ShouldBeVisible(QuestListContainer questListContainer)
        {
            if (questListContainer == null) return false;

            foreach (var quest in questListContainer.questList)
            {
                if (IsVisibleQuest(quest)) return true;
            }

            return false;
        }

        #region Implementation of IQuestHUD

        /// <summary>
        /// When nothing is visible, only the no-quest message and key guide change; existing blocks
        /// are left as they are.
        /// </summary>
        void IQuestHUD.Show(QuestListContainer questListContainer)
        {
            if (ShouldBeVisible(questListContainer))
            {
                ((IQuestHUD)this).Repaint(questListContainer);

                UpdateKeyGuide(true);
            }
            else
            {
                _noQuestMessageObject.SetActive(true);

                UpdateKeyGuide(false);
            }
        }

        /// <summary>
        /// Leaves the blocks and the box position unchanged and only switches to the no-quest
        /// message and guide.
        /// </summary>
        void IQuestHUD.Hide()
        {
            _noQuestMessageObject.SetActive(true);

            UpdateKeyGuide(false);
        }

        public override void Open(IUIData data = null)
        {
            if (IsOpened)
            {
                return;
            }

            var box = _questBoxTransform;

            // Killing without completing stops a half-finished slide where it is, so the new tween
            // starts from the current position.
            box.DOKill(false);
            // Slides the box left by its width minus one; a width of 400 gives an anchored x of
            // -399.
            box.DOAnchorPosX(-(_questBoxTransform.sizeDelta.x - 1), HUD_MOVE_DURATION).SetEase(Ease.InSine, HUD_MOVE_EASE_AMPLITUDE, HUD_MOVE_EASE_PERIOD)
                .OnComplete(() =>
                {
                    _keyGuideContainer.SetActive(true);

                    UpdateKeyGuide(_recentKeyGuideState);
                });

            GameInputManager.SwitchCurrentActionMapWithBinding(_openedActionMap, true);

            // Every block is deselected first, then the first pool entry is selected; if it is
            // inactive because nothing was drawn, SetSelectedGameObject falls back to the no-quest
            // object.
            if (_questBlockPool.Count > 0)
            {
                foreach (var viewModel in _questBlockPool)
                {
                    viewModel.OnDeselect?.Invoke();
                }

                SetSelectedGameObject(_questBlockPool[0].gameObject);
            }
            else
            {
                EventSystem.current.SetSelectedGameObject(null);
            }

            // Opening the panel counts as seeing new quests, so the indicator is cleared.
            _newIndicator.SetActive(false);

            _onOpen.Invoke();

            IsOpened = true;
        }

        public override void Close()
        {
            if (!IsOpened)
            {
                return;
            }

            var box = _questBoxTransform;

            box.DOKill(false);
            // Returns the box to x = 0 with the same timing and ease as Open.
            box.DOAnchorPosX(0, HUD_MOVE_DURATION).SetEase(Ease.InSine, HUD_MOVE_EASE_AMPLITUDE, HUD_MOVE_EASE_PERIOD);

            // Restores the action map that was active before Open switched to _openedActionMap.
            GameInputManager.SwitchCurrentActionMapToPreviousActionMap();

            EventSystem.current.SetSelectedGameObject(null);

            _selectedQuestBlockViewModel = null;

            _onClose.Invoke();

            _keyGuideContainer.SetActive(false);

            IsOpened = false;
        }

        void IQuestHUD.Toggle(QuestListContainer questListContainer)
        {
        }

        void IQuestHUD.Repaint(QuestListContainer questListContainer)
        {
            // A call that arrives while a deferred repaint is pending is dropped, and the pending
            // one repaints with the container captured by the first call.
            if (GameLoader.IsLoading)
            {
                _repaintDeferredCallRoutine ??= GlobalCoroutineRunner.StartCoroutine(Call());

                return;
            }

            Debug.Log("[QuestHUDController] Repaint!");

            // The else branch clears every block and sets the label to zero over the cap.
            if (ShouldBeVisible(questListContainer))
            {
                Refresh(questListContainer);

                _noQuestMessageObject.SetActive(false);

                UpdateKeyGuide(true);
            }
            else
            {
                ResetPools();
                _noQuestMessageObject.SetActive(true);
                UpdateKeyGuide(false);
                _newIndicator.SetActive(false);
                _separatedValueLabelView.SetContent("0", _maxTrackingSize.ToString());
            }

            return;

            [System.Diagnostics.DebuggerStepThrough]
            IEnumerator Call()
            {
                // Polls each frame until loading ends.
                yield return new WaitUntil(() => !GameLoader.IsLoading);

                // Stops if this component was destroyed while waiting.
                if (!this) yield break;

                // Cleared before repainting so that a repaint during a later load can schedule a
                // new coroutine.
                _repaintDeferredCallRoutine = null;

                ((IQuestHUD)this).Repaint(questListContainer);
            }
        }

        /// <summary>
        /// Needs ResetPools first, because the cursor indexes the next free block; i ends equal to
        /// the number of blocks filled, so three visible of five quests shows "3".
        /// </summary>
        private void Refresh(QuestListContainer questListContainer)
        {
            ResetPools();
            var i = 0;

            foreach (var quest in SortQuestList(questListContainer))
            {
                if (IsVisibleQuest(quest))
                {
                    var state = quest.GetState();

                    // When the cursor reaches the end, one block is appended, so the pool never
                    // shrinks and grows only as needed.
                    if (_poolCursor >= _questBlockPool.Count)
                    {
                        ExpandPools();
                    }

                    var viewModel = _questBlockPool[_poolCursor];

                    // Fills the block's header; content added below is appended after it and
                    // destroyed by the next ResetPools.
                    viewModel.SetContent(quest);
                    viewModel.gameObject.SetActive(true);

                    // Contents.
                    var stateInfo = quest.GetStateInfo(state);
                    // One list is reused for the quest's state content and then cleared for each
                    // node.
                    var contents = new List<QuestContent>();
                    contents.AddRange(stateInfo.GetContentList(QuestContentCategory.HUD));

                    AddContents(contents, viewModel.transform);

                    // Node content:
                    var nodeList = quest.nodeList;

                    // Only active nodes contribute, in nodeList order, all into the same block as
                    // the quest's own content.
                    foreach (var node in nodeList.Where(node => node.GetState() == QuestNodeState.Active))
                    {
                        contents.Clear();

                        var nodeContents = node.GetContentList(QuestContentCategory.HUD);

                        // A node may have no HUD content list; null is skipped rather than added.
                        if(nodeContents is not null) contents.AddRange(nodeContents);

                        AddContents(contents, viewModel.transform);
                    }

                    _poolCursor++;

                    i = _poolCursor;
                }
            }

            _separatedValueLabelView.SetContent(i.ToString(), _maxTrackingSize.ToString());

            _autoConfigure.AutoConfigure();
        }

        /// <summary>
        /// Returns a deferred sequence evaluated by Refresh's loop. DateDescending keeps the
        /// journal order and DateAscending reverses it. OrderBy is stable, so quests with equal
        /// category priority keep their journal order.
        /// </summary>
        private IEnumerable<PixelCrushers.QuestMachine.Quest> SortQuestList(QuestListContainer questListContainer)
        {
            var list = questListContainer.questList;

            var listEnumerable = _sortMode switch
            {
                SortMode.DateAscending => list.AsEnumerable().Reverse(),
                SortMode.DateDescending => list,
                SortMode.CategoryPriorityAscending => list.OrderBy(ConvertQuestToCategoryPriority),
                SortMode.CategoryPriorityDescending => list.OrderByDescending(ConvertQuestToCategoryPriority),
                _ => list
            };

            return listEnumerable;
            
            [System.Diagnostics.DebuggerStepThrough]
            int ConvertQuestToCategoryPriority(PixelCrushers.QuestMachine.Quest quest)
            {
                // Priority comes from the converter in two steps: quest to field name, then field
                // name to priority.
                var fieldName = _questGroupConverter.GetFieldName(quest);
                
                return _questGroupConverter.GetCategoryPriority(fieldName);
            }
        }

        bool IQuestHUD.IsGroupExpanded(string groupName)
        {
            return false;
        }

        void IQuestHUD.ToggleGroup(string groupName)
        {
        }

        #endregion

        /// <summary>
        /// A null list adds nothing, but the interactable flip still runs for an empty list.
        /// </summary>
        private void AddContents(List<QuestContent> contents, Transform parent)
        {
            if (contents is null) return;

            for (var i = 0; i < contents.Count; i++)
            {
                AddContent(contents[i], parent);
            }

            //Layout 재계산을 위해!!
            var x = _canvasGroup.interactable;
            
            // Flipping and restoring leaves the final value unchanged.
            _canvasGroup.interactable = !x;
            _canvasGroup.interactable = x;
        }

        /// <summary>
        /// Checks run in order, so content matching an earlier type never reaches a later branch,
        /// and content of any other type adds nothing.
        /// </summary>
        private void AddContent(QuestContent content, Transform parent)
        {
            if (content == null) return;

            if (content is HeadingTextQuestContent headingContent) // Heading
            {
                AddHeadingContent(headingContent, parent);
            }
            else if (content is BodyTextQuestContent bodyContent) // Body
            {
                AddBodyContent(bodyContent, parent);
            }
            else if(content is BaseBodyTextQuestContent baseBodyTextQuestContent) // Body Theme 등
            {
                AddBodyContent(baseBodyTextQuestContent, parent);
            }
        }

        private void AddHeadingContent(HeadingTextQuestContent headingContent, Transform parent)
        {
            // The clone is activated because the template itself may be inactive.
            var go = Instantiate(GetHeadingTemplate(headingContent.headingLevel), parent, false);
            
            go.gameObject.SetActive(true);
            
            go.Assign(headingContent.runtimeText);
        }

        private void AddBodyContent(BodyTextQuestContent bodyContent, Transform parent)
        {
            var go = Instantiate(_questBodyTemplate, parent, false);
            
            var textTemplate = go.GetComponentInChildren<UnityUITextTemplate>();

            textTemplate.gameObject.SetActive(true);

            textTemplate.Assign(bodyContent.runtimeText);
        }

        /// <summary>
        /// Potion delivery content produces two lines, a theme line and then the body line. Any
        /// other content of this base type produces only the body line.
        /// </summary>
        private void AddBodyContent(BaseBodyTextQuestContent bodyContent, Transform parent)
        {
            if (bodyContent is PotionDeliveryDataTextQuestContent potionDeliveryDataTextQuestContent)
            {
                var theme = potionDeliveryDataTextQuestContent.Theme;
                var go = Instantiate(_questBodyThemeTemplate, parent, false);
                var textTemplate = go.GetComponentInChildren<UnityUITextTemplate>();
        
                textTemplate.gameObject.SetActive(true);

                switch (theme)
                {
                    case LevelThemeType.GreenForest: textTemplate.Assign(_greenForestThemeName.GetLocalizedString()); break;
                    case LevelThemeType.RainbowForest: textTemplate.Assign(_rainbowForestThemeName.GetLocalizedString()); break;
                    case LevelThemeType.StarSeaCave: textTemplate.Assign(_starSeaCaveThemeName.GetLocalizedString()); break;
                    // An unknown theme logs an error and leaves the theme line's text unassigned;
                    // any value outside the listed cases throws.
                    case LevelThemeType.Unknown: Debug.LogError($"[{typeof(QuestHUDController)}] 물약 납품 퀘스트의 테마가 정상적으로 입력되어있지 않습니다."); break;
                    default: throw new ArgumentOutOfRangeException();
                }
            }

            var go_ = Instantiate(_questBodyTemplate, parent, false);
            
            var textTemplate_ = go_.GetComponentInChildren<UnityUITextTemplate>();
        
            textTemplate_.gameObject.SetActive(true);

            textTemplate_.Assign(bodyContent.Text);
        }

        /// <summary>
        ///     Gets the content's heading template based on its heading level.
        /// </summary>
        private UnityUITextTemplate GetHeadingTemplate(int level)
        {
            // Levels 1 and below use the main template; level 3 maps to subheading index 1.
            if (level <= 1) return _questHeadingTemplate;

            var subheadingIndex = level - 2; // 0 = first heading below level 1.

            if (_subheadingTemplates != null && subheadingIndex < _subheadingTemplates.Length &&
                _subheadingTemplates[subheadingIndex] != null)
            {
                return _subheadingTemplates[subheadingIndex];
            }

            // A missing or null subheading falls back to the main template, with a warning only in
            // debug builds.
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning(
                    $"Quest Machine: Quest content wants to use heading level {level} but"
                    + " no template is defined for it in the UI. Using the main heading template.", this);
            }

            return _questHeadingTemplate;
        }

        #region Pools

        #region Pool System

        /// <summary>
        ///     다음에 사용할 풀의 위치
        /// </summary>
        private int _poolCursor;

        /// <summary>
        ///     Pools 을 초기화합니다.
        /// </summary>
        private void InitializePools(int poolCount)
        {
            for (var i = 0; i < poolCount; i++)
            {
                ExpandPools();
            }
        }

        /// <summary>
        ///     사용이 끝난 Pools 을 재사용 가능하게 바꿉니다.
        /// </summary>
        private void ResetPools()
        {
            // Rewinding the cursor makes every block reusable from index 0.
            _poolCursor = 0;

            foreach (var viewModel in _questBlockPool)
            {
                var isHeader = true;

                // The first child of each block is kept as the header; Destroy is deferred to the
                // end of the frame, so the transform can be enumerated while its children are
                // removed.
                foreach (Transform element in viewModel.transform)
                {
                    if (isHeader)
                    {
                        isHeader = false;
                    }
                    else
                    {
                        Destroy(element.gameObject);
                    }
                }

                viewModel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        ///     Pools 를 키워 사용할 수 있게끔 바꿉니다.
        /// </summary>
        private void ExpandPools()
        {
            // New blocks are parented under the content container, start inactive, and get their
            // listeners wired once here.
            var viewModel = Instantiate(_questBlockTemplate, _contentContainer, false).GetComponent<QuestBlockUIViewModel>();

            viewModel.gameObject.SetActive(false);

            _questBlockPool.Add(viewModel);
            viewModel.OnSelect.AddListener(QuestBlock_OnSelect);
            viewModel.OnSort.AddListener(QuestBlock_OnSort);
            viewModel.OnRemoveTransitionStarted.AddListener(QuestBlock_OnRemoveStart);
            viewModel.OnRemoveTransitionFinished.AddListener(QuestBlock_OnRemoveEnd);
            viewModel.OnSubmit.AddListener(OnSubmit);
        }
        #endregion
        
        /// <summary>
        ///     퀘스트 블록이 선택되었을 때 호출할 Call Back 값
        /// </summary>
        private void QuestBlock_OnSelect(QuestBlockUIViewModel questBlockViewModel)
        {
            // Scrolls the selected block into the centre before any state changes.
            _ensureVisible.CenterOnItem(questBlockViewModel.transform as RectTransform);

            if (_selectedQuestBlockViewModel)
            {
                // A cursor move is recorded only when a valid, different block is selected.
                if (questBlockViewModel && _selectedQuestBlockViewModel != questBlockViewModel)
                {
                    _selectedQuestBlockViewModel = questBlockViewModel;
                    
                    _onCursorMove?.Invoke();
                }
            }
            else
            {
                _selectedQuestBlockViewModel = questBlockViewModel;
            }
        }

        /// <summary>
        ///     정렬 이벤트가 발동했을 때 호출할 Call Back 값
        /// </summary>
        private void QuestBlock_OnSort()
        {
            // The selection is saved and cleared before the repaint rebuilds the blocks, then
            // restored one frame later.
            var selectedGameObject = EventSystem.current.currentSelectedGameObject;

            EventSystem.current.SetSelectedGameObject(null);

            _sortMode = GetNextSortMode();
            
            LocalizedString toastMessage = _sortMode switch
            {
                SortMode.DateAscending => _dateAscendingSortMessage,
                SortMode.DateDescending => _dateDescendingSortMessage,
                SortMode.CategoryPriorityAscending => _categoryPriorityAscendingSortMessage,
                SortMode.CategoryPriorityDescending => _categoryPriorityDescendingSortMessage,
                _ => throw new ArgumentOutOfRangeException(nameof(_sortMode), _sortMode, null)
            };

            _toastMessageView.SetContent(toastMessage.GetLocalizedString());
            
            // Asks the Player journal to repaint, which is how the new sort order is drawn.
            RepaintUIs();

            StartCoroutine(Recover());

            return;
            
            [System.Diagnostics.DebuggerStepThrough]
            SortMode GetNextSortMode() => (SortMode)(int)Mathf.Repeat((int)_sortMode + 1, Enum.GetValues(typeof(SortMode)).Length);
            
            [System.Diagnostics.DebuggerStepThrough]
            IEnumerator Recover()
            {
                yield return null;
                
                EventSystem.current.SetSelectedGameObject(selectedGameObject);
            }
        }

        /// <summary>
        ///     퀘스트를 제거하기 시작했을 때 호출할 Call Back 값
        /// </summary>
        private void QuestBlock_OnRemoveStart()
        {
            // While off, the layout group stops setting child heights, so a block's removal
            // animation can change its own height.
            _layoutGroup.childControlHeight = false;
        }

        /// <summary>
        ///     퀘스트를 제거했을 때 호출할 Call Back 값
        /// </summary>
        private void QuestBlock_OnRemoveEnd()
        {
            // Height control is restored before the repaint so the rebuilt blocks are laid out
            // normally.
            _layoutGroup.childControlHeight = true;

            var selectedGameObject = EventSystem.current.currentSelectedGameObject;

            var index = 0;

            // Counts the active blocks before the selected one; if the selection is not found,
            // index ends at the active count.
            foreach (var viewModel in _questBlockPool)
            {
                if (viewModel.gameObject.activeSelf)
                {
                    if (viewModel.gameObject == selectedGameObject) break;

                    index++;
                }
            }

            RepaintUIs();

            // Picks the pool entry just before the old position, clamped to 0. If the third block
            // was selected (index 2), entry 1 is chosen, and an inactive or missing entry falls
            // back to the no-quest object.
            var target = _questBlockPool.Where(block => block.gameObject != null).ElementAtOrDefault(Math.Max(0, index - 1));

            SetSelectedGameObject(target?.gameObject);
        }

        #endregion

        /// <summary>
        /// Closes the HUD before naming "Quest" as the consolidated UI's current page and
        /// requesting a delayed open of that UI.
        /// </summary>
        public void OnSubmit()
        {
            Close();

            ConsolidateUIManager.CurrentUI = "Quest";

            UIInputControlForwardingObserver.NotifyDelayOpen("DefaultUI/ConsolidateUI");
        }

        private void RepaintUIs()
        {
            var questJournal = QuestMachine.GetQuestJournal("Player");

            questJournal.RepaintUIs();
        }

        /// <summary>
        /// Stores the state for Open to reapply, then shows one key-guide group and hides the
        /// other.
        /// </summary>
        private void UpdateKeyGuide(bool hasQuest)
        {
            _recentKeyGuideState = hasQuest;

            if (hasQuest)
            {
                _questKeyGuideGroup.Show();

                _noQuestKeyGuideGroup.Hide();
            }
            else
            {
                _noQuestKeyGuideGroup.Show();

                _questKeyGuideGroup.Hide();
            }
        }

        private void SetSelectedGameObject(GameObject target)
        {
            // A null or inactive target redirects selection to the no-quest object, so the
            // EventSystem always gets an object when this is called.
            if (target == null || !target.activeSelf)
            {
                EventSystem.current.SetSelectedGameObject(_noQuestMessageObject);

                return;
            }

            EventSystem.current.SetSelectedGameObject(target);
        }

        /// <summary>
        /// The declaration order is the cycle order used by QuestBlock_OnSort; a new member also
        /// needs a toast case there, otherwise that switch throws.
        /// </summary>
        public enum SortMode
        {
            DateAscending = 0,
            DateDescending = 1,
            CategoryPriorityAscending = 2,
            CategoryPriorityDescending = 3,
        }
    }
}
