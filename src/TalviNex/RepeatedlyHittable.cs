/*
 * Tracks one round of repeated hitting: start sets IsHitting, and success or failure clears it.
 * Each call fires its inspector UnityEvent first, then its C# event. Nothing enforces an order, so
 * success or failure without a start still fires.
 */
using System;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    /// <summary>
    /// Something a graph makes the player hit over and over (the hitting counterpart of ButtonMashingController):
    /// the graph raises start, success and failure, and the object answers through its UnityEvents.
    /// </summary>
    public class RepeatedlyHittable : MonoBehaviour
    {
        [SerializeField]
        private UnityEvent _onRepeatedlyHittingStart = new UnityEvent();
        [SerializeField]
        private UnityEvent _onRepeatedlyHittingSuccess = new UnityEvent();
        [SerializeField]
        private UnityEvent _onRepeatedlyHittingFailure = new UnityEvent();

        public event Action OnRepeatedlyHittingStarted;
        public event Action OnRepeatedlyHittingSucceeded;
        public event Action OnRepeatedlyHittingFailed;

        public bool IsHitting { get; private set; }

        /// <summary>
        /// In play mode the inspector shows a button that calls this, so the events can be tried by
        /// hand.
        /// </summary>
        [Button("시작 이벤트 방송", EButtonEnableMode.Playmode)]
        public void InvokeRepeatedlyHittingStartEvent()
        {
            // Set before the events fire, so listeners already see the new state.
            IsHitting = true;
            _onRepeatedlyHittingStart?.Invoke();
            OnRepeatedlyHittingStarted?.Invoke();
        }

        [Button("성공 이벤트 방송", EButtonEnableMode.Playmode)]
        public void InvokeRepeatedlyHittingSuccessEvent()
        {
            // Cleared before the events fire, so a listener may start a new round at once.
            IsHitting = false;
            _onRepeatedlyHittingSuccess?.Invoke();
            OnRepeatedlyHittingSucceeded?.Invoke();
        }

        [Button("실패 이벤트 방송", EButtonEnableMode.Playmode)]
        public void InvokeRepeatedlyHittingFailureEvent()
        {
            IsHitting = false;
            _onRepeatedlyHittingFailure?.Invoke();
            OnRepeatedlyHittingFailed?.Invoke();
        }
    }
}
