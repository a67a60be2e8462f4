// Stand-in for PixelCrushers.QuestMachine.DialogueSystemSupport.DialogueSystemQuestMachineBridge (Quest Machine Dialogue System support): registers the quest Lua functions while enabled.
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace PixelCrushers.QuestMachine.DialogueSystemSupport
{
    public class DialogueSystemQuestMachineBridge : MonoBehaviour
    {
        /// <summary>
        /// Registers only GiveQuest, unlike the real bridge, which also registers quest functions
        /// such as CurrentQuestState.
        /// </summary>
        void OnEnable() => Lua.RegisterFunction(nameof(GiveQuest), this, GetType().GetMethod(nameof(GiveQuest)));
        void OnDisable() => Lua.UnregisterFunction(nameof(GiveQuest));

        public void GiveQuest(string questGiverID, string questID)
        {
            var giver = QuestMachine.GetQuestListContainer(questGiverID) as QuestGiver;
            var quest = giver != null ? giver.FindQuest(questID) : null;
            if (quest == null)
            {
                Debug.LogWarning($"Quest Machine: GiveQuest({questGiverID}, {questID}): no such quest giver or quest.");
                return;
            }
            giver.GiveQuestToQuester(quest);
        }
    }
}
