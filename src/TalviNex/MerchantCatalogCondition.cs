/*
 * Evaluates a configured Lua condition through the Dialogue System and reports whether it holds.
 */
using UnityEngine;

namespace TalviNex
{
    public class MerchantCatalogCondition : MonoBehaviour
    {
        [Header("Lua 조건식을 요구합니다.")] [SerializeField]
        private string _luaCondition;

        public bool IsTrue()
        {
            // An empty or null condition counts as false, and Lua is not called for it.
            return string.IsNullOrEmpty(_luaCondition) is false &&
                   PixelCrushers.DialogueSystem.Lua.IsTrue(_luaCondition, PixelCrushers.DialogueSystem.DialogueDebug.logInfo);
        }
    }
}
