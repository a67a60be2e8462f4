// Stand-in for DG.Tweening.Tween (DOTween): a tween's state and its advance by time (delay, loops, ease, callbacks, kill).
using System;
using DG.Tweening.Core.Easing;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public float timeScale = 1;
        public bool isBackwards;
        public object id;
        public string stringId;
        public int intId = -999;
        public object target;
        public TweenCallback onPlay, onPause, onRewind, onUpdate, onStepComplete, onComplete, onKill;
        public TweenCallback<int> onWaypointChange;
        public bool isRelative;
        public bool active = true;

        internal TweenCallback onStart;
        internal UpdateType updateType = UpdateType.Normal;
        internal bool isIndependentUpdate;
        internal float delay, elapsedDelay;
        internal bool delayComplete = true;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = DOTween.defaultEaseType;
        internal float easeOvershootOrAmplitude = 1.70158f, easePeriod;
        internal Func<float, float> customEase;
        internal bool autoKill = DOTween.defaultAutoKill, isPlaying = true, isComplete, startupDone, playedOnce, isSpeedBased;
        internal Sequence sequenceParent;
        internal float sequencedPosition;
        internal float position;
        internal int completedLoops;

        internal bool isSequenced => sequenceParent != null;
        internal float Elapsed => completedLoops * duration + position;
        internal float FullDuration => delay + (loops < 0 ? duration : duration * loops);

        internal abstract bool Startup();
        internal abstract void ApplyValue(float easedFraction, int loopIndex, float loopTime);

        internal float EaseValue(float time)
        {
            if (customEase != null) return customEase(duration <= 0 ? 1 : time / duration);
            return EaseManager.Evaluate(easeType == Ease.Unset ? DOTween.defaultEaseType : easeType, time, duration, easeOvershootOrAmplitude, easePeriod);
        }

        internal void Tick(float dt)
        {
            if (!active || !isPlaying) return;
            dt *= timeScale;
            if (!delayComplete)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
                delayComplete = true;
            }
            if (!EnsureStarted()) return;
            GotoTime(isBackwards ? Elapsed - dt : Elapsed + dt);
        }

        internal bool EnsureStarted()
        {
            if (!startupDone)
            {
                if (!Startup()) { DOTween.KillTween(this, false); return false; }
                startupDone = true;
            }
            if (!playedOnce)
            {
                playedOnce = true;
                onStart?.Invoke();
                onPlay?.Invoke();
            }
            return true;
        }

        internal void GotoTime(float t)
        {
            if (!active) return;
            int prevLoops = completedLoops;
            bool wasComplete = isComplete;
            if (t < 0) t = 0;
            bool complete = loops >= 0 && (duration <= 0 || t >= duration * loops);
            if (complete)
            {
                completedLoops = Math.Max(0, loops - 1);
                position = duration;
            }
            else if (duration <= 0)
            {
                completedLoops = 0;
                position = 0;
            }
            else
            {
                completedLoops = (int)(t / duration);
                position = t - completedLoops * duration;
            }
            isComplete = complete;
            int loopIndex = completedLoops;
            float p = position;
            float lt = loopType == LoopType.Yoyo && loopIndex % 2 == 1 ? duration - p : p;
            if (!SafeApply(EaseValue(lt), loopType == LoopType.Incremental ? loopIndex : 0, lt)) return;
            if (completedLoops > prevLoops && !complete) onStepComplete?.Invoke();
            onUpdate?.Invoke();
            if (complete && !wasComplete)
            {
                if (!isSequenced) isPlaying = false;
                onStepComplete?.Invoke();
                onComplete?.Invoke();
                if (autoKill && !isSequenced) DOTween.KillTween(this, false);
            }
            else if (isBackwards && t <= 0 && !isSequenced)
            {
                isPlaying = false;
                onRewind?.Invoke();
            }
        }

        bool SafeApply(float eased, int loopIndex, float loopTime)
        {
            if (target is UnityEngine.Object o && o == null) { DOTween.KillTween(this, false); return false; }
            try { ApplyValue(eased, loopIndex, loopTime); return true; }
            catch (Exception e) when (DOTween.useSafeMode)
            {
                UnityEngine.Debug.LogWarning("DOTween: a tween's target is missing or threw (" + e.Message + "); the tween was killed");
                DOTween.KillTween(this, false);
                return false;
            }
        }

        /// <summary>
        /// This never invokes onRewind, though DOTween fires it when Rewind resets a tween. Here
        /// onRewind fires only in GotoTime, when playing backwards reaches the start.
        /// </summary>
        internal virtual void Rewind()
        {
            if (!startupDone) return;
            completedLoops = 0;
            position = 0;
            isComplete = false;
            elapsedDelay = 0;
            delayComplete = delay <= 0;
            int li = 0;
            SafeApply(EaseValue(0), li, 0);
        }
    }
}
