/*
 * Gives dialogue Lua the previous delivery's result, read straight from DeliveryManager.
 */
using PixelCrushers.DialogueSystem;
using TalviNex.Core.Delivery;

namespace TalviNex
{
    internal static class DeliveryLuaFunctions
    {
        [LuaMethod]
        private static bool DeliveryResult() => DeliveryManager.PreviousDeliveryResult;
    }
}
