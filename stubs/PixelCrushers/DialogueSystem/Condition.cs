// Stand-in for PixelCrushers.DialogueSystem.Condition (Dialogue System): Lua conditions a trigger checks before it fires.
using System;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    [Serializable]
    public class Condition
    {
        public string[] luaConditions = new string[0];

        public bool IsTrue(Transform interactor)
        {
            if (luaConditions != null)
                foreach (var c in luaConditions)
                    if (!Lua.IsTrue(c, DialogueDebug.logInfo)) return false;
            return true;
        }
    }
}
