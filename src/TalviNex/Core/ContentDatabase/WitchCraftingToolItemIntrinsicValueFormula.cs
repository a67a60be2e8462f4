/*
 * Computes intrinsic values for witch crafting tools and brewing pots as a sum of three scores: a
 * base score for the tool's subcategory, a bonus from its workbench trait and display level, and a
 * flat bonus for an Uncommon theme. It needs the item in PropDatabase, its subcategory among the
 * five constants below, its stats in WorkbenchTableAsset and a theme in
 * GridBuildingInfoTableAsset. Missing any of these returns false.
 */
using System;
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase.Workbench;
using TalviNex.GridBuildingSystem;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    public class WitchCraftingToolItemIntrinsicValueFormula : ItemIntrinsicValueFormula
    {
        private const string LOG_PREFIX = "[작업 도구 고유값 계산]";
        private const string GUID_JUICER_SUBCATEGORY = "6cccf3831fa643d4a86f47246c94e3aa";
        private const string GUID_ROASTER_SUBCATEGORY = "552d2c59f9f25214aac28a2e90dc7ac7";
        private const string GUID_KNEADER_SUBCATEGORY = "d75f50e8eb7fe954288e3397f6eebb34";
        private const string GUID_BREWINGPOT_SUBCATEGORY =  "86ce65b74218b0f4082191dafc0d321b";
        private const string GUID_INCUBATOR_SUBCATEGORY = "7eeb30fa0e9595a408eef0dce5514c79";

        [SerializeField] private ItemCategory _witchCraftingToolItemCategory;
        [SerializeField] private ItemCategory _brewingPotItemCategory;
        
        /// <summary>
        /// Built per instance in the constructor. Keys are subcategory GUID strings compared
        /// exactly, so a prop whose subcategory GUID is not one of these five is rejected.
        /// </summary>
        private readonly Dictionary<string, int> _scoreByMachineTypeDictionary;

        public WitchCraftingToolItemIntrinsicValueFormula()
        {
            _scoreByMachineTypeDictionary = new Dictionary<string, int>()
            {
                { GUID_JUICER_SUBCATEGORY, 1500 },
                { GUID_ROASTER_SUBCATEGORY, 1800 },
                { GUID_KNEADER_SUBCATEGORY, 2100 },
                { GUID_BREWINGPOT_SUBCATEGORY, 3500 },
                { GUID_INCUBATOR_SUBCATEGORY, 2500 },
            };
        }
        
        public override bool IsMatching(ItemDefinition targetItemDefinition)
        {
            // 기본적으로 마녀의 작업도구 카테고리에 해당하는 아이템이 고유값 계산 대상임
            return _witchCraftingToolItemCategory.InherentlyContains(targetItemDefinition) || _brewingPotItemCategory.InherentlyContains(targetItemDefinition);
        }

        protected override bool TryEvaluateInternal(ItemDefinition targetItemDefinition, out int value)
        {
            value = 0;
            
            // PropDatabase로부터 IGridBuildingAsset를 얻어올 수 없으면 계산 불가
            if (!PropDatabase.TryGet(targetItemDefinition, out var prop))
            {
                Debug.LogError($"{LOG_PREFIX} {targetItemDefinition.name}이 PropDatabase에 등록되어 있지 않습니다.", targetItemDefinition);
                return false;
            }
            
            // 해당 작업 도구 종류에 대한 기본점수 추출, 없으면 계산 불가
            if (!_scoreByMachineTypeDictionary.TryGetValue(prop.SubCategoryGUID, out var basicScoreByType))
            {
                Debug.LogError($"{LOG_PREFIX} {targetItemDefinition.name}은 해당 공식에서 취급하는 작업 도구(착즙기, 로스터, 반죽기, 배양기, 마녀솥)가 아닙니다.", targetItemDefinition);
                return false;
            }

            // 작업도구 스펙 데이터테이블로부터 작업도구 데이터를 읽어올 수 없다면 계산 불가이다.
            if (!ContentDatabaseHandler.GetTable<WorkbenchTableAsset>().TryGetStats(prop.ID, out var stats))
            {
                Debug.LogError($"{LOG_PREFIX} {targetItemDefinition.name}는 작업 도구 스펙 데이터 테이블에 등록되어 있지 않습니다.", targetItemDefinition);
                return false;
            }
            
            // 작업도구의 타입과 레벨값에 따라 추가적인 점수를 부여 
            var machineStatsScore = stats.StatsMetadata.Type switch
            {
                WorkbenchStatsMetadata.TraitType.HighSpeed => 500,
                WorkbenchStatsMetadata.TraitType.HighQuantity => 500,
                _ => 0
            };
            // The trait bonus is 500 for HighSpeed or HighQuantity and 0 otherwise. It is scaled
            // by display level: ×0, ×1, ×8 or ×24 for levels 0 to 3, so a level 3 HighSpeed tool
            // adds 12000. Any other level throws ArgumentOutOfRangeException instead of returning
            // false.
            machineStatsScore *= stats.StatsMetadata.DisplayLevel switch
            {
                0 => 0,
                1 => 1,
                2 => 8,
                3 => 24,
                _ => throw new ArgumentOutOfRangeException()
            };
            
            // 외관 데이터 추출
            var theme = ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>().GetThemeInfo(prop.ThemeGuid);
            
            // 해당 작업도구의 테마가 존재하지 않으면 계산 불가
            if (theme == null)
            {
                // This branch returns false without logging, unlike the other failure paths.
                return false;
            }
            
            // Uncommon 테마라면 추가 점수 부여
            var themeScore = theme.Rarity == GridBuildingThemeRarity.Uncommon ? 2500 : 0;
            
            // For example, a subcategory scored 1500 with a HighQuantity level 2 trait (500 × 8 =
            // 4000) and an Uncommon theme (2500) totals 8000; the base class then caches it under
            // the item ID.
            value = basicScoreByType + machineStatsScore + themeScore;
            
            return value > 0;
        }
    }
}
