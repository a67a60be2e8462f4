/*
 * An editor button that runs a set number of fishing attempts on the sibling Fisher and logs how
 * many catches were fish and how many were items.
 */
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex
{
    [RequireComponent(typeof(Fisher))]
    public class FisherDebugger : MonoBehaviour
    {
        [SerializeField] private Fisher _fisher;

        [SerializeField] private int _tryCount;

        // Runtime
        private int _itemCount;
        private int _fishCount;

        private void OnValidate()
        {
            if (!_fisher)
                _fisher = gameObject.GetComponent<Fisher>();
        }

        [Button("TryFish", EButtonEnableMode.Editor)]
        private void TryFish()
        {
            // The counters are never reset, so each log includes totals from earlier presses.
            // Failed attempts are counted in neither.
            for (int i = 0; i < _tryCount; i++)
            {
                if (_fisher.TryStartFishing(out var fish))
                {
                    if (fish.Data.Type == FishType.Fish)
                        _fishCount++;
                    else
                        _itemCount++;
                }
            }

            Debug.Log($"[{nameof(FisherDebugger)}] {_tryCount} 회 낚시 시도 결과 \n Fish: {_fishCount} 개 / Item: {_itemCount} 개 채집되었습니다.");
        }
    }
}
