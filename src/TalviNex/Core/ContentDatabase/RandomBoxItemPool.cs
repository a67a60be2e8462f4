/*
 * Picks a random item for a box from item pools, each tied to a weight group by GUID.
 * Probabilities are worked out in two passes. CalculateWeightTableProbability finds a per-item
 * probability for each group. CalculateWeightTable then hands these out item by item,
 * fixed-probability groups first, until a total of 1 is used up. GetRandomItem rebuilds the table
 * on every call and draws from it. Both caches are static, so every pool asset shares them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MackySoft.Choice;
using MackySoft.SerializeReferenceExtensions;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.ItemPoolingRule;
using TriInspector;
using UnityEngine;
using UnityEngine.Serialization;
using DataManager = TalviNex.Core.ContentDatabase.ContentDatabaseHandler;

namespace TalviNex.Core.ContentDatabase
{
    [CreateAssetMenu(menuName = "TalviNex/랜덤 아이템/랜덤 아이템 Pool")]
    public class RandomBoxItemPool : ScriptableObject
    {
        /// <summary>
        /// WeighTable을 계산할 때 필요한 캐시 딕셔너리입니다.
        /// </summary>
        private static readonly Dictionary<string, float> _weightTableProbobilityValueCache = new();
        /// <summary>
        /// WeighTable의 결과값을 확인하는데 필요한 캐시 딕셔너리입니다.
        /// </summary>
        private static readonly Dictionary<ItemDefinition, WeightGroupData> _weightTableCache = new();
        /// <summary>
        /// WeighTable의 Row입니다.
        /// </summary>
        public class WeightGroupData
        {
            public string GroupGUID;
            /// <summary>
            /// Per-item probability assigned by CalculateWeightTable, not the group's configured
            /// weight.
            /// </summary>
            public float Weight;

            public WeightGroupData(string groupGuid, float weight)
            {
                GroupGUID = groupGuid;
                Weight = weight;
            }
        }
        
        [Serializable]
        public class WeightGroup
        {
            [Space(10)]
            public string Name;
            /// <summary>
            /// Fixed groups give each of their items Weight directly. Other groups split whatever
            /// remains in proportion to their Weight.
            /// </summary>
            [Space(10)]
            public bool IsFixedProbability;
            [Space(10)] [Range(0, 1)]
            public float Weight;
            public string GUID;
            public RuntimeAnimatorController ResultEffectAnimationController;

            public WeightGroup(string guid)
            {
                GUID = guid;
            }
        }
        
        [Serializable]
        public class RandomItemPool
        {
            /// <summary>
            /// Links this pool to a WeightGroup by GUID. A pool whose GUID has no computed
            /// probability gets no entries in the table.
            /// </summary>
            [HideInInspector]
            public string GroupGUID;

            [SerializeField] 
            private ItemPoolingRuleSet _randomItemPoolingRuleSet;

            /// <summary>
            /// 아이템 풀에 속한 아이템 목록을 가져옵니다.
            /// RandomItemPool은 풀 데이터에 대한 식별자 역할을 담당합니다.
            /// </summary>
            public IEnumerable<ItemDefinition> ItemDefinitions => _randomItemPoolingRuleSet?.RequestPooledResult() ?? Enumerable.Empty<ItemDefinition>();
        }

        [field: SerializeField]
        public string ID { get; private set; }

        [SerializeField]
        private List<WeightGroup> _weightGroups;
        [SerializeField]
        private List<RandomItemPool> _randomItemPools;
        
        internal List<RandomItemPool> RandomItemPools => _randomItemPools;

        /// <summary>
        /// 아이템 풀, 가중치 설정으로부터 전체 아이템의 확률 표를 계산합니다.
        /// </summary>
        public Dictionary<ItemDefinition, WeightGroupData> CalculateWeightTable(IEnumerable<RandomItemPool> randomItemPoolElements)
        {
            // Clears the shared result first, so a dictionary returned by an earlier call, from
            // any pool asset, is emptied and refilled here.
            _weightTableCache.Clear();

            CalculateWeightTableProbability(randomItemPoolElements);

            // 고정 확률 그룹 우선 순회
            randomItemPoolElements = randomItemPoolElements
                .OrderBy(pool =>
                {
                    // Pools with no matching group sort with the non-fixed ones. OrderBy is
                    // stable, so the configured order holds within each half.
                    var group = _weightGroups.Find(x => x.GUID == pool.GroupGUID);
                    if (group == null)
                        return 1;
                    return group.IsFixedProbability ? 0 : 1;
                });
            
            // Continuing the example at the probability step: the two fixed items take 0.1 each
            // and A's four items take 0.15 each, leaving 0.2. B's single item then takes what is
            // left.
            var remainingProbability = 1f;
            foreach (var pool in randomItemPoolElements)
            {
                foreach (var item in pool.ItemDefinitions)
                {
                    // Once the total is used up, later items are still listed, but with weight 0.
                    if (remainingProbability <= 0)
                    {
                        _weightTableCache[item] = new WeightGroupData(pool.GroupGUID, 0);
                        continue;
                    }
                    
                    if (!_weightTableProbobilityValueCache.TryGetValue(pool.GroupGUID, out var value))
                        continue;
                    
                    // An item whose value would overshoot the remainder takes only what is left,
                    // so the handed-out weights never exceed 1 in total.
                    if (remainingProbability > value)
                    {
                        _weightTableCache[item] = new WeightGroupData(pool.GroupGUID, value);
                        remainingProbability -= value;
                    }
                    else
                    {
                        _weightTableCache[item] = new WeightGroupData(pool.GroupGUID, remainingProbability);
                        remainingProbability = 0;
                    }
                }
            }
            
            return _weightTableCache;
        }

        private void CalculateWeightTableProbability(IEnumerable<RandomItemPool> randomItemPoolElements)
        {
            _weightTableProbobilityValueCache.Clear();

            // 고정 확률 그룹 우선 순회
            var randomItemPoolGroup = _weightGroups.OrderBy(group => group.IsFixedProbability ? 0 : 1);

            // Sum of the non-fixed weights. It is the denominator that turns each non-fixed weight
            // into its share of what the fixed groups leave.
            var restWeight = _weightGroups.Where(x => !x.IsFixedProbability).Select(x => x.Weight).Sum();
            
            var remainingProbability = 1f;
            foreach (var group in randomItemPoolGroup)
            {
                if (group.IsFixedProbability)
                {
                    var pool = randomItemPoolElements.Where(x => x.GroupGUID == group.GUID);
                    
                    if (pool.Any())
                    {
                        // Only the first pool with the group's GUID is counted. Each of its items
                        // reduces the remainder by the group's weight.
                        var count = pool.FirstOrDefault().ItemDefinitions.Count();
                        remainingProbability -= count * group.Weight;
                        _weightTableProbobilityValueCache.TryAdd(group.GUID, group.Weight);
                    }
                }
                else
                {
                    // Zero-weight groups, and groups reached when nothing remains, get 0. TryAdd
                    // keeps this first entry, so the division below cannot replace it.
                    if (group.Weight <= 0 || remainingProbability <= 0)
                    {
                        _weightTableProbobilityValueCache.TryAdd(group.GUID, 0);
                    }
                    
                    var pool = randomItemPoolElements.Where(x => x.GroupGUID == group.GUID);
                    {
                        if (pool.Any())
                        {
                            var count = pool.FirstOrDefault().ItemDefinitions.Count();

                            // Non-fixed groups do not reduce the remainder, so each takes its
                            // share of the same remainder, split evenly among its items. Example:
                            // a fixed group of weight 0.1 with 2 items leaves 0.8. Group A (weight
                            // 0.6, 4 items) and group B (weight 0.2, 1 item) give restWeight 0.8.
                            // A's items get 0.8*0.6/0.8/4 = 0.15 each, and B's item gets 0.2.
                            var value = remainingProbability * group.Weight / restWeight / count;
                            _weightTableProbobilityValueCache.TryAdd(group.GUID, value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 현재 상자의 RandomBoxPool 항목의 확률 테이블에 따라 랜덤 아이템을 반환합니다.
        /// </summary>
        public ItemDefinition GetRandomItem()
        {
            var weightTable = CalculateWeightTable(_randomItemPools);
            // Draws one key from the freshly rebuilt table, weighted by each entry's Weight, using
            // Unity's random generator.
            return weightTable.Keys.ToWeightedSelector(key => weightTable[key].Weight).SelectItemWithUnityRandom();
        }

        public bool TryGetWeightGroup(ItemDefinition item, out WeightGroup groupData)
        {
            // Uses the first pool whose items contain the item. If no pool matches or its GUID is
            // empty, an error is logged and false is returned.
            var groupGUID = _randomItemPools.Find(x => x.ItemDefinitions.Contains(item))?.GroupGUID;

            if (string.IsNullOrEmpty(groupGUID))
            {
                Debug.LogError($"[RandomItemPool] {item.name} 이 속한 Group을 찾을 수 없습니다.");
                groupData = null;
                return false;
            }

            // Returns true once a GUID is found, even if no weight group carries it; in that case
            // groupData is null.
            groupData = _weightGroups.Find(x => x.GUID == groupGUID);
            
            return true;
        }
    }
}
