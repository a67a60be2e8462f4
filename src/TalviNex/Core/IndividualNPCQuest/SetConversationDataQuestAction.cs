/*
 * Quest Machine action that, when it runs, sends the chosen conversation title and entry ID,
 * together with the id of the quest running it, to IndividualNpcQuestManager.SetConversationData.
 */
using GameplayIngredients;
using PixelCrushers.QuestMachine;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.Core.IndividualNPCQuest
{
    public class SetConversationDataQuestAction : QuestAction
    {
        [FormerlySerializedAs("_conversationDropdownTitle")] 
        [NodeCanvas.ConversationSelector]
        [SerializeField] private string _conversationTitle;
        
        /// <summary>
        /// Passed through unchecked, together with the title.
        /// </summary>
        [SerializeField] private int _conversationEntryID;

        public override void Execute()
        {
            base.Execute();

            Manager.Get<IndividualNpcQuestManager>()
                .SetConversationData(_conversationTitle, _conversationEntryID, quest.id.value);
        }
    }
}
