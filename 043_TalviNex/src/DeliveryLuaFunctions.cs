using PixelCrushers.DialogueSystem;
using TalviNex.Delivery;

namespace TalviNex
{
    internal static class DeliveryLuaFunctions
    {
        [LuaMethod]
        private static bool DeliveryResult() => DeliveryManager.PreviousDeliveryResult;
    }
}
