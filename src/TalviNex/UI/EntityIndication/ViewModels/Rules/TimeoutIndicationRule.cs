/*
 * Hides the indicator a fixed time after it is shown. Each show restarts a single timer coroutine,
 * held in _timeoutCoroutine, which waits Duration seconds in scaled or real time and then requests
 * a hide. Hiding or disposing stops that timer. IsQualified is always true, so this rule can only
 * end a display, never block one.
 */
using System;
using System.Collections;
using UnityEngine;

namespace TalviNex.UI.EntityIndication.ViewModels.Rules
{
    [Serializable]
    public class TimeoutIndicationRule : EntityIndicationRule
    {
        [field: SerializeField]
        public float Duration { get; private set; } = 2.000f;

        [field: SerializeField]
        public bool NonScaledTime {get; private set; } = false;
        
        private Coroutine _timeoutCoroutine = null;
        
        public override void OnIndicatorShow()
        {
            StopCoroutine();
            _timeoutCoroutine = StartCoroutine(Timeout());
        }

        private IEnumerator Timeout()
        {
            // A negative Duration is stored back as 0, and zero skips the wait. For example, -1
            // becomes 0 and the hide is requested without waiting.
            Duration = Mathf.Max(Duration, 0);
            if (Duration != 0)
            {
                if (NonScaledTime)
                {
                    yield return new WaitForSecondsRealtime(Duration);
                }
                else
                {
                    yield return new WaitForSeconds(Duration);
                }
            }
            
            // Cleared before RequestHide so that StopCoroutine, if the resulting hide reaches it,
            // finds nothing left to stop.
            _timeoutCoroutine = null;
            RequestHide();
        }
        
        public override bool IsQualified()
        {
            return true;
        }

        public override void OnIndicatorHide()
        {
            StopCoroutine();
        }

        protected override void OnDispose()
        {
            StopCoroutine();
        }
        
        /// <summary>
        /// A parameterless overload alongside the base StopCoroutine(Coroutine). It does nothing
        /// when no timer is running.
        /// </summary>
        private void StopCoroutine()
        {
            if (_timeoutCoroutine is not null)
            {
                StopCoroutine(_timeoutCoroutine);
                _timeoutCoroutine = null;
            }
        }
    }
}
