/*
 * Holds catch probabilities by fish grade and by shadow size, per-fish fixed-chance overrides, a
 * variant probability and a shadow-size switch. Unity serializes plain parallel lists.
 * OnAfterDeserialize rebuilds lookup dictionaries from them, and OnBeforeSerialize writes the
 * grade and shadow dictionaries back into the lists. Because of that round trip, values set
 * through the indexers persist. Overrides are read from their list only, and the first entry for a
 * fish wins.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex
{
    [System.Serializable]
    public class FishingProbabilityTable : ISerializationCallbackReceiver, IFishingProbabilityTable
    {
        [System.Serializable]
        public class OverrideFixedChanceData
        {
            public FishDataAsset Asset;
            [Range(0f, 1f)]
            public float Value;
            
            public IFishData FishData => Asset;
        }
        
        /// <summary>
        /// Parallel lists: _grades[i] pairs with _gradeProbabilities[i], and their counts must
        /// match or the rebuild stops.
        /// </summary>
        [SerializeField] internal List<FishGrade> _grades = new();
        [SerializeField, FormerlySerializedAs("_probabilities")] internal List<float> _gradeProbabilities = new();
        
        /// <summary>
        /// Runtime lookup behind the grade indexer; reading a grade that is not present throws
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<FishGrade, float> _gradeProbabilityTable = new();
        
        [SerializeField] internal List<FishShadowSize> _shadowSizes = new();
        [SerializeField] internal List<float> _shadowSizeProbabilities = new();
        
        private readonly Dictionary<FishShadowSize, float> _shadowSizeProbabilityTable = new();

        [SerializeField] internal List<OverrideFixedChanceData> _overrideFixedChances = new();

        private readonly Dictionary<IFishData, float> _overrideFixedChanceTable = new();

        [SerializeField] internal bool _useShadowSizeProbability;
        
        [Range(0f, 1f)]
        [SerializeField] internal float _variantProbability = 0.1f;

        /// <summary>
        /// Defaults to three shadow sizes at 1/3 each and no grades, then rebuilds the dictionaries
        /// so the indexers work before Unity deserializes anything.
        /// </summary>
        public FishingProbabilityTable()
        {
            _shadowSizes.Add(FishShadowSize.Small);
            _shadowSizeProbabilities.Add(1.0f / 3.0f);
            
            _shadowSizes.Add(FishShadowSize.Medium);
            _shadowSizeProbabilities.Add(1.0f / 3.0f);
            
            _shadowSizes.Add(FishShadowSize.Big);
            _shadowSizeProbabilities.Add(1.0f / 3.0f);

            ((ISerializationCallbackReceiver)this).OnAfterDeserialize();
        }
        
        /// <summary>
        /// Runs the default constructor first so the shadow sizes are present, adds grades One to
        /// Three, then rebuilds the dictionaries again to include them.
        /// </summary>
        public FishingProbabilityTable(float oneGradeProbability, float twoGradeProbability, float threeGradeProbability, float variantProbability = 0.1f) : this()
        {
            _grades.Add(FishGrade.One);
            _gradeProbabilities.Add(oneGradeProbability);
            
            _grades.Add(FishGrade.Two);
            _gradeProbabilities.Add(twoGradeProbability);
            
            _grades.Add(FishGrade.Three);
            _gradeProbabilities.Add(threeGradeProbability);
            
            _variantProbability = variantProbability;

            ((ISerializationCallbackReceiver)this).OnAfterDeserialize();
        }

        public float this[FishGrade grade]
        {
            get => _gradeProbabilityTable[grade];
            // Writes only the dictionary; the change reaches the serialized lists at the next
            // OnBeforeSerialize. An unknown key is added.
            set => _gradeProbabilityTable[grade] = value;
        }
        public float this[FishShadowSize size]
        {
            get => _shadowSizeProbabilityTable[size];
            set => _shadowSizeProbabilityTable[size] = value;
        }

        /// <summary>
        /// Reads the serialized list directly instead of the dictionary: destroyed or empty assets
        /// are skipped, the first matching entry wins, and 0 is returned when none match.
        /// </summary>
        public float this[IFishData fish] => _overrideFixedChances
            .FirstOrDefault(e => e.Asset && e.FishData == fish)
            ?.Value ?? 0f;

        public bool UseShadowSizeProbability => _useShadowSizeProbability;
        public float VariantProbability => _variantProbability;

        private float GetFixedProbability(IFishData fish, float defaultValue)
        {
            // A destroyed Unity object tests false while its reference is not null, so both that
            // and a null fish fall back to the default.
            if (fish is Object fishObj && !fishObj || fish == null) return defaultValue;
            return _overrideFixedChanceTable.TryGetValue(fish, out float value) ? value : defaultValue;
        }

        public float GetFixedProbability(IFishPoolElement element)
        {
            if (element == null) return 0f;
            
            // The override replaces the element's own value, e.g. element 0.2 with override 0.5
            // yields 0.5; without an override it yields 0.2.
            return GetFixedProbability(element.FishData, element.FixedProbability);
        }

        internal bool HasFixedProbabilityOverride(IFishPoolElement element)
        {
            if (element == null) return false;

            IFishData fishData = element.FishData;
            if (fishData is Object fishObj && !fishObj || fishData == null) return false;

            return _overrideFixedChanceTable.ContainsKey(fishData);
        }

        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
            // The override list is left as authored here; only grade and shadow-size data are
            // rewritten from the dictionaries.
            _grades.Clear();
            _gradeProbabilities.Clear();
            
            foreach (var pair in _gradeProbabilityTable)
            {
                _grades.Add(pair.Key);
                _gradeProbabilities.Add(pair.Value);
            }

            _shadowSizes.Clear();
            _shadowSizeProbabilities.Clear();
            
            foreach (var pair in _shadowSizeProbabilityTable)
            {
                _shadowSizes.Add(pair.Key);
                _shadowSizeProbabilities.Add(pair.Value);
            }
        }

        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            if (_grades.Count != _gradeProbabilities.Count)
            {
                Debug.LogError("[FishingProbabilityTable] 등급과 확률 목록 짝이 맞지 않습니다.");
                // Returning here leaves all three dictionaries unchanged, so a grade mismatch also
                // skips the shadow and override rebuilds.
                return;
            }
            
            if (_shadowSizes.Count != _shadowSizeProbabilities.Count)
            {
                Debug.LogError("[FishingProbabilityTable] 크기와 확률 목록 짝이 맞지 않습니다.");
                return;
            }
            
            _gradeProbabilityTable.Clear();

            for (int i = 0; i < _grades.Count; i++)
            {
                FishGrade grade = _grades[i];
                float probability = _gradeProbabilities[i];
                _gradeProbabilityTable.Add(grade, probability);
            }
            
            _shadowSizeProbabilityTable.Clear();

            for (int i = 0; i < _shadowSizes.Count; i++)
            {
                FishShadowSize size = _shadowSizes[i];
                float probability = _shadowSizeProbabilities[i];
                _shadowSizeProbabilityTable.Add(size, probability);
            }
            
            _overrideFixedChanceTable.Clear();
            
            foreach (var e in _overrideFixedChances)
            {
                // A plain reference check: only unassigned entries are skipped, while the lookups
                // above filter destroyed assets themselves.
                if (e == null || e.Asset is null) continue;
                if(!_overrideFixedChanceTable.ContainsKey(e.Asset)) // Add할때 값만 바꾸는 꼼수 안통하도록 조건 걸러주기
                    _overrideFixedChanceTable[e.Asset] = e.Value;
            }
        }
    }
}
