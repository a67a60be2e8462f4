/*
 * Computes the intrinsic value of a crafting-recipe item whose recipe produces a decoration prop.
 * IsMatching accepts only items whose category falls under the recipe item category from the
 * common crafting table. TryEvaluateInternal finds the recipe for the item, reads the PropID
 * attribute of the recipe's output item, resolves that prop's GridBuildingAsset, and maps the
 * asset's provide format to a key in IntrinsicValueDataTable. The record stored under that key
 * gives the value. Every failure path logs an error and returns false with value left at 0.
 */
using Opsive.UltimateInventorySystem.Core;
using TalviNex.GridBuildingSystem;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    public class CollectiblesCraftingRecipeItemIntrinsicValueFormula : ItemIntrinsicValueFormula
    {
        /// <summary>
        /// Prefix added to every log line from this formula so its errors can be told apart in the
        /// console.
        /// </summary>
        private const string LOG_PREFIX = "[꾸미기 가구 제작 레시피 고유값 계산]";

        /// <summary>
        /// Keys into IntrinsicValueDataTable: props in the General provide format read this key,
        /// and RecipeOnly props read the next one. No other format has a key.
        /// </summary>
        private const string GENERAL_GRID_BUILDING_RECIPE_INTRINSIC_VALUE_KEY = "crafting-recipe-furniture";
        private const string RECIPE_ONLY_GRID_BUILDING_RECIPE_INTRINSIC_VALUE_KEY = "crafting-recipe-furniture-recipe-only";
        
        /// <summary>
        /// A non-matching item is logged as an error rather than rejected quietly, so probing
        /// unrelated item definitions with this formula fills the log.
        /// </summary>
        public override bool IsMatching(ItemDefinition targetItemDefinition)
        {
            //꾸미기 가구 제작 레시피 타입에 대해서만 체크합니다.
            
            if (!ContentDatabaseHandler.GetTable<CollectiblesCraftingCommonDataTableAsset>()
                    .RecipeItemCategory.InherentlyContains(targetItemDefinition.Category, true))
            {
                Debug.LogError($"{LOG_PREFIX} {targetItemDefinition.name}은 제작 레시피 아이템이 아닙니다.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// The item is the recipe itself, not what it makes, so the recipe must be found before the
        /// output prop can be priced.
        /// </summary>
        protected override bool TryEvaluateInternal(ItemDefinition targetItemDefinition, out int value)
        {
            // Assigned first so that every early return reports 0.
            value = 0;
            
            if (!ContentDatabaseHandler.GetTable<CollectiblesCraftingRecipeDataTableAsset>().TryGetRecipeByRecipeItem(targetItemDefinition, out var recipeData))
            {
                Debug.LogError($"{LOG_PREFIX} {targetItemDefinition.name}에 대응하는 제작 레시피 데이터를 찾을 수 없습니다.");
                return false;
            }

            // Only GridBuildingProp recipes are priced. Any other recipe type falls through to the
            // error below and returns false.
            if (recipeData.Type == CollectiblesCraftingRecipeType.GridBuildingProp)
            {
                if (!TryEvaluateGridBuildingTypeIntrinsicValue(recipeData, out value))
                {
                    return false;
                }

                return true;
            }
            
            Debug.LogError($"{LOG_PREFIX} 꾸미기 가구를 제외한 다른 타입의 제작 레시피는 아직 지원하지 않습니다.");

            return false;
        }
        

        /// <summary>
        /// Follows output item, then PropID attribute, then GridBuildingAsset, then provide format,
        /// then intrinsic value record. Each step must succeed; any miss logs which link broke and
        /// returns false with value 0.
        /// </summary>
        private bool TryEvaluateGridBuildingTypeIntrinsicValue(CollectiblesCraftingRecipeData recipeData, out int value)
        {
            value = 0;
            
            // A recipe with no output item cannot be traced to a prop, so it stops here before the
            // attribute read.
            if (recipeData.Output == null)
            {
                Debug.LogError($"{LOG_PREFIX} 제작 레시피의 결과물 아이템이 비어 있습니다.");
                return false;
            }
            
            if (!recipeData.Output.TryGetAttributeValue("PropID", out string propID, true))
            {
                Debug.LogError($"{LOG_PREFIX} {recipeData.Output.name} 아이템으로 부터 " +
                               $"PropID 값을 찾지 못했습니다.");
                return false;
            }

            // The PropID read from the item must match an ID registered in PropDatabase.
            if (!TalviNex.GridBuildingSystem.PropDatabase.TryGet(propID, out GridBuildingAsset gridBuildingAsset))
            {
                Debug.LogError($"{LOG_PREFIX} {propID} 에 대응하는 GridBuildingAsset을 찾지 못했습니다.");
                return false;
            }
            
            var propProvideFormat = gridBuildingAsset.PropProvideFormat;

            // General and RecipeOnly share one branch and differ only in the key chosen below. For
            // example, a RecipeOnly prop reads the record under
            // "crafting-recipe-furniture-recipe-only" and returns its Value. Any other format,
            // such as OutputOnly, skips the switch and ends at the error after it.
            switch (propProvideFormat)
            {
                case PropProvideFormat.General:
                case PropProvideFormat.RecipeOnly:
                    // This switch expression has no default arm; the case labels around it let
                    // only these two values reach it.
                    string intrinsicValueEvaluateKey = propProvideFormat switch
                    {
                        PropProvideFormat.General => GENERAL_GRID_BUILDING_RECIPE_INTRINSIC_VALUE_KEY,
                        PropProvideFormat.RecipeOnly => RECIPE_ONLY_GRID_BUILDING_RECIPE_INTRINSIC_VALUE_KEY,
                    };
                    
                    // A key with no record in the table fails the whole evaluation instead of
                    // returning 0 as a valid value.
                    if (!ContentDatabaseHandler.GetTable<IntrinsicValueDataTable>().TryGetRecord(intrinsicValueEvaluateKey, out var record))
                    {
                        Debug.LogError($"{LOG_PREFIX} 입력한 키({intrinsicValueEvaluateKey}) 에 대응하는 고유값을 찾지 못했습니다.");
                        return false;
                    }

                    value = record.Value;
                    
                    return true;
            }
            
            Debug.LogError($"{LOG_PREFIX} 제공 형태가 범용과 레시피가 아닌 프랍에 대한 " +
                           $"제작 레시피(결과물 아이템 = {recipeData.Output.name})를 발견하여 로직을 종료합니다.");

            return false;
        }
    }
}
