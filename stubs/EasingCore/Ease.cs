// Stand-in for EasingCore (FancyScrollView's easing): the Ease enum, EasingFunction and Easing.Get, handing on to the DOTween stand-in's ease curves.
using System;
using DG.Tweening.Core.Easing;

namespace EasingCore
{
    public enum Ease
    {
        Linear, InBack, InBounce, InCirc, InCubic, InElastic, InExpo, InQuad, InQuart, InQuint, InSine,
        OutBack, OutBounce, OutCirc, OutCubic, OutElastic, OutExpo, OutQuad, OutQuart, OutQuint, OutSine,
        InOutBack, InOutBounce, InOutCirc, InOutCubic, InOutElastic, InOutExpo, InOutQuad, InOutQuart, InOutQuint, InOutSine
    }

    public delegate float EasingFunction(float t);

    public static class Easing
    {
        public static EasingFunction Get(Ease type)
        {
            var ease = Enum.Parse<DG.Tweening.Ease>(type.ToString());
            return t => EaseManager.Evaluate(ease, t, 1, 1.70158f, 0);
        }
    }
}
