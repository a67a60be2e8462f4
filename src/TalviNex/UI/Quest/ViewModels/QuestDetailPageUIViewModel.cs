/*
 * Fills a quest detail page from a Quest Machine quest instance. It shows the title, a synopsis,
 * reward icons, goal text built from node HUD content, and a numbered story-progression list of
 * condition and passthrough nodes. Open takes the synopsis and rewards from potion delivery data,
 * from a QuestInfoTable entry, or falls back to empty values; it then rebuilds the node list and
 * starts a one-frame coroutine that scrolls the list to the top. TrySelectNode and UnselectNode
 * work as a pair: the first swaps the "UI.Quest" action map for "UI.QuestNode" and saves the
 * current UI selection, and the second undoes both. OnMove scrolls the list by one item's share of
 * the height.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using PixelCrushers.QuestMachine;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.Delivery.Potion;
using TalviNex.UI.Core.UVMP.Components;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using QuestNode = PixelCrushers.QuestMachine.QuestNode;
using UltimateInventorySystem = TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;

namespace TalviNex.UI.Quest.ViewModels
{
    public class
        QuestDetailPageUIViewModel : PageUIViewModel<PageUIView>
    {
        // 属性

        private readonly StringBuilder _stringBuilder = new();

        /// <summary>
        /// Backing fields for the two text properties below; each setter also writes straight to
        /// its text view.
        /// </summary>
        private string _descriptionText;
        private string _goalText;

        /// <summary>
        /// Set only when TrySelectNode succeeds, and restored as the UI selection by UnselectNode.
        /// </summary>
        private GameObject _selectedObjectBeforeSelectNode;

        /// <summary>
        /// Raised at the end of TrySelectNode and UnselectNode.
        /// </summary>
        [SerializeField] private UnityEvent _onSelect;
        [SerializeField] private UnityEvent _onUnselect;

        [SerializeField] private TextMeshProUGUI _nameTextView;
        [SerializeField] private TextMeshProUGUI _descriptionTextView;

        [SerializeField] private TextMeshProUGUI _goalTextView;

        /// <summary>
        /// Filled by position from the reward icon list; slots past the last icon are deactivated.
        /// </summary>
        [SerializeField] private UltimateInventorySystem.ItemSlotUIView[] _rewardItemSlotUIViews;

        [SerializeField]
        private QuestNodeListContainerUIViewModel _storyProgressionListContainerViewModel;

        [SerializeField]
        private VerticalNavigationAutoConfigure _storyProgressionNavigationAutoConfigureView;

        [SerializeField] private GameObject _storyProgressionAreaCursorView;

        [SerializeField] private ScrollRect _storyProgressionScrollRectView;

        /// <summary>
        /// Keeping the field and the text view in one setter means _descriptionTextView must be
        /// assigned before any write.
        /// </summary>
        private string DescriptionText {
            get => _descriptionText;
            set {
                _descriptionText = value;
                _descriptionTextView.text = value;
            }
        }

        private string GoalText {
            get => _goalText;
            set {
                _goalText = value;
                _goalTextView.text = _goalText;
            }
        }

        /// <summary>
        /// Kept so that a reopen or an unbind can stop a scroll-to-top that is still waiting for
        /// its frame.
        /// </summary>
        private Coroutine _waitForScrollCoroutine;

        protected override void UnbindViews()
        {
            base.UnbindViews();

            // Unbinding while the coroutine is pending stops it, so it cannot touch the scroll
            // rect afterwards.
            if (_waitForScrollCoroutine == null)
            {
                return;
            }

            StopCoroutine(_waitForScrollCoroutine);
            _waitForScrollCoroutine = null;
        }

        // 函式

        public void Open(QuestDetailPageItemModel model)
        {
            _view.Open();

            // The result is used without a null check, so model.QuestId must resolve to a quest
            // instance.
            var quest = PixelCrushers.QuestMachine.QuestMachine.GetQuestInstance(model.QuestId);
            _nameTextView.text = quest.title.value;

            // 報酬品
            var isStateSuccessful = quest.GetState() == QuestState.Successful;

            var isPotionDeliveryQuest =
                DeliveryQuestUtility.IsPotionDeliveryQuest(quest);

            var questInfoTable = ContentDatabaseHandler.GetTable<QuestInfoTable>();
            // May be null; a null value also makes the story list fall back to the quest's own
            // node list.
            var questInfo = questInfoTable.GetQuestInfoModel(quest);

            // The delivery check comes first, so a potion delivery quest never uses questInfo's
            // synopsis or rewards, even when questInfo exists.
            if (isPotionDeliveryQuest)
            {
                if (DeliveryQuestUtility.GetDeliveryData(quest) is
                    PotionDeliveryData potionDeliveryData)
                {
                    // Must run before RewardInformation is read, because that property is read
                    // right after this call.
                    potionDeliveryData.CreateRewardInformation(
                        quest.questGiverID.value);
                    var deliveryRewardInformation =
                        potionDeliveryData.RewardInformation;

                    DescriptionText = potionDeliveryData.QuestSynopsysText;
                    // A potion delivery quest always shows exactly one reward slot.
                    UpdateRewardSlots(isStateSuccessful,
                        new[] { deliveryRewardInformation.Icon });
                }
                else
                {
                    // Reached when the delivery data is not PotionDeliveryData.
                    DescriptionText = string.Empty;
                    UpdateRewardSlots(isStateSuccessful,
                        Array.Empty<Sprite>());
                }
            }
            else if (questInfo != null)
            {
                DescriptionText = questInfo.SynopsysText;
                UpdateRewardSlots(isStateSuccessful, questInfo.RewardIcons);
            }
            else
            {
                DescriptionText = string.Empty;
                UpdateRewardSlots(isStateSuccessful, Array.Empty<Sprite>());
            }

            UpdateGoal(quest, isPotionDeliveryQuest, isStateSuccessful);

            // 劇情列表

            _storyProgressionListContainerViewModel.UnloadData();

            // QuestInfoTable nodes take precedence over the instance's nodeList when an entry
            // exists.
            var nodeList = questInfo == null
                ? quest.nodeList
                : questInfo.QuestNodes;

            // Inactive nodes are dropped unless the quest succeeded, and only Condition and
            // Passthrough nodes are kept. Index is assigned after both filters, so numbering has
            // no gaps. For example, an active quest with condition A active, condition B inactive
            // and passthrough C true yields A at index 0 and C at index 1.
            _storyProgressionListContainerViewModel.SetData(nodeList
                .Where(node =>
                    isStateSuccessful || node.GetState() != QuestNodeState.Inactive)
                .Where(node => node.nodeType
                    is QuestNodeType.Condition
                    or QuestNodeType.Passthrough)
                .Select((questNode, index) => new QuestNodeListContainerItemModel
                {
                    QuestNode = questNode,
                    Index = index
                }));
            // Called after SetData so that navigation is configured over the newly set items.
            _storyProgressionNavigationAutoConfigureView.AutoConfigure();

            // Stops a scroll still pending from an earlier Open so that only one coroutine runs.
            if (_waitForScrollCoroutine != null)
            {
                StopCoroutine(_waitForScrollCoroutine);
            }

            _waitForScrollCoroutine = StartCoroutine(
                WaitForScrollRectUpdateThenScrollToTop());
        }

        /// <summary>
        /// The icon is set in both branches; success only changes the slot state from Hidden to
        /// Normal. For example, with 3 slots and 1 icon, slot 0 shows that icon and slots 1 and 2
        /// are deactivated.
        /// </summary>
        private void UpdateRewardSlots(bool isSuccessful,
            IReadOnlyList<Sprite> icons)
        {
            for (var index = 0; index < _rewardItemSlotUIViews.Length; index++)
            {
                var itemSlots = _rewardItemSlotUIViews[index];

                if (index >= icons.Count)
                {
                    itemSlots.gameObject.SetActive(false);
                    continue;
                }

                itemSlots.gameObject.SetActive(true);

                var itemIcon = icons[index];

                if (isSuccessful)
                {
                    itemSlots.SetSprite(itemIcon, null);
                    itemSlots.ClearAmountTotal();
                    itemSlots.SetState(UltimateInventorySystem
                        .ItemSlotUIViewState.Normal);
                }
                else
                {
                    itemSlots.SetSprite(itemIcon, null);
                    itemSlots.ClearAmountTotal();
                    itemSlots.SetState(
                        UltimateInventorySystem.ItemSlotUIViewState.Hidden);
                }
            }
        }

        /// <summary>
        /// Collects the HUD text of active nodes. For a successful potion delivery quest it also
        /// includes every condition and passthrough node. Each content entry is followed by a blank
        /// line.
        /// </summary>
        private void UpdateGoal(PixelCrushers.QuestMachine.Quest quest,
            bool isPotionDeliveryQuest,
            bool isStateSuccessful)
        {
            #region String Method

            // The arms are checked in order and the first match wins; any other content type
            // yields an empty string, which still adds blank lines.
            string GetContentText(QuestContent questContent)
            {
                return questContent switch
                {
                    HeadingTextQuestContent headingTextQuestContent => headingTextQuestContent.runtimeText,
                    BodyTextQuestContent bodyTextQuestContent => bodyTextQuestContent.runtimeText,
                    BaseBodyTextQuestContent baseBodyTextQuestContent => baseBodyTextQuestContent.Text,
                    _ => string.Empty,
                };
            }

            #endregion

            // The builder is a reused field, so without clearing it the previous quest's goals
            // would remain in front.
            _stringBuilder.Clear();

            foreach (var node in quest.nodeList)
            {
                var isNodeActive = node.GetState() == QuestNodeState.Active;
                // Finished nodes are included only for successful delivery quests; otherwise only
                // nodes in the Active state contribute.
                var isNodeFinish = isPotionDeliveryQuest &&
                                   isStateSuccessful &&
                                   node.nodeType is QuestNodeType.Condition
                                       or QuestNodeType.Passthrough;

                if (!isNodeActive && !isNodeFinish)
                {
                    continue;
                }

                // The Active-state info is read even for finished nodes, so they show their
                // active-stage HUD text.
                var stateInfo =
                    node.GetStateInfo(QuestNodeState.Active);
                var bodyContentList =
                    stateInfo.GetContentList(
                        QuestContentCategory.HUD);

                foreach (var content in bodyContentList)
                {
                    _stringBuilder.AppendLine(GetContentText(content));
                    _stringBuilder.AppendLine();
                }
            }

            GoalText = _stringBuilder.ToString();
        }

        private IEnumerator
            WaitForScrollRectUpdateThenScrollToTop()
        {
            // Waits one frame for the list's layout to update before scrolling; a normalized
            // position of 1 is the top.
            yield return null;

            _storyProgressionScrollRectView.verticalNormalizedPosition = 1;
        }

        /// <summary>
        /// The page can already be closed when this runs; the list is still unloaded, but the view
        /// is closed only if it is open.
        /// </summary>
        public void Close()
        {
            _storyProgressionListContainerViewModel.UnloadData();

            if (_view.IsOpened)
            {
                _view.Close();
            }
        }

        /// <summary>
        /// Returns false without changing input, cursor or selection when the list has no rows.
        /// </summary>
        public bool TrySelectNode()
        {
            if (_storyProgressionListContainerViewModel.transform.childCount == 0)
            {
                return false;
            }

            var inputActions = GameInputManager.PlayerInput;

            // 關閉上一層 Action Map
            inputActions.actions.FindActionMap("UI.Quest")
                .Disable();
            // 進入新的 Action Map
            GameInputManager.SwitchCurrentActionMapWithBinding(
                "UI.QuestNode");

            // Shows the story list cursor while node selection is active.
            _storyProgressionAreaCursorView.SetActive(true);

            // 切換 UI Selection
            _selectedObjectBeforeSelectNode =
                EventSystem.current.currentSelectedGameObject;
            // Saves the current selection first so that UnselectNode can hand it back after focus
            // moves to the scroll rect.
            EventSystem.current.SetSelectedGameObject(
                _storyProgressionScrollRectView.gameObject);
            _onSelect?.Invoke();

            return true;
        }

        /// <summary>
        /// Undoes TrySelectNode: it hides the cursor, returns to the previous action map,
        /// re-enables "UI.Quest" and restores the saved selection.
        /// </summary>
        public void UnselectNode()
        {
            _storyProgressionAreaCursorView.SetActive(false);

            var inputActions = GameInputManager.PlayerInput;

            // 關閉原有 Action Map
            GameInputManager.SwitchCurrentActionMapToPreviousActionMap();
            // 開啟 Action Map
            inputActions.actions
                .FindActionMap("UI.Quest").Enable();

            EventSystem.current.SetSelectedGameObject(_selectedObjectBeforeSelectNode);
            _onUnselect?.Invoke();
        }

        /// <summary>
        /// The cast requires AxisEventData; other event data throws InvalidCastException.
        /// </summary>
        public void OnMove(BaseEventData eventData)
        {
            var axisEventData = (AxisEventData)eventData;

            // Left and right map to 0, so they do not move the list.
            var direction = axisEventData.moveDir switch
            {
                MoveDirection.Up => 1f,
                MoveDirection.Down => -1f,
                _ => 0f
            };

            // One step is 1 divided by the row count. For example, with 4 rows a Down move changes
            // the position by -0.25.
            var totalItemsInScrollRect =
                _storyProgressionListContainerViewModel.transform.childCount;

            // 滑動時候改用 totalItemsInScrollRect 來平均分配
            var verticalNormalizePositionStep =
                direction / totalItemsInScrollRect;

            // 移動滑動條
            _storyProgressionScrollRectView.verticalNormalizedPosition +=
                verticalNormalizePositionStep;
        }
    }
}
