// Stand-in for DG.Tweening.Core.Easing.EaseManager (DOTween): the ease curves, evaluated on 0..1.
using System;

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        const float PiOver2 = (float)(Math.PI / 2), TwoPi = (float)(Math.PI * 2);

        public static float Evaluate(Ease easeType, float time, float duration, float overshootOrAmplitude, float period)
        {
            float t = duration <= 0 ? 1 : time / duration;
            float s = overshootOrAmplitude;
            switch (easeType)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - (float)Math.Cos(t * PiOver2);
                case Ease.OutSine: return (float)Math.Sin(t * PiOver2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2);
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : -0.5f * ((2 * t - 1) * (2 * t - 3) - 1);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: t -= 1; return t * t * t + 1;
                case Ease.InOutCubic: t *= 2; if (t < 1) return 0.5f * t * t * t; t -= 2; return 0.5f * (t * t * t + 2);
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: t -= 1; return -(t * t * t * t - 1);
                case Ease.InOutQuart: t *= 2; if (t < 1) return 0.5f * t * t * t * t; t -= 2; return -0.5f * (t * t * t * t - 2);
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutQuint: t -= 1; return t * t * t * t * t + 1;
                case Ease.InOutQuint: t *= 2; if (t < 1) return 0.5f * t * t * t * t * t; t -= 2; return 0.5f * (t * t * t * t * t + 2);
                case Ease.InExpo: return t == 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t == 0) return 0;
                    if (t >= 1) return 1;
                    t *= 2;
                    return t < 1 ? 0.5f * (float)Math.Pow(2, 10 * (t - 1)) : 0.5f * (2 - (float)Math.Pow(2, -10 * (t - 1)));
                case Ease.InCirc: return -((float)Math.Sqrt(1 - t * t) - 1);
                case Ease.OutCirc: t -= 1; return (float)Math.Sqrt(1 - t * t);
                case Ease.InOutCirc:
                    t *= 2;
                    if (t < 1) return -0.5f * ((float)Math.Sqrt(1 - t * t) - 1);
                    t -= 2; return 0.5f * ((float)Math.Sqrt(1 - t * t) + 1);
                case Ease.InElastic: return Elastic(t, s, period == 0 ? 0.3f : period, 0);
                case Ease.OutElastic: return Elastic(t, s, period == 0 ? 0.3f : period, 1);
                case Ease.InOutElastic: return Elastic(t, s, period == 0 ? 0.45f : period, 2);
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                case Ease.InOutBack:
                    s *= 1.525f; t *= 2;
                    if (t < 1) return 0.5f * (t * t * ((s + 1) * t - s));
                    t -= 2; return 0.5f * (t * t * ((s + 1) * t + s) + 2);
                case Ease.InBounce: return 1 - BounceOut(1 - t);
                case Ease.OutBounce: return BounceOut(t);
                case Ease.InOutBounce: return t < 0.5f ? (1 - BounceOut(1 - 2 * t)) * 0.5f : BounceOut(2 * t - 1) * 0.5f + 0.5f;
                case Ease.INTERNAL_Zero: return 1;
                // Flash eases give plain linear progress here, unlike DOTween, which makes the
                // value flash back and forth over the duration.
                case Ease.Flash: case Ease.InFlash: case Ease.OutFlash: case Ease.InOutFlash: return t;
                // INTERNAL_Custom also lands here as OutQuad, since this stub takes no custom ease
                // function, unlike DOTween, which evaluates the custom ease.
                default: return -t * (t - 2);
            }
        }

        static float Elastic(float t, float a, float p, int mode)
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            float s;
            if (a < 1) { a = 1; s = p / 4; }
            else s = p / TwoPi * (float)Math.Asin(1 / a);
            if (mode == 0) { t -= 1; return -(a * (float)Math.Pow(2, 10 * t) * (float)Math.Sin((t - s) * TwoPi / p)); }
            if (mode == 1) return a * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t - s) * TwoPi / p) + 1;
            t = t * 2 - 1;
            if (t < 0) return -0.5f * (a * (float)Math.Pow(2, 10 * t) * (float)Math.Sin((t - s) * TwoPi / p));
            return a * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t - s) * TwoPi / p) * 0.5f + 1;
        }

        static float BounceOut(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
        }
    }
}
