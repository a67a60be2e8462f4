/*
 * Holds a serialized array of pool elements and returns it as a sequence of fish pool elements.
 * The override variant returns its own elements first and then its parent pool's, so pools can
 * chain. In the editor, validation switches on fixed probability for every element whose fish has
 * grade None.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalviNex
{
    [CreateAssetMenu(menuName = "TalviNex/낚시/물고기 풀")]
    public class FishPoolAsset : ScriptableObject
    {
        [SerializeField]
        private FishPoolElement[] _fishDataPool;

        public virtual IEnumerable<IFishPoolElement> GetAllFishPoolElements() => _fishDataPool;

        // ------------------------------------------------------------------------
        // Unity Lifecycles
        // ------------------------------------------------------------------------
        private void OnValidate()
        {
            // Normal에 해당하는 어종은 개체 수에 비해 전부 고정 확률이 아니라면 확률 합이 1을 넘길 수 있습니다.
            foreach (var fishData in _fishDataPool)
            {
                var data = fishData.FishData;
                // The pattern also skips elements with no fish assigned. Left non-fixed, a grade
                // None element would get weight 0 in the selection logic.
                if (data is {Grade: FishGrade.None} && fishData._useFixedProbability == false)
                    fishData._useFixedProbability = true;
            }
        }
    }

    [CreateAssetMenu(menuName = "TalviNex/낚시/Override 물고기 풀")]
    public class OverrideFishPoolAsset : FishPoolAsset
    {
        [SerializeField] private FishPoolAsset _parentPool;

        public override IEnumerable<IFishPoolElement> GetAllFishPoolElements() => base.GetAllFishPoolElements().Concat(_parentPool.GetAllFishPoolElements());
    }
}
