/*
 * Activation condition that evaluates its stored Lua expression through the Dialogue System each
 * time it is checked.
 */
using NaughtyAttributes;
using PixelCrushers.DialogueSystem;
using PixelCrushers.QuestMachine;
using UnityEngine;

namespace TalviNex.Core.Delivery.Potion
{
    [System.Serializable]
    public class LuaQuestActiveCondition : ICondition
    {
        [SerializeField]
        private string _luaCondition;

        bool ICondition.IsTrue()
        {
            return Lua.IsTrue(_luaCondition);
        }
    }
}
