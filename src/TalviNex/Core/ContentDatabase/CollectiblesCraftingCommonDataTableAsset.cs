using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase.Localization;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex.Core.ContentDatabase
{
    public class CollectiblesCraftingCommonDataTableAsset : ContentTableBase
    {
        /// <summary> 꾸미기 가구에 대한 아이템 Category ScriptableObject </summary>
        [field: SerializeField]
        public ItemCategory GridBuildingPropCategory { get; private set; }

        /// <summary> 빗자루 아이템에 대한 ItemCategory ScriptableObject </summary>
        [field: SerializeField]
        public ItemCategory BroomstickCategory { get; private set; }

        /// <summary> 엘리 스킨 모듈 아이템에 대한 ItemCategory ScriptableObject </summary>
        [field: SerializeField]
        public ItemCategory EllieSkinCategory { get; private set; }

        /// <summary> 레시피 아이템 - 꾸미기 가구에 대한 ItemCategory ScriptableObject </summary>
        [field: SerializeField]
        public ItemCategory RecipeItemCategory { get; private set; }

        /// <summary>
        /// These IDs name bool global variables that gate crafting for each category.
        /// </summary>
        [field: SerializeField, GlobalVariableSelector(GlobalVariableData.Type.Boolean)]
        public int GridBuildingPropCraftUnlockGlobalVariableID { get; private set; }

        [field: SerializeField, GlobalVariableSelector(GlobalVariableData.Type.Boolean)]
        public int BroomstickCraftUnlockGlobalVariableID { get; private set; }

        [field: SerializeField, GlobalVariableSelector(GlobalVariableData.Type.Boolean)]
        public int EllieSkinCraftUnlockGlobalVariableID { get; private set; }

        /// <summary> 아이템 제작법 정상 등록 시 표시할 시스템 메시지입니다. </summary>
        [field: SerializeField]
        public LocalizedString RegisterRecipeSuccessfullySystemMessage { get; private set; }

        /// <summary> 제작법을 얻었을 때, 해당 제작법을 이미 획득한 상태인 경우 표시할 로컬라이즈 문자열 </summary>
        [field: SerializeField]
        public LocalizedString AlreadyRegisteredRecipeSystemMessage { get; private set; }

        public string GetLocalizedRegisterRecipeSuccessfullySystemMessage(string recipeItemName)
        {
            // The recipe item name is passed as the format argument to the localized message.
            return RegisterRecipeSuccessfullySystemMessage.GetLocalizedStringSafe(recipeItemName);
        }

        public string GetLocalizedAlreadyRegisteredRecipeSystemMessage()
        {
            return AlreadyRegisteredRecipeSystemMessage.GetLocalizedStringSafe();
        }
    }
}
