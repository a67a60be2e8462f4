using System;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.GridBuildingSystem;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// Values decoration props by the sub-category's size and function type, the colour-reform
    /// status and the theme rarity.
    /// </summary>
    public class GridBuildingPropItemIntrinsicValueFormula : ItemIntrinsicValueFormula
    {
        public override bool IsMatching(ItemDefinition targetItemDefinition)
        {
            // 꾸미기 스토어 아이템 카테고리에 포함되어있지 않으면 잘못된 아이템임
            var table = ContentDatabaseHandler.GetTable<CollectiblesCraftingCommonDataTableAsset>();
            // This checks the item's category, not the item itself, against the prop category. A
            // mismatch is logged and the formula does not apply.
            if (!table.GridBuildingPropCategory.InherentlyContains(targetItemDefinition.Category))
            {
                Debug.LogError($"[꾸미기 가구 고유값 계산] {InventoryPredefinedRule.Default.GetItemName(targetItemDefinition)} 아이템은 꾸미기 가구가 아니므로 가구 고유값 계산 공식을 사용할 수 없습니다.", targetItemDefinition);
                return false;
            }

            return true;
        }

        protected override bool TryEvaluateInternal(ItemDefinition targetItemDefinition, out int value)
        {
            value = 0;
            
            // 아이템에 Prop ID 어트리뷰트값이 없으면 평가 불가
            targetItemDefinition.TryGetAttributeValue<string>("PropID", out var propID);
            // A missing attribute and a blank one are treated the same way: both leave propID
            // empty and stop evaluation here.
            if (string.IsNullOrWhiteSpace(propID))
            {
                Debug.LogError($"[꾸미기 가구 고유값 계산] {InventoryPredefinedRule.Default.GetItemName(targetItemDefinition)} 아이템의 PropID 어트리뷰트 값이 비어있어 고유값을 계산할 수 없습니다.");
                return false;
            }
            
            // PropDatabase로부터 IGridBuildingAsset를 얻어올 수 없으면 평가 불가
            if (!PropDatabase.TryGet(propID, out var propPlanter))
            {
                Debug.LogError($"[꾸미기 가구 고유값 계산] {propID}에 대응하는 프롭 데이터가 존재하지 않아 고유값을 계산할 수 없습니다.");
                return false;
            }

            // The sub-category sets the base score (Small 300, Medium 500, Large 900) and the
            // function bonus (None 0, Normal 200, Special 600). A reform result that is not a
            // source item gets its base score multiplied by 1.2.
            var buildingTable = ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>(); 
            
            // 서브 카테고리 정보
            var subCategoryInfo = buildingTable.GetSubCategoryInfo(propPlanter.SubCategoryGUID);
            
            // PropSize 별로 기본 점수 부여
            var basicScore = subCategoryInfo.PropSize switch
            {
                GridBuildingPropSize.Small => 300,
                GridBuildingPropSize.Medium => 500,
                GridBuildingPropSize.Large => 900,
                _ => throw new ArgumentOutOfRangeException()
            };
            
            // 기능성 가구 타입에 따라 추가 점수를 부여
            var functionalPropTypeScore = subCategoryInfo.FunctionalPropType switch
            {
                FunctionalPropType.None => 0,
                FunctionalPropType.Normal => 200,
                FunctionalPropType.Special => 600
            };
            
            // 꾸미기 가구 리폼 관련
            var reformTable = ContentDatabaseHandler.GetTable<GridBuildingColorReformTableAsset>();
            
            // 색상 리폼에 등록된 아이템은 (원본이든, 리폼 결과물이든) 20% 가산점을 줌
            // 단, 리폼에 등록됐지만 원본 아이템은 원래 고유값에 리폼이라는 함유량을 추가한 것과 동일함으로 따로 가산점을 주지 않음
            var reformBonusMultiplier = !reformTable.IsRegistered(targetItemDefinition.ID) || reformTable.IsSourceItem(targetItemDefinition.ID) ? 1f : 1.2f;
            
            // 테마 고유값 받아오기
            var theme = buildingTable.GetThemeInfo(propPlanter.ThemeGuid).Rarity;
            
            // 테마 등급에 따라 희귀도 점수 배율 부여
            var rarityMultiplier = 0f;
            // Only NotAvailable, Common and Uncommon set a multiplier. Any other rarity keeps 0,
            // which makes the value 0, and the check below then rejects it.
            switch (theme)
            {
                case GridBuildingThemeRarity.NotAvailable:
                case GridBuildingThemeRarity.Common:
                    rarityMultiplier = 1f;
                    break;
                
                case GridBuildingThemeRarity.Uncommon:
                    rarityMultiplier = 1.3f;
                    break;
            }

            // 각 기본점수 등에 의해 갱신된 점수에 희귀도에 따른 곱연산 수행 후 내림
            value = Mathf.FloorToInt((basicScore * reformBonusMultiplier + functionalPropTypeScore) * rarityMultiplier + 0);
            
            // Example: a Medium reform result with Normal function in a Common theme gives
            // floor((500*1.2+200)*1) = 800. A result of 0 or less fails and is never cached.
            if (value <= 0)
            {
                Debug.LogError($"[꾸미기 가구 고유값 계산] 고유값에는 0 이하의 값이 이용될 수 없습니다. 수식에 사용된 변수 혹은 경우의 수를 검사해보시기 바랍니다.");
                return false;
            }
            
            return true;
        }
    }
}
