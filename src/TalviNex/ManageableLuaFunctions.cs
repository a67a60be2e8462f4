/*
 * Gives Lua read access to the durability in ManageableBBVariablesContext.Context, which is read
 * again on every call; each function returns -1 when no context exists.
 */
using PixelCrushers.DialogueSystem;

namespace TalviNex
{
    /// <summary>
    /// Manageable 인터페이스를 사용하는 Lua 함수들의 집합.
    /// </summary>
    internal static class ManageableLuaFunctions
    {
        private static ManageableBBVariablesContext Context => ManageableBBVariablesContext.Context;

        [LuaMethod]
        private static float GetCurrentManageableDurability()
        {
            if (Context == null)
            {
                return -1f;
            }

            return Context.CurrentValue;
        }

        [LuaMethod]
        private static float GetMaxManageableDurability()
        {
            if (Context == null)
            {
                return -1f;
            }

            return Context.MaxValue;
        }

        [LuaMethod]
        private static float GetManageableDurabilityPercent()
        {
            if (Context == null)
            {
                return -1f;
            }

            // The result is a fraction, not 0 to 100: 30 of 120 gives 0.25, and a MaxValue of 0
            // gives infinity or NaN.
            return Context.CurrentValue / Context.MaxValue;
        }
    }
}
