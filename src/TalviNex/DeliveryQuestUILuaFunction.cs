/*
 * Exposes a Lua-callable function that asks the quest manager to mark the named NPC's delivery
 * quest as initialized.
 */
using UnityEngine;

using GameplayIngredients;

namespace TalviNex
{
    static class DeliveryQuestUILuaFunction
    {
        [LuaMethod]
        private static void MarKDeliveryQuestDataAsInitialized(string npcName)
        {
            Manager.Get<IndividualNpcQuestManager>().MarkDeliveryQuestInitialized(npcName);
        }
    }
}
