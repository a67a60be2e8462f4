// Stand-in for DG.Tweening.Core.TweenerCore (DOTween): a tweener over getter/setter with its interpolation.
using System;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct, IPlugOptions
    {
        public T1 startValue;
        public T2 endValue;
        public TPlugOptions plugOptions;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        internal Func<T1, T2, float, T1> lerp;
        internal Func<T1, T2, T2> add;
        internal Func<T1, T2, float> distance;
        internal Func<T1, T2> toEnd;
        internal Func<T1, T1> snap;
        internal bool snapping;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            DOTween.Register(this);
        }

        internal override bool Startup()
        {
            if (!startupDone)
            {
                startValue = getter();
                if (isRelative && add != null) endValue = add(startValue, endValue);
            }
            if (isSpeedBased && distance != null)
            {
                isSpeedBased = false;
                duration = duration <= 0 ? 0 : distance(startValue, endValue) / duration;
            }
            return true;
        }

        internal override void SetFrom(bool relative)
        {
            var current = getter();
            var from = relative && add != null ? add(current, endValue) : endValue;
            // Tweens with no toEnd, such as the single-axis ones, ignore From here, unlike
            // DOTween, which swaps their start and end too.
            if (toEnd == null) return;
            endValue = toEnd(current);
            startValue = (T1)(object)from;
            startupDone = true;
            setter(startValue);
        }

        internal void SetFromValue(T1 from, bool setImmediately)
        {
            startValue = from;
            startupDone = true;
            if (setImmediately) setter(from);
        }

        internal override void ApplyValue(float eased, int loopIndex, float loopTime)
        {
            var v = lerp(startValue, endValue, loopIndex + eased);
            if (snapping && snap != null) v = snap(v);
            setter(v);
        }
    }
}
