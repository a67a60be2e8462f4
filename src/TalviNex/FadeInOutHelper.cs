/*
 * Runs a one-shot screen fade-out, hold and fade-in sequence, firing an inspector event at each
 * stage so other components can act between the transitions. Fade only starts the sequence when
 * none is running, because the stored coroutine handle doubles as the busy flag. FadeCoroutine
 * moves through the start delay, the ScreenTransition fade-out, the wait, the fade-in and the end
 * delay, then clears the handle so the next call can start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    public class FadeInOutHelper : MonoBehaviour
    {
        [SerializeField] private float _startDelay = 0.5f;
        [SerializeField] private float _endDelay = 0.5f;
        [SerializeField] private float _fadeOutDuration = 0.5f;
        [SerializeField] private float _fadeInDuration = 0.5f;
        [SerializeField] private float _waitTime = 0.5f;
        
        [SerializeField] private UnityEvent _onStartFade = new UnityEvent();
        [SerializeField] private UnityEvent _onFadeOut = new UnityEvent();
        [SerializeField] private UnityEvent _onFadeInStart = new UnityEvent();
        [SerializeField] private UnityEvent _onFadeIn = new UnityEvent();
        [SerializeField] private UnityEvent _onEndFade = new UnityEvent();

        private Coroutine _fadeCoroutine;
        
        private void OnDisable()
        {
            // Deactivating the object stops its coroutines, so the handle would never clear itself.
            if (!gameObject.activeInHierarchy)
            {
                _fadeCoroutine = null;
            }
        }
        
        /// <summary>
        /// Calls made while a sequence is running are dropped, not queued. The delay and duration
        /// fields are passed in as arguments when the sequence starts, so changing them mid-fade
        /// only affects the next run.
        /// </summary>
        public void Fade()
        {
            if (_fadeCoroutine == null)
            {
                _fadeCoroutine = StartCoroutine(FadeCoroutine(_startDelay, _endDelay, _fadeOutDuration, _waitTime, _fadeInDuration));
            }
        }

        private IEnumerator FadeCoroutine(
            float startDelay, float endDelay,
            float outDuration, float waitTime, float inDuration
        )
        {
            _onStartFade.Invoke();
            
            // WaitForSeconds uses scaled time, so these delays stretch or stop with
            // UnityEngine.Time.timeScale.
            yield return new WaitForSeconds(startDelay);
            
            yield return ScreenTransition.FadeOutCoroutine(outDuration);
            
            // Fires after the fade-out coroutine completes and before the hold, so listeners run
            // between the two transitions.
            _onFadeOut.Invoke();
            
            yield return new WaitForSeconds(waitTime);
            
            // Fires after the hold and just before the fade-in begins.
            _onFadeInStart.Invoke();
            
            yield return ScreenTransition.FadeInCoroutine(inDuration);
            
            _onFadeIn.Invoke();
            
            yield return new WaitForSeconds(endDelay);
            
            _onEndFade.Invoke();
            
            // Cleared at the very end, or in OnDisable if the object is deactivated mid-fade.
            _fadeCoroutine = null;
        }
    }
}
