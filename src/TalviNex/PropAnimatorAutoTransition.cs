/*
 * Mirrors a prop's functional state into the Animator. While enabled, it listens to the state
 * handler's event and writes each new state's integer value to the "State" parameter, whose hash
 * is computed once.
 */
using UnityEngine;
using TalviNex.GridBuildingSystem;

namespace TalviNex
{
    // 단순 자동 애니메이션 전환 스크립트입니다.
    // 복잡한 상황에서는 사용하지 마세요.
    public class PropAnimatorAutoTransition : MonoBehaviour
    {
        private static readonly int _stateProperty = Animator.StringToHash("State");

        [SerializeField] private FunctionalPropStateHandler _propStateHandler;
        [SerializeField] private Animator _animator;

        private void OnEnable()
        {
            _propStateHandler.StateChangedEvent += OnStateChanged;
        }

        private void OnDisable()
        {
            _propStateHandler.StateChangedEvent -= OnStateChanged;
        }

        private void OnStateChanged(FunctionalPropState state)
        {
            _animator.SetInteger(_stateProperty, (int)state);
        }
    }
}
