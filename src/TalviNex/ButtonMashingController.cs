/*
 * Builds a ButtonMashing from the names of its inspector-assigned input actions and republishes
 * its events. Start and input are forwarded from ButtonMashing's delegates to UnityEvents.
 * Success, failure and cancel are triggered from outside, by inspector buttons in play mode or by
 * other components such as the value controller. Each of these ends the session first, then raises
 * the matching UnityEvent, then a plain C# event.
 */
using System;
using System.Linq;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

namespace TalviNex
{
    public class ButtonMashingController : MonoBehaviour
    {
        public ButtonMashing ButtonMashing { get; private set; }

        [SerializeField, Label("연타를 입력할 버튼")]
        private InputActionReference[] _inputActionReferences;
        [SerializeField, Label("버튼 처리 방식")]
        private MashingType _mashingType;

        [SerializeField]
        private UnityEvent _onMashingStart = new UnityEvent();
        [SerializeField]
        private UnityEvent _onMashingInput = new UnityEvent();
        [SerializeField]
        private UnityEvent _onMashingSuccess = new UnityEvent();
        [SerializeField]
        private UnityEvent _onMashingCancel = new UnityEvent();
        [SerializeField]
        private UnityEvent _onMashingFail = new UnityEvent();

        public event Action OnMashingComplete;
        public event Action OnMashingFailed;
        public event Action OnMashingCanceled;

        /// <summary>
        /// Wraps the serialized UnityEvent so code can add or remove runtime listeners alongside
        /// those set in the inspector.
        /// </summary>
        public event UnityAction MashingStartEvent { add { _onMashingStart.AddListener(value); } remove { _onMashingStart.RemoveListener(value); } }
        public event UnityAction MashingInputEvent { add { _onMashingInput.AddListener(value); } remove { _onMashingInput.RemoveListener(value); } }
        public event UnityAction MashingSuccessEvent { add { _onMashingSuccess.AddListener(value); } remove { _onMashingSuccess.RemoveListener(value); } }
        public event UnityAction MashingCancelEvent { add { _onMashingCancel.AddListener(value); } remove { _onMashingCancel.RemoveListener(value); } }
        public event UnityAction MashingFailEvent { add { _onMashingFail.AddListener(value); } remove { _onMashingFail.RemoveListener(value); } }

        private void Awake()
        {
            // Only action names are passed on, since ButtonMashing matches presses by
            // value.action.name; the order of this array sets the Sequential order.
            ButtonMashing = new ButtonMashing(_inputActionReferences.Select(inputAction => inputAction.action.name).ToArray(), _mashingType);

            ButtonMashing.OnStartMashing += _onMashingStart.Invoke;
            ButtonMashing.OnInputMashing += _onMashingInput.Invoke;
        }

        private void OnDestroy()
        {
            // Removing the same method groups works because delegates compare by target and
            // method, so these detach exactly what Awake attached.
            ButtonMashing.OnStartMashing -= _onMashingStart.Invoke;
            ButtonMashing.OnInputMashing -= _onMashingInput.Invoke;
        }

        [Button("시작 이벤트 방송", EButtonEnableMode.Playmode)]
        public void InvokeMashingStartEvent()
        {
            ButtonMashing.StartMashing();
        }

        [Button("성공 이벤트 방송", EButtonEnableMode.Playmode)]
        public void InvokeMashingSuccessEvent()
        {
            // EndMashing runs before the listeners, so they already see IsMashing as false and
            // Resume already called.
            ButtonMashing.EndMashing();

            _onMashingSuccess?.Invoke();

            OnMashingComplete?.Invoke();
        }

        [Button("실패 이벤트 방송", EButtonEnableMode.Playmode)]
        public void InvokeMashingFailureEvent()
        {
            ButtonMashing.EndMashing();

            _onMashingFail?.Invoke();

            OnMashingFailed?.Invoke();
        }

        [Button("취소 이벤트 방송", EButtonEnableMode.Playmode)]
        public void InvokeMashingCancelEvent()
        {
            ButtonMashing.EndMashing();

            _onMashingCancel?.Invoke();

            OnMashingCanceled?.Invoke();
        }
    }
}
