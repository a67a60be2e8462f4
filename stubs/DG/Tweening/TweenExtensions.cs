// Stand-in for DG.Tweening.TweenExtensions (DOTween): controlling a tween (play, pause, kill, complete, wait).
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.isSequenced) return;
            DOTween.KillTween(t, complete);
        }

        public static void Complete(this Tween t) => Complete(t, false);

        /// <summary>
        /// withCallbacks is ignored. GotoTime still fires onStepComplete and onComplete on
        /// completion, but DOTween fires intermediate callbacks only when withCallbacks is true.
        /// </summary>
        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t == null || !t.active || t.isSequenced || t.loops < 0) return;
            if (!t.EnsureStarted()) return;
            t.delayComplete = true;
            t.GotoTime(t.duration * t.loops);
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.isPlaying)
            {
                t.isPlaying = true;
                if (t.playedOnce) t.onPlay?.Invoke();
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.isPlaying)
            {
                t.isPlaying = false;
                t.onPause?.Invoke();
            }
            return t;
        }

        public static void TogglePause(this Tween t)
        {
            if (t == null) return;
            if (t.isPlaying) t.Pause(); else t.Play();
        }

        public static void PlayForward(this Tween t)
        {
            if (t == null || !t.active) return;
            t.isBackwards = false;
            if (!t.isComplete) t.Play();
        }

        public static void PlayBackwards(this Tween t)
        {
            if (t == null || !t.active) return;
            t.isBackwards = true;
            if (t.Elapsed > 0 || t.isComplete) t.Play();
        }

        /// <summary>
        /// includeDelay is ignored. Tween.Rewind always restores the delay, unlike DOTween, which
        /// skips it when includeDelay is false.
        /// </summary>
        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.active) return;
            t.isPlaying = false;
            t.isBackwards = false;
            t.Rewind();
        }

        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1)
        {
            if (t == null || !t.active) return;
            if (changeDelayTo >= 0) t.delay = changeDelayTo;
            t.Rewind();
            if (!includeDelay) t.delayComplete = true;
            t.isBackwards = false;
            t.isPlaying = true;
        }

        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (t == null || !t.active || !t.EnsureStarted()) return;
            t.delayComplete = true;
            t.GotoTime(to);
            if (t.active) t.isPlaying = andPlay;
        }

        public static bool IsActive(this Tween t) => t != null && t.active;
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.isPlaying;
        public static bool IsComplete(this Tween t) => t != null && t.active && t.isComplete;
        public static bool IsBackwards(this Tween t) => t != null && t.isBackwards;
        public static bool IsInitialized(this Tween t) => t != null && t.startupDone;
        /// <summary>
        /// When loops is negative this returns one loop's duration. DOTween returns Infinity for
        /// infinite loops when includeLoops is true.
        /// </summary>
        public static float Duration(this Tween t, bool includeLoops = true) => t == null ? 0 : includeLoops && t.loops > 0 ? t.duration * t.loops : t.duration;
        public static float Elapsed(this Tween t, bool includeLoops = true) => t == null ? 0 : includeLoops ? t.Elapsed : t.position;
        public static float ElapsedPercentage(this Tween t, bool includeLoops = true) => t == null || t.duration <= 0 ? 1 : t.Elapsed(includeLoops) / t.Duration(includeLoops);
        public static int CompletedLoops(this Tween t) => t == null ? 0 : t.completedLoops;
        public static float Delay(this Tween t) => t == null ? 0 : t.delay;
        public static int Loops(this Tween t) => t == null ? 0 : t.loops;

        public static YieldInstruction WaitForCompletion(this Tween t) => DOTween.Runner.StartCoroutine(Wait(t, false));
        public static YieldInstruction WaitForKill(this Tween t) => DOTween.Runner.StartCoroutine(Wait(t, true));

        static IEnumerator Wait(Tween t, bool untilKilled)
        {
            while (t != null && t.active && (untilKilled || !t.isComplete)) yield return null;
        }
    }
}
