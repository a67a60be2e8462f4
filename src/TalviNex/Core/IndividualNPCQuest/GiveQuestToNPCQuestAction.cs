/*
 * Quest Machine action that, when it runs, asks IndividualNpcQuestManager to give a quest to the
 * NPC chosen in _npcName. The quest is _questID, or the quest that runs this action when _questID
 * is left blank.
 */
using GameplayIngredients;
using PixelCrushers;
using PixelCrushers.QuestMachine;
using UnityEngine;
using UnityEngine.Serialization;
using TalviNex.Utility.DialogueLuaWizard;

namespace TalviNex.Core.IndividualNPCQuest
{
    public class GiveQuestToNPCQuestAction : QuestAction
    {
        [QuestSelector(EmptyMessage = "현재 퀘스트 ID 사용 (기본값)")]
        [SerializeField] private string _questID;
        
        [FormerlySerializedAs("npcName")] 
        [PixelCrushers.DialogueSystem.ActorPopup(false)]
        [SerializeField] private string _npcName;
        
        public override void Execute()
        {
            base.Execute();

            // A null or empty _questID falls back to the owning quest's id, so leaving the
            // selector blank gives the NPC the quest that runs this action.
            if (_questID == null || _questID.Equals(string.Empty))
            {
                Manager.Get<IndividualNpcQuestManager>()
                    .GiveIndividualQuest(quest.id.value, _npcName);
            }
            else
            {
                Manager.Get<IndividualNpcQuestManager>()
                    .GiveIndividualQuest(_questID, _npcName);
            }
        }
    }
}
