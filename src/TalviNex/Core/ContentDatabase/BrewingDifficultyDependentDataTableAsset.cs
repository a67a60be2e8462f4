/*
 * Holds a table asset, created from the editor asset menu, that maps each brewing difficulty to
 * its dependent data in a serialized dictionary and exposes the keys and values read-only through
 * the unique-key table interface.
 */
using System.Collections.Generic;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    [CreateAssetMenu(menuName = "TalviNex/콘텐츠 테이블/BrewingDifficultyDependentDataTable")]
    public class BrewingDifficultyDependentDataTableAsset : ContentTableBase, IUniqueKeyTable<BrewingDifficulty, BrewingDifficultyDependentData>
    {
        /// <summary>
        /// Serialized so the entries edited in the editor persist in the asset, and the dictionary
        /// keys keep each difficulty to one record.
        /// </summary>
        [SerializeField]
        private SerializableDictionary<BrewingDifficulty, BrewingDifficultyDependentData> _difficultyDependentDataRecords;
        private SerializableDictionary<BrewingDifficulty, BrewingDifficultyDependentData> _previousData;

        public IReadOnlyCollection<BrewingDifficulty> Keys => _difficultyDependentDataRecords.Keys;

        public IReadOnlyCollection<BrewingDifficultyDependentData> Values => _difficultyDependentDataRecords.Values;
    }
}
