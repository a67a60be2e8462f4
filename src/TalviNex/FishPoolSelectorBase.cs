/*
 * An abstract component that pairs a pool and an optional probability table with a condition. A
 * fishing zone tries the selectors beneath it in turn and uses the first one that is active and
 * whose condition holds.
 */
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex
{
    [DisallowMultipleComponent]
    public abstract class FishPoolSelectorBase : MonoBehaviour
    {
        [SerializeField]
        [Label("물고기 풀")]
        private FishPoolAsset _pool;

        [SerializeField]
        [Label("[옵션] 확률 테이블")]
        [Tooltip("None으로 설정할 경우 기본 확률 테이블이 선택됩니다.")]
        private FishingProbabilityTableAsset _probabilityTable;

        // ------------------------------------------------------------------------
        // Functions
        // ------------------------------------------------------------------------
        public abstract bool IsConditionTrue();

        public FishPoolAsset GetPool() => _pool;
        public IFishingProbabilityTable GetProbabilityTable() => _probabilityTable;
    }
}
