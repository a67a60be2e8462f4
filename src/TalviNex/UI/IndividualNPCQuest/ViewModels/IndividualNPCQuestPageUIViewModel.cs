/*
 * Runs an NPC's main quest page. On open it loads the NPC's individual quests from
 * IndividualNpcQuestManager, sorts them by quest type and puts them in the list container, then
 * always opens the delivery quest page with the same data. Closing unloads the list and closes
 * that page.
 */
using GameplayIngredients;
using NaughtyAttributes;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.IndividualNPCQuest.Views;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalviNex.UI.IndividualNPCQuest.ViewModels
{   
    public class IndividualNPCQuestPageUIViewModel : PageUIViewModel<IndividualNPCQuestPageUIView>
    {
        public bool UseDummyData;

        [EnableIf(nameof(UseDummyData))]
        public List<QuestData> DummyData;
        [SerializeField] private QuestListContainerUIViewModel _questListContainerUIViewModel;
        [SerializeField] private PageUIView _deliveryQuestPageUIView;

        protected override void View_OnOpen(IUIData viewData = null)
        {
            if (viewData is not IndividualNPCQuestPageUIData questPageUIData)
            {
                Debug.LogError("[IndividualNPCQuestPageUIViewModel] 해당 뷰모델에 할당된 데이터는 IndividualNPCQuestPageUIData 형식이 아닙니다.", this);
                return;
            }

            // A null or empty list leaves the container untouched, but the delivery page still
            // opens.
            var myQuestList = GameplayIngredients.Manager.Get<IndividualNpcQuestManager>().GetIndividualQuestList(questPageUIData.NpcName);

            if(myQuestList != null)
            {
                if (myQuestList.Any())
                {
                    // OrderBy is a stable sort, so quests of the same type keep the manager's
                    // order.
                    _questListContainerUIViewModel.SetData(
                        myQuestList
                            .OrderBy(questData => questData.QuestType)
                            .Select(questData => new QuestListItemUIModel()
                            {
                                ID = questData.ID,
                                Name = questData.Title,
                                Summary = questData.Summary,
                                QuestDataState = questData.QuestDataState,
                                Type = questData.QuestType,
                                Conversation = questData.ConversationTitle,
                                ConversationEntryID = questData.ConversationEntryID,
                                IsNewQuest = questData.IsNewQuest
                            })
                        );
                }                
            }  

            // The list is filled before this opens. The delivery page positions its theme buttons
            // from its own list container's item count.
            _deliveryQuestPageUIView.Open(viewData, false);            
        }

        /// <summary>
        /// Unloading empties the list, so the next open refills it; the delivery page runs its own
        /// close, which hides its theme buttons.
        /// </summary>
        protected override void View_OnClose(PageUIView sender)
        {
            _questListContainerUIViewModel.UnloadData();
            _deliveryQuestPageUIView.Close();
        }
    }
}
