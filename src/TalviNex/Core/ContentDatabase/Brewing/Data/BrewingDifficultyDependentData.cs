/*
 * Declares serializable brewing data: a string-to-float dictionary type, an empty difficulty
 * class, and BrewingPotData, the obsolete per-level pot spec.
 * PotWorkbenchStatsData.MigrateBrewingPotData turns a BrewingPotData's brewing count and both
 * durability losses into a workbench stats entry.
 */
using System;
using TalviNex.Core.ContentDatabase.Brewing.Data.BrewingPhase;
using TalviNex.Core.ContentDatabase.Brewing.Data.GoalData;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase.Brewing.Data
{
    [Serializable]
    public class InterrupterWeightSerializableDictionary : SerializableDictionary<string, float>
    {
    }
    
    [Serializable]
    public class BrewingDifficultyDependentData
    {
    }


    /// <summary>
    /// 가마솥 스펙 데이터
    /// </summary>
    [Serializable]
    [Obsolete("이것 대신 작업 도구 스펙 테이블을 사용해주세요.")]
    public class BrewingPotData
    {
        /// <summary>
        /// 1, 2, 3 레벨
        /// </summary>
        [field: SerializeField]
        [field: Min(1)]
        public int Level { get; private set; } = 1;
        
        /// <summary>
        /// Becomes MaxCraftingQuantity when migrated; Min(1) clamps the value only in the
        /// inspector.
        /// </summary>
        [field: SerializeField]
        [field: Min(1)]
        public int MaxBrewingCount { get; private set; } = 1;
        
        [field: SerializeField]
        public float DefaultDurabilityLoss { get; private set; } 
        [field: SerializeField]
        public float ImprovedDurabilityLoss { get; private set; } 
    }
}
