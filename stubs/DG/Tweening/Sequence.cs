// Stand-in for DG.Tweening.Sequence (DOTween): tweens and callbacks placed on one timeline.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        internal struct Child { public Tween tween; public float start; }
        internal struct Callback { public TweenCallback callback; public float time; }

        internal readonly List<Child> children = new List<Child>();
        internal readonly List<Callback> callbacks = new List<Callback>();
        internal float lastAppendStart;
        float lastTime = -1;
        int lastLoop;

        internal Sequence()
        {
            easeType = Ease.Linear;
            DOTween.Register(this);
        }

        internal Sequence Insert(float atTime, Tween t)
        {
            if (t == null || !t.active || t.isSequenced) return this;
            if (t.loops < 0) t.loops = 1;
            t.sequenceParent = this;
            t.isPlaying = true;
            children.Add(new Child { tween = t, start = atTime });
            duration = Math.Max(duration, atTime + t.FullDuration);
            return this;
        }

        internal void Shift(float by)
        {
            for (int i = 0; i < children.Count; i++) children[i] = new Child { tween = children[i].tween, start = children[i].start + by };
            for (int i = 0; i < callbacks.Count; i++) callbacks[i] = new Callback { callback = callbacks[i].callback, time = callbacks[i].time + by };
            lastAppendStart += by;
            duration += by;
        }

        internal void AddCallback(float atTime, TweenCallback cb)
        {
            callbacks.Add(new Callback { callback = cb, time = atTime });
            duration = Math.Max(duration, atTime);
        }

        internal override bool Startup() => true;

        internal override void ApplyValue(float eased, int loopIndex, float loopTime)
        {
            float lt = duration <= 0 ? 0 : eased * duration;
            int loop = isComplete ? System.Math.Max(0, loops - 1) : completedLoops;
            if (loop != lastLoop)
            {
                if (loopType == LoopType.Yoyo && lastLoop % 2 == 1) Backward(0); else Forward(duration);
                if (loopType != LoopType.Yoyo) { Backward(0); lastTime = -1; }
                lastLoop = loop;
            }
            if (lt >= lastTime) Forward(lt); else Backward(lt);
        }

        void Forward(float lt)
        {
            float from = lastTime;
            foreach (var c in children.ToArray())
            {
                var t = c.tween;
                if (!t.active || c.start > lt) continue;
                float end = c.start + t.FullDuration;
                if (t.isComplete && lastTime >= end && lt >= end) continue;
                GotoChild(t, lt - c.start);
            }
            foreach (var cb in callbacks.ToArray())
                if (cb.time > from && cb.time <= lt || cb.time == 0 && from < 0) cb.callback?.Invoke();
            lastTime = lt;
        }

        void Backward(float lt)
        {
            for (int i = children.Count - 1; i >= 0; i--)
            {
                var c = children[i];
                if (!c.tween.active || !c.tween.startupDone || lt >= c.start + c.tween.FullDuration && !c.tween.isComplete) continue;
                GotoChild(c.tween, Math.Max(0, lt - c.start));
            }
            lastTime = lt;
        }

        static void GotoChild(Tween t, float localTime)
        {
            float time = localTime - t.delay;
            if (time < 0 && !t.startupDone) return;
            if (!t.EnsureStarted()) return;
            t.GotoTime(Math.Max(0, time));
        }

        internal override void Rewind()
        {
            if (!startupDone) return;
            Backward(0);
            lastTime = -1;
            lastLoop = completedLoops = 0;
            position = elapsedDelay = 0;
            isComplete = false;
            delayComplete = delay <= 0;
        }
    }
}
