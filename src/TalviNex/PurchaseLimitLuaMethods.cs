/*
 * Lua-callable functions that look up a merchant by name through the store UI controller under the
 * "DefaultUI" root, then change that merchant's purchase limiter level or reset its remaining
 * amount. An unknown name does nothing.
 */
using TalviNex.Commerce;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.Scripting;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;

namespace TalviNex
{
    public static class PurchaseLimitLuaMethods
    {
        [LuaMethod]
        public static void SetPurchaseLimitLevel(string merchantName, int level)
        {
            if(UIManager.GetRootUI("DefaultUI").GetUIController<StoreUIController>().TryGetStoreMerchantObject(merchantName, out StoreMerchantObject merchantObject))
            {
                merchantObject.PurchaseLimiter.LimitLevel = level;
            }
        }

        [LuaMethod]
        public static void AddPurchaseLimitLevel(string merchantName)
        {
            if(UIManager.GetRootUI("DefaultUI").GetUIController<StoreUIController>().TryGetStoreMerchantObject(merchantName, out StoreMerchantObject merchantObject))
            {
                // The increment goes through the LimitLevel setter, so stepping past the last
                // level logs a warning and keeps the level, while a valid step also refills the
                // remaining amount.
                merchantObject.PurchaseLimiter.LimitLevel += 1;
            }
        }

        [LuaMethod]
        public static void ResetPurchaseLimit(string merchantName)
        {
            if(UIManager.GetRootUI("DefaultUI").GetUIController<StoreUIController>().TryGetStoreMerchantObject(merchantName, out StoreMerchantObject merchantObject))
            {
                merchantObject.PurchaseLimiter.Reset();
            }
        }
    }
}
