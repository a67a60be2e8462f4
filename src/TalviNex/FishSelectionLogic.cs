/*
 * Turns a pool's elements into per-fish selection weights and draws one fish from them.
 * Fixed-probability elements take their share from a running remainder that starts at 1. Every
 * other graded element takes a share of whatever remains when it is reached, split by grade and,
 * optionally, by shadow size, using group ratios built first. The three static dictionaries are
 * cleared and refilled on every call, so a returned table is valid only until the next call.
 */
using System.Collections.Generic;
using System.Linq;
using MackySoft.Choice;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// 이 클래스는 로직만 다루며 확률 계산에 관련 캐싱하지 않습니다.
    /// <br/>
    /// 캐싱할 경우 낚시 영역에 적용 될 EP/PP에 의한 확률 보정이 반영되지 않습니다.
    /// </summary>
    public static class FishSelectionLogic
    {
        public static readonly FishingProbabilityTable DefaultFishProbabilityTable = new(0.79f, 0.18f, 0.03f, 0.1f);

        private static readonly Dictionary<IFishData, float> _weightTableCache = new();
        private static readonly Dictionary<FishGrade, float> _gradeWeightDictCache = new();
        private static readonly Dictionary<FishShadowSize, float> _sizeWeightDictCache = new();

        /// <summary>
        /// EP에 의한 고정 확률이 반영됩니다.
        /// </summary>
        public static IReadOnlyDictionary<IFishData, float> CalculateWeightTable(
            IEnumerable<IFishPoolElement> fishPoolElements,
            IFishingProbabilityTable probTable = null)
        {
            // A null table falls back to the default, so callers can pass a zone's optional table
            // unchanged.
            probTable ??= DefaultFishProbabilityTable;
            _weightTableCache.Clear();

            // The loop visits elements in this order, so higher fixed probabilities draw from the
            // remainder first, and each element sees the remainder left by the ones before it.
            fishPoolElements = fishPoolElements.OrderByDescending(e => probTable.GetFixedProbability(e));

            // 이등급 이상 대상 확률
            var weightTableByGrade = CreateGradeWeightDictionary(fishPoolElements, probTable);
            var shadowSizeWeightTable = CreateSizeWeightDictionary(fishPoolElements, probTable);

            float remainProb = 1f;
            foreach (var fishPoolElement in fishPoolElements)
            {
                if (remainProb <= 0f)
                {
                    // Once the remainder is used up, later elements still get an entry of 0, so
                    // the lookup by fish in the selector finds a key.
                    _weightTableCache[fishPoolElement.FishData] = 0f;
                    continue;
                }

                var grade = fishPoolElement.FishData.Grade;
                var shadowSize = fishPoolElement.FishData.ShadowSize;
                var fixedProb = probTable.GetFixedProbability(fishPoolElement);

                var finalProb = 0f;

                // 고정 확률 개체
                if (fishPoolElement.UseFixedProbability)
                {
                    // 고정 확률 보정 :: 남은 확률에 비해 고정 확률이 높은 경우 나머지 확률값 만큼만 채용
                    finalProb = Mathf.Min(fixedProb, remainProb);
                    // Example: with a remainder of 1, fixed values of 0.7 and then 0.5 give 0.7
                    // and then 0.3, leaving 0.
                    remainProb = Mathf.Max(remainProb - finalProb, 0);
                }
                // 일반 확률 개체
                else
                {
                    // A non-fixed element of grade None keeps weight 0.
                    if (grade != FishGrade.None)
                    {
                        float gradeProb;
                        float sizeProb;
                        if (probTable.UseShadowSizeProbability)
                        {
                            // Half the remainder is spread by grade ratio and half by shadow-size
                            // ratio. Example: a remainder of 0.6, a grade weight of 0.4 and a size
                            // weight of 0.5 give 0.12 + 0.15 = 0.27.
                            gradeProb = remainProb / 2f * weightTableByGrade[grade];
                            sizeProb = remainProb / 2f * shadowSizeWeightTable[shadowSize];
                        }
                        else
                        {
                            gradeProb = remainProb * weightTableByGrade[grade];
                            sizeProb = 0;
                        }

                        // Non-fixed elements do not lower the remainder.
                        finalProb = gradeProb + sizeProb;
                    }
                }

                // Elements that share the same fish data share one key, so the last one visited
                // sets the weight.
                _weightTableCache[fishPoolElement.FishData] = finalProb;
            }

            return _weightTableCache;
        }

        public static Fish GetRandomFish(
            IEnumerable<IFishPoolElement> fishPoolElements,
            IFishingProbabilityTable probTable = null)
        {
            probTable ??= DefaultFishProbabilityTable;
            var weightTable = CalculateWeightTable(fishPoolElements, probTable);
            // Weights are looked up by fish data, so every element passed here must have an entry
            // in the table just built.
            var selector = fishPoolElements.ToWeightedSelector((element) => weightTable[element.FishData]);
            var selectedPoolElement = selector.SelectItemWithUnityRandom();

            // A variant chance is passed only when the element allows variants; otherwise it is 0.
            var fish = new Fish(selectedPoolElement.FishData, probTable.GetFixedProbability(selectedPoolElement),
                !selectedPoolElement.DisallowVariant ? probTable.VariantProbability : 0);

            fish.GenerateSize();

            return fish;
        }

        /// <returns>영역 별 물고기 풀에 있는 Grade별 개체 수 비율</returns>
        private static IReadOnlyDictionary<FishGrade, float> CreateGradeWeightDictionary(
            IEnumerable<IFishPoolElement> fishPoolElements, IFishingProbabilityTable probTable)
        {
            _gradeWeightDictCache.Clear();

            // 일반어는 계산에서 제외
            fishPoolElements = fishPoolElements.Where(e => e.FishData.Grade != FishGrade.None && !e.UseFixedProbability);

            // Fixed-probability and grade None elements are already filtered out, so only weighted
            // graded fish form groups.
            var fishGradeGroup = fishPoolElements.GroupBy(e => e.FishData.Grade);

            var sumOfGradeProb = fishGradeGroup.Sum(group => probTable[group.Key]);

            foreach (var group in fishGradeGroup)
            {
                // Each grade's table value is divided by the sum over the grades present, then
                // shared among that grade's fish. Example: grades valued 0.2 (two fish) and 0.05
                // (one fish) sum to 0.25, giving 0.4 per fish and 0.2, which add up to 1 across
                // all three fish.
                _gradeWeightDictCache[group.Key] = probTable[group.Key] / sumOfGradeProb / group.Count();
            }

            return _gradeWeightDictCache;
        }

        private static IReadOnlyDictionary<FishShadowSize, float> CreateSizeWeightDictionary(
            IEnumerable<IFishPoolElement> fishPoolElements, IFishingProbabilityTable probTable)
        {
            _sizeWeightDictCache.Clear();

            // When shadow-size probability is off, the dictionary stays empty; the caller does not
            // read it in that case.
            if (!probTable.UseShadowSizeProbability)
                return _sizeWeightDictCache;

            // 일반어는 계산에서 제외
            fishPoolElements = fishPoolElements.Where(e => e.FishData.Grade != FishGrade.None && !e.UseFixedProbability);

            var fishGradeGroup = fishPoolElements.GroupBy(e => e.FishData.ShadowSize);

            var sumOfGradeProb = fishGradeGroup.Sum(group => probTable[group.Key]);

            foreach (var group in fishGradeGroup)
            {
                // The same normalisation as for grades, but keyed and indexed by shadow size.
                _sizeWeightDictCache[group.Key] = probTable[group.Key] / sumOfGradeProb / group.Count();
            }

            return _sizeWeightDictCache;
        }
    }
}
