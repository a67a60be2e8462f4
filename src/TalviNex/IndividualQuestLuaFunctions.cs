/*
 * Dialogue System Lua function that reports whether an NPC has any individual quests or delivery
 * quests, so conversations can branch on it.
 */
using System.Collections.Generic;
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using GameplayIngredients;
using PixelCrushers.QuestMachine;

namespace TalviNex
{
    internal static class IndividualQuestLuaFunctions
    {
        /// <summary>
        /// 특정 NPC 에게 주어진 의뢰가 있는지 확인합니다.
        /// </summary>
        [LuaMethod(null, null)]
        private static bool HaveIndividualQuest(string npcName)
        {
            var manager = Manager.Get<IndividualNpcQuestManager>();
            // The explicit cast needs the returned sequence to be a List<QuestData>. A null result
            // passes the cast and fails the pattern below.
            var npcQuestList = (List<QuestData>) manager.GetIndividualQuestList(npcName);
            // The property pattern is false for both null and empty lists.
            if (npcQuestList is { Count: > 0}) return true;

            var deliveryQuestDataList = manager.GetDeliveryQuestDataList(npcName);
            if (deliveryQuestDataList is { Count: > 0}) return true;

            return false;
        }
    }
}
