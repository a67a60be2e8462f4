/*
 * A selector whose condition is a serialized Lua expression, checked through the dialogue system's
 * Lua.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace TalviNex
{
    public class FishPoolSelector_LuaCondition : FishPoolSelectorBase
    {
        [SerializeField]
        [LuaConditionsWizard(false)]
        private string _luaCondition;

        public override bool IsConditionTrue() => Lua.IsTrue(_luaCondition);
    }
}
