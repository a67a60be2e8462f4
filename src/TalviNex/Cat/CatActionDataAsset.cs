/*
 * Holds the weighted tables that decide which action and animation a cat plays next, and builds
 * derived tables from them. Designers edit one default group and one override group per current
 * action; each group splits its weight between stationary actions and move actions (Walk, Run).
 * OnValidate and the reset menu fill in missing entries, then CalculateWeightTable merges each
 * override onto the default into a hidden dictionary and normalizes the animation weights. At
 * runtime SelectRandomCatAction reads that merged dictionary for the cat's current action, or the
 * default group when the action has no entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MackySoft.Choice;
using NaughtyAttributes;
using TalviNex.Cat;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace TalviNex.Cat
{
    [CreateAssetMenu(menuName = "TalviNex/고양이/고양이 액션 데이터")]
    public class CatActionDataAsset : ScriptableObject
    {
        /// <summary>
        /// Walk and Run are the move actions; AddDefaultActionData and the connection graph treat
        /// the other five as stationary actions.
        /// </summary>
        public enum CatAction
        {
            Up,
            Down,
            Lie,
            Sleep,
            Rest,
            Walk,
            Run
        }
        /// <summary>
        /// Weight is the value the designer enters; CalculatedWeight is written by
        /// CalculateAnimationWeightData and is the value used when an animation is picked.
        /// </summary>
        [Serializable]
        public class AnimationWeightData
        {
            [AllowNesting]
            [Label("애니메이션 이름")]
            public string AnimationName;

            [AllowNesting]
            [Label("확률")]
            public float Weight = 0.0f;

            [AllowNesting]
            [ReadOnly]
            [Label("계산된 확률")]
            public float CalculatedWeight = 0.0f;

            [AllowNesting]
            [MinValue(0)]
            [Label("실행 횟수")]
            public int PlayCount = 10;
        }
        /// <summary>
        /// One side of a group: Key is "Stay" for stationary actions or "Move" for move actions,
        /// and Weight is that side's share when the group chooses a side.
        /// </summary>
        [Serializable]
        public class CatActionWeightDataSet
        {
            [FormerlySerializedAs("Datas")]
            [AllowNesting]
            [Label("액션 데이터 목록")]
            public List<CatActionWeightData> PossibleActions = new();
            
            [AllowNesting]
            [ReadOnly]
            public string Key;

            [AllowNesting]
            [Label("확률")]
            public float Weight = 0.0f;

            /// <summary>
            /// Adds a default entry for each action that belongs to this set's Key and is not yet
            /// listed. With Key "Move" only Walk and Run are added; with any other Key, including
            /// an empty one, only the five stationary actions are added.
            /// </summary>
            public void AddDefaultActionData()
            {
                Array values = Enum.GetValues(typeof(CatAction));
                
                // A list with as many entries as there are enum values (seven) is taken as
                // complete and is left unchanged.
                if(PossibleActions.Count == values.Length)
                    return;

                foreach (CatAction catAction in values)
                {
                    //이동 액션의 경우 이동 액션만 추가한다
                    if(Key == "Move" && 
                       !(catAction == CatAction.Walk || catAction == CatAction.Run))
                        continue;
                    
                    //이동 액션이 아닐 경우 이동 액션은 추가하지 않는다.
                    if(Key != "Move" && 
                       (catAction == CatAction.Walk || catAction == CatAction.Run))
                        continue;
                    
                    // Matching is by CatAction, so existing entries keep their weights and
                    // animations, and running this again adds no duplicates.
                    if (PossibleActions.Find(x => x.CatAction == catAction) == null)
                    {
                        //기존에 없다면 하나 추가
                        CatActionWeightData catActionWeightData = new CatActionWeightData()
                        {
                            Name = catAction.ToString(),
                            CatAction = catAction,
                        };
                        PossibleActions.Add(catActionWeightData);
                    }
                }
            }

            /// <summary>
            /// Actions are picked by their raw Weight. The normalized values worked out in
            /// AddWeightTableData are not stored, so they play no part here.
            /// </summary>
            public CatActionWeightData SelectRandomCatActionWeightData()
            {
                return PossibleActions.ToWeightedSelector(x => x.Weight).SelectItemWithUnityRandom();
            }
        }

        [Serializable]
        public class CatActionWeightData
        {
            [AllowNesting]
            [ReadOnly]
            public string Name;

            [AllowNesting]
            [ReadOnly]
            [Label("액션")]
            public CatAction CatAction = CatAction.Up;

            [AllowNesting]
            [FormerlySerializedAs("ExecuteActionPercent")]
            [Label("액션 실행 확률")]
            public float Weight = 0.0f;

            [AllowNesting]
            [Label("애니메이션 데이터 목록")]
            public AnimationWeightData[] AnimationWeightDatas;

            /// <summary>
            /// Picks by CalculatedWeight. Within one array every entry is scaled by the same action
            /// share, so the odds stay at Weight divided by the array's sum. For example, weights 1
            /// and 3 give odds of 25% and 75%.
            /// </summary>
            public AnimationWeightData SelectRandomAnimationWeightData()
            {
                return AnimationWeightDatas.ToWeightedSelector(x => x.CalculatedWeight).SelectItemWithUnityRandom();
            }
        }

        [Serializable]
        public class CatActionWeightDataSetGroup
        {
            [Header("정지 액선")]
            public CatActionWeightDataSet ActionData = new CatActionWeightDataSet();
        
            [Header("이동 액션")]
            public CatActionWeightDataSet MoveData = new CatActionWeightDataSet();

            /// <summary>
            /// Works in two stages: it picks the stationary or the move side, then an action on
            /// that side by weight, then one of that action's animations.
            /// </summary>
            public CatAction SelectRandomCatAction(out AnimationWeightData animationWeightData)
            {
                // Both weights are scaled by 100 and truncated before the integer roll. With
                // ActionData.Weight 0.3 and MoveData.Weight 0.7 the roll is 0 to 99, and results 0
                // to 29 (30%) choose ActionData.
                CatActionWeightData selectedCatAction = (Random.Range(0, (int)((ActionData.Weight + MoveData.Weight) * 100.0f)) < (int)(ActionData.Weight * 100.0f) ? ActionData : MoveData)
                    .SelectRandomCatActionWeightData();

                animationWeightData = selectedCatAction.SelectRandomAnimationWeightData();
                return selectedCatAction.CatAction;
            }

            /// <summary>
            /// Always sets both keys before filling, so each set gets the right kind of default
            /// actions.
            /// </summary>
            public void Reset()
            {
                ActionData.Key = "Stay";
                ActionData.AddDefaultActionData();
                
                MoveData.Key = "Move";
                MoveData.AddDefaultActionData();
            }

            /// <summary>
            /// Fills a set only when its Key is still empty, so a set that is already keyed is not
            /// topped up here.
            /// </summary>
            public void Validate()
            {
                if (string.IsNullOrEmpty(ActionData.Key))
                {
                    ActionData.Key = "Stay";
                    ActionData.AddDefaultActionData();
                }

                if (string.IsNullOrEmpty(MoveData.Key))
                {
                    MoveData.Key = "Move";
                    MoveData.AddDefaultActionData();
                }
            }
        }
        
        /// <summary>
        /// Used on its own as the fallback table, and as the base that every per-action override is
        /// added onto.
        /// </summary>
        [Header("기본 고양이 액션 가중치")]
        public CatActionWeightDataSetGroup DefaultWeightDataGroup;

        /// <summary>
        /// Keyed by the cat's current action. Its weights are added onto the default group's
        /// weights, not used in place of them.
        /// </summary>
        [Header("액션별 고양이 액션 가중치")]
        public CatActionWeightGroupSerializableDictionary WeightDataGroupDictionary;
        
        [Header("액션 연결 동작")]
        public CatConnectionActionGraphAsset ConnectionActionGraph;

        /// <summary>
        /// The merged and normalized result of CalculateWeightTable; it is cleared and rebuilt
        /// there, and it is the table that runtime selection reads.
        /// </summary>
        [SerializeField, HideInInspector] 
        internal CatActionWeightGroupSerializableDictionary _calculatedActionWeightDictionary;

        private static readonly CatAction[] CAT_ACTION_VALUES = Enum.GetValues(typeof(CatAction)) as CatAction[];
        /// <summary>
        /// Uses the merged group for currentAction when one exists. Otherwise it falls back to
        /// DefaultWeightDataGroup, whose CalculatedWeight values are also filled by
        /// CalculateWeightTable.
        /// </summary>
        public CatAction SelectRandomCatAction(CatAction currentAction, out AnimationWeightData animationWeightData)
        {
            if (!_calculatedActionWeightDictionary.TryGetValue(currentAction, out CatActionWeightDataSetGroup catActionWeightDataSetGroup))
            {
                return DefaultWeightDataGroup.SelectRandomCatAction(out animationWeightData);
            }
            
            return catActionWeightDataSetGroup.SelectRandomCatAction(out animationWeightData);
        }

        /// <summary>
        /// Makes sure every enum value has an override group (an empty group is added when one is
        /// missing), then rebuilds the calculated table so it follows each inspector edit.
        /// </summary>
        private void OnValidate()
        {
            DefaultWeightDataGroup.Validate();
            
            foreach (CatAction action in Enum.GetValues(typeof(CatAction)))
            {
                WeightDataGroupDictionary.TryAdd(action, new CatActionWeightDataSetGroup());
                WeightDataGroupDictionary[action].Validate();
            }
            
            CalculateWeightTable();
        }

        /// <summary>
        /// Unlike OnValidate, this calls Reset on every group, which re-keys both sets and adds any
        /// missing default actions.
        /// </summary>
        [ContextMenu("데이터를 초기화")]
        private void ResetData()
        {
            DefaultWeightDataGroup.Reset();
            
            foreach (CatAction action in CAT_ACTION_VALUES)
            {
                WeightDataGroupDictionary.TryAdd(action, new CatActionWeightDataSetGroup());
                WeightDataGroupDictionary[action].Reset();
            }
            
            CalculateWeightTable();
        }

        /// <summary>
        /// The merge runs before the default group is normalized. The merge copies animation Weight
        /// and PlayCount but not CalculatedWeight, so the order of these two steps does not change
        /// the merged values.
        /// </summary>
        private void CalculateWeightTable()
        {
            _calculatedActionWeightDictionary.Clear();
            
            MergeWeightTableGroup();
            CalculateWeightTableGroup(DefaultWeightDataGroup);
            
            foreach (KeyValuePair<CatAction, CatActionWeightDataSetGroup> pair in _calculatedActionWeightDictionary)
            {
                pair.Deconstruct(out CatAction _, out CatActionWeightDataSetGroup catActionWeightDataSetGroup);
                CalculateWeightTableGroup(catActionWeightDataSetGroup);
            }
        }

        private void MergeWeightTableGroup()
        {
            // The set weight and each action's weight become default plus override; actions are
            // visited in the default set's order.
            void MergeWeightTableData(CatActionWeightDataSet baseData, CatActionWeightDataSet appendData, CatActionWeightDataSet resultData)
            {
                resultData.Weight = baseData.Weight + appendData.Weight;
                
                foreach (CatActionWeightData baseDataCatActionWeightData in baseData.PossibleActions)
                {
                    CatAction baseCatAction = baseDataCatActionWeightData.CatAction;
                    // Every action in the default set must also exist in the override set and in
                    // the result set, otherwise First throws; the result set is filled by Reset
                    // just before this call.
                    CatActionWeightData appendDataCatActionWeightData = appendData.PossibleActions.First(data => data.CatAction == baseCatAction);
                    CatActionWeightData resultDataCatActionWeightData = resultData.PossibleActions.First(data => data.CatAction == baseCatAction);
                    
                    MergeActionWeightData(baseDataCatActionWeightData, appendDataCatActionWeightData, resultDataCatActionWeightData);
                }
            }

            void MergeActionWeightData(CatActionWeightData baseData,
                CatActionWeightData appendData, CatActionWeightData resultData)
            {
                resultData.Weight = baseData.Weight + appendData.Weight;

                // A default action with no animation array yields an empty merged array.
                int animationLength = baseData.AnimationWeightDatas?.Length ?? 0;
                
                resultData.AnimationWeightDatas = new AnimationWeightData[animationLength];
                for(int i = 0; i < animationLength; ++i)
                {
                    AnimationWeightData baseAnimationWeightData = baseData.AnimationWeightDatas[i];
                    
                    resultData.AnimationWeightDatas[i] = new AnimationWeightData();
                    AnimationWeightData resultAnimationWeightData = resultData.AnimationWeightDatas[i];

                    resultAnimationWeightData.AnimationName = baseAnimationWeightData.AnimationName;
                    resultAnimationWeightData.Weight = baseAnimationWeightData.Weight;
                    resultAnimationWeightData.PlayCount = baseAnimationWeightData.PlayCount;
                }
                
                // Override animations are matched by name and add to Weight and PlayCount.
                // Override animations whose name is not in the default list are dropped.
                foreach (AnimationWeightData resultCatAnimationData in resultData.AnimationWeightDatas)
                {
                    string resultAnimationName = resultCatAnimationData.AnimationName;
                    AnimationWeightData appendCatAnimationData =
                        appendData.AnimationWeightDatas.FirstOrDefault(data => data.AnimationName == resultAnimationName);
                    
                    if (appendCatAnimationData != null)
                    {
                        resultCatAnimationData.Weight += appendCatAnimationData.Weight;
                        resultCatAnimationData.PlayCount += appendCatAnimationData.PlayCount;
                    }
                }
            }
            
            //서로 데이터를 병합해본다.
            foreach (KeyValuePair<CatAction, CatActionWeightDataSetGroup> pair in WeightDataGroupDictionary)
            {
                pair.Deconstruct(out CatAction action, out CatActionWeightDataSetGroup group);

                // A fresh group is used for each action, so the merge never writes into the
                // designer's own default or override data.
                CatActionWeightDataSetGroup mergeTableGroup = new();
                _calculatedActionWeightDictionary.Add(action, mergeTableGroup);
                mergeTableGroup = _calculatedActionWeightDictionary[action];
                
                // Reset keys the merged sets and gives them the default action entries that the
                // First lookups in MergeWeightTableData need.
                mergeTableGroup.Reset();
                MergeWeightTableData(DefaultWeightDataGroup.MoveData, group.MoveData, mergeTableGroup.MoveData);
                MergeWeightTableData(DefaultWeightDataGroup.ActionData, group.ActionData, mergeTableGroup.ActionData);
            }
        }

        /// <summary>
        /// Both sides share one total. For example, ActionData.Weight 1 and MoveData.Weight 3 give
        /// a total of 4, so the stationary side's share is 0.25 and the move side's is 0.75.
        /// </summary>
        private void CalculateWeightTableGroup(CatActionWeightDataSetGroup group)
        {
            float totalWeight = group.ActionData.Weight + group.MoveData.Weight;
            AddWeightTableData(group.ActionData, totalWeight);
            AddWeightTableData(group.MoveData, totalWeight);
        }

        private void AddWeightTableData(CatActionWeightDataSet catActionWeightDataSet, float totalWeight)
        {
            // A total of zero or less gives every entry a zero share, which avoids dividing by
            // zero.
            float elementWeight = totalWeight <= 0.0f ? 0.0f : catActionWeightDataSet.Weight / totalWeight;

            List<CatActionWeightData> weightTableDataList = catActionWeightDataSet.PossibleActions;
            float weightSum = weightTableDataList.Select(x => x.Weight).Sum();
            foreach (CatActionWeightData weightTableData in weightTableDataList)
            {
                // Continuing the example, stationary actions Up 2 and Sleep 2 give Up 2 / 4 × 0.25
                // = 0.125. This value is used only to scale the animation weights.
                float weightResult = weightSum <= 0.0f ? 0.0f : weightTableData.Weight / weightSum * elementWeight;

                // A null animation array gives a sum of 0; CalculateAnimationWeightData then
                // returns early.
                float weightSumResult = weightTableData.AnimationWeightDatas?.Select(x => x.Weight).Sum() ?? 0.0f;
                CalculateAnimationWeightData(weightTableData.AnimationWeightDatas, weightResult, weightSumResult);
            }
        }

        /// <summary>
        /// Each CalculatedWeight becomes Weight divided by the array's sum, times the action's
        /// share. Up's animations with weights 1 and 3 get 0.03125 and 0.09375. A sum of zero or
        /// less sets all of them to 0.
        /// </summary>
        private void CalculateAnimationWeightData(AnimationWeightData[] animationWeightDatas, float elementWeight, float weightSumResult)
        {
            if (animationWeightDatas == null)
                return;
            
            foreach (AnimationWeightData animationWeightData in animationWeightDatas)
            {
                float weightResult = weightSumResult <= 0.0f ? 0.0f : animationWeightData.Weight / weightSumResult * elementWeight;
                animationWeightData.CalculatedWeight = weightResult;
            }
        }
    }
}
