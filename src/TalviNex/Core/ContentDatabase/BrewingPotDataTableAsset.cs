/*
 * Keeps a deprecated brewing pot table that maps string keys to pot data and carries one maximum
 * durability value, exposed read-only through both unique-key table interfaces, while editor
 * messages point users to the work tool spec tables.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using UnityEngine;


namespace TalviNex.Core.ContentDatabase
{
    [Obsolete("이것 대신 작업 도구 스펙 테이블을 사용해주세요.")]
    public class BrewingPotDataTableAsset : ContentTableBase, IUniqueKeyTable<BrewingPotData>, IUniqueKeyTable<string, BrewingPotData>
    {
        [SerializeField]
        private SerializableDictionary<string, BrewingPotData> _durabilityDataRecords;

        public IReadOnlyCollection<string> Keys => _durabilityDataRecords.Keys;

        public IReadOnlyCollection<BrewingPotData> Values => _durabilityDataRecords.Values;

        [InfoBox("이 콘텐츠 테이블은 더 이상 사용되지 않습니다.\n작업 도구 스펙 테이블들을 대신 사용해주세요.", EInfoBoxType.Warning)]
        public float MaxDurability = 100;
    }
}
