/*
 * Runs the LuaCode string through the Dialogue System's Lua.Run, with the debug flag set from
 * DialogueDebug.logInfo. Null or empty code is skipped.
 */
using GameplayIngredients;
using GameplayIngredients.Actions;
using NaughtyAttributes;
using PixelCrushers.DialogueSystem;
using UnityEngine;


namespace TalviNex
{
    [Callable("Action")]
    public class RunLuaCodeAction : ActionBase
    {
        public string LuaCode = string.Empty;
        
        [Button()]
        public override void Execute(GameObject instigator = null)
        {
            if (string.IsNullOrEmpty(LuaCode))
                return;
            
            Lua.Run(LuaCode, DialogueDebug.logInfo);
        }
    }
}
