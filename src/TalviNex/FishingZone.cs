/*
 * Chooses which fish pool and probability table apply to this zone and draws a fish from them.
 * Awake collects the selector components beneath the zone that belong to no nearer zone. At draw
 * time, the first active selector whose condition holds supplies the pool and table, falling back
 * to the zone's defaults. An equipped bait's table then replaces the chosen table, and fish
 * outside their appearance time are filtered out before the draw.
 */
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using PixelCrushers.DialogueSystem;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex
{
    public class FishingZone : MonoBehaviour
    {
        [SerializeField]
        [Label("기본 물고기 풀")]
        [Tooltip("최하위 우선순위를 가집니다.")]
        [ValidateInput(nameof(Editor_ValidateExistsCollider2D), "낚시 영역으로 설정할 Collider2D가 필요합니다!")]
        private FishPoolAsset _defaultFishPool;

        [SerializeField]
        [Label("[옵션] 기본 확률 테이블")]
        [Tooltip("None으로 설정할 경우 프로젝트 기본 테이블이 선택됩니다.")]
        private FishingProbabilityTableAsset _defaultFishingProbTable;

        /// <summary>
        /// 낚시 영역으로 설정되는 첫 Collider가 <see cref="IFishPool"/>일 때에만 유효합니다.
        /// </summary>
        private readonly List<FishPoolSelectorBase> _fishPoolSelectors = new();

        // ------------------------------------------------------------------------
        // Editor_
        // ------------------------------------------------------------------------
        private bool Editor_ValidateExistsCollider2D() => GetComponents<Collider2D>().Length > 0;

        // ------------------------------------------------------------------------
        // Functions
        // ------------------------------------------------------------------------
        public Fish GetRandomFish(ItemInfo baitItemInfo)
        {
            var (selectedFishPool, probTable) = SelectFishPool();

            // 미끼 아이템 장착 시 미끼의 확률표 사용
            if (baitItemInfo.Amount != 0)
            {
                // A bait without the ProbabilityTable attribute makes the whole attempt fail
                // instead of falling back to the zone's table. This check runs before the
                // null-pool check, so it fails the attempt either way.
                if (!baitItemInfo.Item.TryGetAttributeValue<FishingProbabilityTableAsset>("ProbabilityTable", out var bakedTable))
                {
                    // Test와 Release를 위해 오류로 반환합니다.
                    Debug.LogError($"[Fishing] 요청에 전달 된 미끼 아이템 '{baitItemInfo.Item}'에 " +
                        $"ProbabilityTable 어트리뷰트를 찾을 수 없습니다.", gameObject);
                    return null;
                }
                else
                {
                    probTable = bakedTable;
                    Debug.Log($"[Fishing] 미끼 '{baitItemInfo.Item}'에 의해 '{bakedTable}' 확률 테이블을 사용합니다.", gameObject);
                }
            }

            // 아무 물고기 풀도 선택되지 않았다면 확률 0
            if (selectedFishPool == null)
                return null;

            // 어트랙션 스팟 조건을 만족하지 못하는 물고기 데이터는 제외
            var validSelection = selectedFishPool.GetAllFishPoolElements().Where(CheckFishAppearanceTime);

            // A null table from the zone's defaults falls through to the project default inside
            // the selection logic.
            return FishSelectionLogic.GetRandomFish(validSelection, probTable);
        }

        private (FishPoolAsset selectedFishPool, IFishingProbabilityTable probTable) SelectFishPool()
        {
            foreach (var bakedFishPoolSelector in _fishPoolSelectors)
            {
                // Selectors are tried in the order they were collected in Awake; destroyed,
                // inactive or disabled ones are skipped.
                if (bakedFishPoolSelector == null || !bakedFishPoolSelector.isActiveAndEnabled ||
                    !bakedFishPoolSelector.IsConditionTrue())
                    continue;

                // A selector with no pool or table of its own borrows the zone's defaults.
                var bakedFishPool = bakedFishPoolSelector.GetPool() ?? _defaultFishPool;
                var bakedProbTable = bakedFishPoolSelector.GetProbabilityTable() ?? _defaultFishingProbTable;
                Debug.Log($"[Fishing] {bakedFishPoolSelector.name}의 물고기 풀 '{bakedFishPool.name}'이 선택되었습니다.",
                    bakedFishPoolSelector.gameObject);
                return (bakedFishPool, bakedProbTable);
            }

            if (_defaultFishPool != null)
            {
                Debug.Log($"[Fishing] 기본 물고기 풀 '{_defaultFishPool.name}'이 선택되었습니다.", gameObject);
                return (_defaultFishPool, _defaultFishingProbTable);
            }

            Debug.LogWarning($"[Fishing] 낚시 영역 '{name}'에서 선택할 물고기 풀이 없습니다.", gameObject);
            return (null, null);
        }

        private static bool CheckFishAppearanceTime(IFishPoolElement poolElement)
        {
            var time = poolElement.FishData.AppearanceTime;

            // Night is whatever the time utility reports as lying between the Evening and Dawn
            // letter times; anything else counts as day.
            var isNightTime = Time.Utility.IsBetweenLetterTime(
                TimeManager.CurrentLetterTime.Id, "Evening", "Dawn");

            if ((time == FishAppearanceTime.Night && isNightTime) ||
                (time == FishAppearanceTime.Day && !isNightTime) ||
                time == FishAppearanceTime.All)
                return true;

            return false;
        }

        // ------------------------------------------------------------------------
        // Unity Lifecycle
        // ------------------------------------------------------------------------
        private void Awake()
        {
            // Only selectors on objects that are active at Awake are gathered; ones activated
            // later are never added.
            GetComponentsInChildren(false, _fishPoolSelectors);

            // 자식의 FishingZone이 아닌 것은 제거
            for (int i = 0; i < _fishPoolSelectors.Count; i++)
            {
                // A selector whose nearest FishingZone ancestor is a nested zone belongs to that
                // zone. The index steps back after each removal, so the next item is not skipped.
                if (_fishPoolSelectors[i].GetComponentInParent<FishingZone>() != this)
                    _fishPoolSelectors.RemoveAt(i--);
            }
        }
    }
}
