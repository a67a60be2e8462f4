/*
 * Keeps a prop's current state as a byte-backed enum limited to values up to _maxStateCount and
 * raises two kinds of events for it. SetState and MoveNextState update State and fire the change
 * event at once. The action event for each state fires later, from Update, once a frame sees State
 * differ from the value it saw the frame before. So if State is set and then set back within one
 * frame, the change event fires twice but no state action runs.
 */
using System;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;


namespace TalviNex.GridBuildingSystem
{
    public class FunctionalPropStateHandler : MonoBehaviour
    {
        [field: SerializeField][field: Label("상태")] public FunctionalPropState State { get; private set; }

        [SerializeField][Label("상태 1 (Default)")][Header("행동")] private UnityEvent _state1Event;
        [SerializeField][Label("상태 2")] private UnityEvent _state2Event;
        [SerializeField][Label("상태 3")][ShowIf(nameof(Editor_IsShowState3FSM))] private UnityEvent _state3Event;
        [SerializeField][Label("상태 4")][ShowIf(nameof(Editor_IsShowState4FSM))] private UnityEvent _state4Event;
        
        [SerializeField][Range(2, 4)][Label("프롭 상태의 최대 개수")] private int _maxStateCount = 2;
        [SerializeField][Label("상태가 변경되었을 때")] private UnityEvent<FunctionalPropState> _stateChangedEvent = new UnityEvent<FunctionalPropState>();

        /// <summary>
        /// Starts at the enum's default value, so the first Update runs the action for the
        /// serialized State unless that State is the default.
        /// </summary>
        private FunctionalPropState _lastState = new FunctionalPropState();

        /// <summary>
        /// Wraps the serialized change event, so code subscribes with += and -= to the same
        /// listener list as the inspector-wired listeners.
        /// </summary>
        public event UnityAction<FunctionalPropState> StateChangedEvent
        {
            add => _stateChangedEvent.AddListener(value);
            remove => _stateChangedEvent.RemoveListener(value);
        }

        private bool Editor_IsShowState3FSM() => _maxStateCount >= 3;
        private bool Editor_IsShowState4FSM() => _maxStateCount >= 4;

        public void MoveNextState()
        {
            // The byte value wraps within 1.._maxStateCount. With a maximum of 3, 1 becomes 2, 2
            // becomes 3 and 3 becomes 1. A byte value of 0 becomes 1.
            FunctionalPropState nextState = (FunctionalPropState)(byte)((byte)State % _maxStateCount + 1);
            SetState(nextState);
        }

        public void SetState(FunctionalPropState state)
        {
            // Only the upper bound is checked. A value above _maxStateCount is logged and ignored,
            // and State and the listeners are left untouched.
            if ((byte)state > _maxStateCount)
            {
                Debug.LogWarning($"[Prop] '{gameObject.name}'은 상태 '{state}'을 가지고 있지 않으므로 변경되지 않습니다.");
                return;
            }
            
            State = state;
            // Fires even when the new state equals the current one.
            _stateChangedEvent.Invoke(state);
        }

        private UnityEvent GetUnityEventFromState(FunctionalPropState state) =>
            state switch
            {
                FunctionalPropState.State1 => _state1Event,
                FunctionalPropState.State2 => _state2Event,
                FunctionalPropState.State3 => _state3Event,
                FunctionalPropState.State4 => _state4Event,
                _ => null,
            };

        private void Update()
        {
            // The state action runs on the first Update that sees the new value, not inside
            // SetState.
            if (_lastState != State)
            {
                GetUnityEventFromState(State)?.Invoke();
            }

            _lastState = State;
        }
    }
}
