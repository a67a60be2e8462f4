using System.Collections;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// The full-screen transition drawn over every scene. "Out" covers the screen with the named
    /// transition ("Fade" by default; with no renderer every transition is a plain cover), "In"
    /// uncovers it again; both run in real time so they also
    /// play while the game is paused. The screen counts as transitioning from the start of an Out
    /// until an In has fully uncovered it.
    /// </summary>
    public static class ScreenTransition
    {
        public const string DEFAULT_TRANSITION = "Fade";
        public const float DEFAULT_DURATION = 0.5f;

        private static int _version;

        /// <summary>
        /// How much of the screen is covered, 0 (clear) to 1 (covered).
        /// </summary>
        public static float Coverage { get; private set; }

        public static bool IsTransitioning { get; private set; }

        public static Coroutine Out(string transitionName, float duration = DEFAULT_DURATION, params object[] args)
            => GlobalCoroutineRunner.StartCoroutine(OutCoroutine(transitionName, duration, args));

        public static Coroutine In(string transitionName, float duration = DEFAULT_DURATION, params object[] args)
            => GlobalCoroutineRunner.StartCoroutine(InCoroutine(transitionName, duration, args));

        public static Coroutine FadeOut(float duration = DEFAULT_DURATION) => Out(DEFAULT_TRANSITION, duration);

        public static Coroutine FadeIn(float duration = DEFAULT_DURATION) => In(DEFAULT_TRANSITION, duration);

        public static IEnumerator FadeOutCoroutine(float duration = DEFAULT_DURATION) => OutCoroutine(DEFAULT_TRANSITION, duration);

        public static IEnumerator FadeInCoroutine(float duration = DEFAULT_DURATION) => InCoroutine(DEFAULT_TRANSITION, duration);

        public static IEnumerator OutCoroutine(string transitionName, float duration = DEFAULT_DURATION, params object[] args)
        {
            IsTransitioning = true;
            yield return Animate(1f, duration);
        }

        public static IEnumerator InCoroutine(string transitionName, float duration = DEFAULT_DURATION, params object[] args)
        {
            IsTransitioning = true;
            yield return Animate(0f, duration);
            if (Coverage <= 0f)
            {
                IsTransitioning = false;
            }
        }

        /// <summary>
        /// Moves the coverage to <paramref name="target"/>; a later transition takes over from an
        /// earlier one still running.
        /// </summary>
        private static IEnumerator Animate(float target, float duration)
        {
            var version = ++_version;
            var start = Coverage;
            var elapsed = 0f;
            while (elapsed < duration)
            {
                yield return null;
                if (version != _version)
                {
                    yield break;
                }

                elapsed += UnityEngine.Time.unscaledDeltaTime;
                Coverage = Mathf.Lerp(start, target, Mathf.Clamp01(elapsed / duration));
            }

            Coverage = target;
        }
    }
}
