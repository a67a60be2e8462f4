/*
 * Lists one theme's delivery quests and reports item events to the page.
 * SetDeliveryQuestContainerData builds item models sorted by difficulty. OnItemAdded and
 * OnItemRemoved wire each item's events to this container's UnityEvents. Each selection refreshes
 * the preview panel for that index. Each deselect recomputes whether the owning theme button
 * should still show its new badge.
 */
using TalviNex.Core.Delivery.Potion;
using TalviNex.UI.Core.UVMP.Components;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Events;

namespace TalviNex.UI.IndividualNPCQuest.ViewModels
{
    public class DeliveryQuestListContainerUIViewModel : ListContainerUIViewModel<QuestListItemUIModel, DeliveryQuestListContainerItemUIViewModel>
    {
        [field: SerializeField] public UnityEvent<int> OnItemSelected { get; private set; }
        [field: SerializeField] public UnityEvent OnItemSubmitted { get; private set; }

        [SerializeField] private QuestPreviewUIViewModel _questPreviewUIViewModel;
        [SerializeField] private DeliveryQuestUIContainerController _containerController;

        public string NPCName { get; set; }

        /// <summary>
        /// Evaluated when models are built, so NPCName must be set before
        /// SetDeliveryQuestContainerData. For example, NPCName "X" gives
        /// "People/X/Quest/PotionDelivery/Default".
        /// </summary>
        private string _conversationTitle { get => "People/" + NPCName + "/Quest/PotionDelivery/Default"; }

        /// <summary>
        /// Creates the events if serialization left them null, then hooks the preview refresh to
        /// selection.
        /// </summary>
        private void Start()
        {
            OnItemSubmitted ??= new UnityEvent();
            OnItemSelected ??= new UnityEvent<int>();

            OnItemSelected.AddListener(UpdatePreviewPage);
        }

        private void OnDestroy() => OnItemSelected.RemoveListener(UpdatePreviewPage);

        protected override void OnUpdateData()
        {

        }

        /// <summary>
        /// Method-group delegates on the same target and method compare equal, so OnItemRemoved's
        /// -= detaches exactly what is added here.
        /// </summary>
        protected override void OnItemAdded(DeliveryQuestListContainerItemUIViewModel itemViewModel)
        {
            itemViewModel.OnSubmit += OnItemSubmitted.Invoke;
            itemViewModel.OnSelect += OnItemSelected.Invoke;
            itemViewModel.OnDeselect += CheckAllQuestRead;
        }

        protected override void OnItemRemoved(DeliveryQuestListContainerItemUIViewModel itemViewModel)
        {
            itemViewModel.OnSubmit -= OnItemSubmitted.Invoke;
            itemViewModel.OnSelect -= OnItemSelected.Invoke;
            itemViewModel.OnDeselect -= CheckAllQuestRead;
        }

        /// <summary>
        /// GetComponentsInChildren without includeInactive skips inactive items, so only visible
        /// items count toward the unread check.
        /// </summary>
        private void CheckAllQuestRead()
        {
            var existNoneReadQuest = System.Array.Find(gameObject.GetComponentsInChildren<DeliveryQuestListContainerItemUIViewModel>(), x => x.IsNewQuest);
            if (existNoneReadQuest != null)
            {
                MarkAllQuestRead(true);
                return;
            }
            MarkAllQuestRead(false);
        }

        /// <summary>
        /// Sets the badge on the theme button on the controller's object. It passes true while any
        /// visible child is still new and false once none is.
        /// </summary>
        private void MarkAllQuestRead(bool isRead)
        {
            if (_containerController.TryGetComponent(out QuestListContainerItemUIViewModel _conatinerUIViewModel))
                _conatinerUIViewModel.IsNewQuest = isRead;
        }

        /// <summary>
        /// Fills only an empty list; later calls do nothing until Clear unloads the data. Every
        /// item gets the same conversation title and entry 0.
        /// </summary>
        public void SetDeliveryQuestContainerData(List<DeliveryQuestData> deliveryQuestDatas)
        {
            var questList = deliveryQuestDatas;
            if (GetItemAmount() <= 0)
            {
                SetData(
                questList
                    .OrderBy(questData => questData.Difficulty)
                    .Select(questData => new QuestListItemUIModel()
                    {
                        ID = questData.ID,
                        Name = questData.Title,
                        Summary = questData.Summary,
                        QuestDataState = questData.QuestDataState,
                        Type = questData.QuestType,
                        Conversation = this._conversationTitle,
                        ConversationEntryID = 0,
                        IsNewQuest = questData.IsNewQuest
                    })
                    );
            }
        }

        /// <summary>
        /// An index past the model list, or a model with no summary, hides the preview. Otherwise
        /// the preview is shown and filled. SetActive is called only when the state actually
        /// changes.
        /// </summary>
        public void UpdatePreviewPage(int index)
        {
            var go = _questPreviewUIViewModel.gameObject;
            if (_modelList.Count <= index)
            {
                if (go.activeSelf)
                    go.SetActive(false);

                return;
            }

            if (string.IsNullOrEmpty(_modelList[index].Summary))
            {
                if (go.activeSelf)
                    go.SetActive(false);

                return;
            }
            else
            {
                if (go.activeSelf == false)
                    go.SetActive(true);

                _questPreviewUIViewModel.SetContent(_modelList[index]);
            }
        }

        public void Clear()
        {
            UnloadData();
        }
    }
}
