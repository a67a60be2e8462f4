/*
 * Describes one crafting recipe: the output item, its ingredient amounts, the currency cost, an
 * optional recipe item and a GUID key made for each instance. The display name, the grid building
 * asset and the theme ID are derived again on each access from the output item, through the
 * inventory naming rule and the prop database. ThemeID works only for grid building prop recipes
 * and throws for any other type. For props it goes from the output's "PropID" attribute to the
 * prop data and then to that prop's theme GUID, and it yields an empty string with a logged error
 * when either step misses.
 */
using System;
using System.Collections.Generic;
using MackySoft.Choice;
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Exchange;
using TalviNex.GridBuildingSystem;
using UnityEngine;


namespace TalviNex.Core.ContentDatabase
{
    [System.Serializable]
    public class CollectiblesCraftingRecipeData
    {
        [field: SerializeField]
        public CollectiblesCraftingRecipeType Type { get; internal set; }
        /// <summary>
        /// Computed from Output on each read, so it follows any change to the output item.
        /// </summary>
        public string Name => InventoryPredefinedRule.Default.GetItemName(Output);

        /// <summary> 제작 아이템 </summary>
        [field: SerializeField]
        public ItemDefinition Output { get; internal set; }

        /// <summary> 제작에 필요한 재료 아이템 모음. </summary>
        [field: SerializeField]
        public List<ItemDefinitionAmount> Ingredients { get; internal set; } = new();

        /// <summary> 제작에 필요한 재화에 대한 제화 자원 정의 </summary>
        [field: SerializeField]
        public CurrencyAmount RequiredCurrency { get; internal set; } = CurrencyAmount.None;

        [field: SerializeField] public ItemDefinition RecipeItem {get; internal set;}
        
        [field: SerializeField] public bool IsRegisteredIndividually { get; internal set; }

        public GridBuildingAsset GridBuildingAsset
        {
            get
            {
                // The prop is looked up by the output item's asset name, not by its PropID
                // attribute as ThemeID does, and a miss yields null.
                if (!PropDatabase.TryGet<GridBuildingAsset>(Output.name, out var gridBuildingAsset))
                {
                    return null;
                }

                return gridBuildingAsset;
            }
        }
        

        /// <summary>
        /// Leaves every property at its initializer: an empty ingredient list, no currency and a
        /// fresh GUID key.
        /// </summary>
        public CollectiblesCraftingRecipeData()
        {
        }

        public CollectiblesCraftingRecipeData(
            ItemDefinition outputItemDefinition,
            CollectiblesCraftingRecipeType type,
            bool isRegisteredIndividually = false)
        {
            Output = outputItemDefinition;
            Type = type;
            IsRegisteredIndividually = isRegisteredIndividually;
        }

        public CollectiblesCraftingRecipeData(
            ItemDefinition outputItemDefinition,
            CollectiblesCraftingRecipeType type,
            IEnumerable<ItemDefinitionAmount> ingredients,
            CurrencyAmount requiredCurrency,
            bool isRegisteredIndividually = false)
        {
            Output = outputItemDefinition;
            Type = type;
            RequiredCurrency = requiredCurrency;
            IsRegisteredIndividually = isRegisteredIndividually;

            // Appended to the list the initializer created, so a null ingredients argument throws
            // here.
            Ingredients.AddRange(ingredients);
        }

        internal void CreateIngredients()
        {
        }

        /// <summary>
        /// Each new instance gets a fresh GUID string, and a saved value replaces it when the
        /// object is deserialized.
        /// </summary>
        [field: SerializeField] public string Key { get; internal set; } = Guid.NewGuid().ToString();

        /// <summary>
        /// 제작법 아이템으로부터 대상 테마의 GUID를 획득하는 것을 도와줍니다. 개별 제작법 아이템 인스턴스에 저장이 되지 않도록 속성으로만 구현합니다.
        /// </summary>
        public string ThemeID
        {
            get
            {
                string result;

                if (this.Type == CollectiblesCraftingRecipeType.GridBuildingProp)
                {
                    result = this.GetGridBuildingPropThemeGUID();
                }
                else
                {
                    // Every type except grid building prop is rejected, so callers must check Type
                    // before reading ThemeID.
                    throw new InvalidOperationException("현재 꾸미기 가구 이외엔 제작 레시피를 사용할 수 없습니다.");
                }

                return result;
            }
        }

        private string GetGridBuildingPropThemeGUID()
        {
            if (!this.Output.TryGetAttributeValue("PropID", out string propId))
            {
                Debug.LogError($"[제작 레시피] {Name} 아이템으로 부터 PropID 아이템 어트리뷰트를 찾을 수 없습니다.");
                // Failures return an empty string rather than null, so callers compare against
                // empty to detect a missing theme.
                return string.Empty;
            }
                
            if (!PropDatabase.TryGet(propId, out var data))
            {
                Debug.LogError($"[제작 레시피] {propId}에 대응하는 프롭 데이터를 찾을 수 없습니다.");
                return string.Empty;
            }
            
            return data.ThemeGuid;
        }
    }
}
