/*
 * Drives a collapsible delivery-quest list placed directly after this object among its siblings.
 * Toggling either opens the list with the current NPC's quest data or clears and hides it. Before
 * opening, any quest the manager lists as already read loses its new flag. A separate indicator
 * row shows successful quests, then in-progress quests, out of a maximum. NPCName and
 * DeliveryQuestDatas must be set before the container is opened.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

using NaughtyAttributes;

using GameplayIngredients;

using TalviNex.UI.Core.UVMP;
using TalviNex.UI.IndividualNPCQuest.ViewModels;

namespace TalviNex.UI.IndividualNPCQuest.ViewModels
{
    public class DeliveryQuestUIContainerController : MonoBehaviour
    {
        [FormerlySerializedAs("_deliveryQuestListContainerUIViewModel")]
        [SerializeField]
        private DeliveryQuestListContainerUIViewModel _containerUIViewModel;

        [SerializeField]
        private ContentSizeFitter _contentSizeFitter;

        [SerializeField]
        private QuestProgressIndicatorUIViewModel _questProgressIndicatorUIViewModel;

        public List<DeliveryQuestData> DeliveryQuestDatas { get; set; }

        /// <summary>
        /// Fills indicator slots from left to right, successes first and then in-progress. Example:
        /// max 5, success 2, in progress 1 marks slots 0 and 1 Success and slot 2 InProgress, while
        /// slots 3 and 4 keep whatever state RefreshState and SetCount gave them.
        /// </summary>
        public void SetCurrentAcceptableQuestStates(int maxQuantity, int successQuestQuantity, int inprogressQuestQuantity)
        {
            if (_questProgressIndicatorUIViewModel != null)
            {
                _questProgressIndicatorUIViewModel.RefreshState();
                _questProgressIndicatorUIViewModel.SetCount(maxQuantity);
                for (int i = 0; i < successQuestQuantity; ++i)
                {
                    _questProgressIndicatorUIViewModel.SetIndicatorStateAtIndex(i, ProgressIndicator.Progress.Success);
                }

                for (int i = successQuestQuantity; i < successQuestQuantity + inprogressQuestQuantity; ++i)
                {
                    _questProgressIndicatorUIViewModel.SetIndicatorStateAtIndex(i, ProgressIndicator.Progress.InProgress);
                }
            }
        }

        public string NPCName { get; set; }

        /// <summary>
        /// The container's active state serves as the toggle, and the layout rebuild is queued in
        /// both branches.
        /// </summary>
        public void OpenOrCloseContainer()
        {
            if (!_containerUIViewModel.gameObject.activeSelf)
            {
                _containerUIViewModel.NPCName = NPCName;
                UpdateQuestDatas();
                SetContainerTransformIndex();
                _containerUIViewModel.SetDeliveryQuestContainerData(DeliveryQuestDatas);
            }
            else
            {
                ClearContainer();
            }

            StartCoroutine(UpdateContentSizeFitter());
        }

        private void UpdateQuestDatas()
        {
            foreach (var questData in DeliveryQuestDatas)
            {
                if (questData.IsNewQuest)
                {
                    // The read list is fetched again for each new quest; if no data set exists for
                    // the NPC, the new flag stays set.
                    var questDataSet = Manager.Get<IndividualNpcQuestManager>().GetDeliveryQuestDataSetByNPCName(this.NPCName);
                    if (questDataSet != null && questDataSet.AlreadyReadQuestIDList.Contains(questData.ID))
                    {
                        questData.IsNewQuest = false;
                    }
                }
            }
        }

        private void SetContainerTransformIndex()
        {
            // Puts the container right after this entry among its siblings, so the list appears
            // directly below the entry that opened it.
            _containerUIViewModel.transform.SetSiblingIndex(transform.GetSiblingIndex()
                + 1);
            _containerUIViewModel.gameObject.SetActive(true);
        }

        private IEnumerator UpdateContentSizeFitter()
        {
            // Waits one frame so the activation or clearing takes effect before the layout is
            // rebuilt.
            yield return null;
            LayoutRebuilder.ForceRebuildLayoutImmediate(_contentSizeFitter.transform as RectTransform);
        }

        public void ClearContainer()
        {
            if (_containerUIViewModel == null)
            {
                return;
            }

            _containerUIViewModel.Clear();
            _containerUIViewModel.gameObject.SetActive(false);
        }
    }
}
