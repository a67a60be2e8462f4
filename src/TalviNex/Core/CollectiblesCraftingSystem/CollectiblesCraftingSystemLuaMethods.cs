/*
 * Gives scripts read-only access to collectibles crafting state through static methods marked with
 * LuaMethod. Three methods report whether a crafting category is unlocked, and three report how
 * many recipes are registered for a category. Each one forwards straight to
 * CollectiblesCraftingSystemManager and keeps no state of its own.
 */
using UnityEngine;
using static TalviNex.LuaUtility;

namespace TalviNex.Core.CollectiblesCraftingSystem
{
    internal static class CollectiblesCraftingSystemLuaMethods
    {

        [LuaMethod(null, "꾸미기 가구 제작 해금 여부를 반환합니다.")]
        public static bool IsGridBuildingPropCraftUnlocked()
        {
            // The unlock getters read the manager property on each call instead of holding a copy
            // in this class.
            return CollectiblesCraftingSystemManager.IsGridBuildingPropCraftUnlocked;
        }

        [LuaMethod(null, "빗자루 제작 해금 여부를 반환합니다.")]
        public static bool IsBroomstickCraftUnlocked()
        {
            return CollectiblesCraftingSystemManager.IsBroomstickCraftUnlocked;
        }

        [LuaMethod(null, "엘리 스킨 제작 해금 여부를 반환합니다.")]
        public static bool IsEllieSkinCraftUnlocked()
        {
            return CollectiblesCraftingSystemManager.IsEllieSkinCraftUnlocked;
        }

        [LuaMethod(null, "등록된 꾸미기 가구 제작 레시피 개수를 반환합니다.")]
        public static int GetRegisteredGridBuildingPropCraftingRecipeCount()
        {
            // The count wrappers differ only in the CollectiblesCraftingRecipeType value they
            // pass, so a new category needs its own wrapper with its enum member.
            return CollectiblesCraftingSystemManager.GetRegisteredCraftingRecipeCount(TalviNex.Core.ContentDatabase.CollectiblesCraftingRecipeType.GridBuildingProp);
        }

        [LuaMethod(null, "등록된 빗자루 제작 레시피 개수를 반환합니다.")]
        public static int GetRegisteredBroomstickCraftingRecipeCount()
        {
            return CollectiblesCraftingSystemManager.GetRegisteredCraftingRecipeCount(TalviNex.Core.ContentDatabase.CollectiblesCraftingRecipeType.Broomstick);
        }

        [LuaMethod(null, "등록된 엘리 스킨 제작 레시피 개수를 반환합니다.")]
        public static int GetRegisteredEllieSkinCraftingRecipeCount()
        {
            return CollectiblesCraftingSystemManager.GetRegisteredCraftingRecipeCount(TalviNex.Core.ContentDatabase.CollectiblesCraftingRecipeType.EllieSkin);
        }
    }
}
