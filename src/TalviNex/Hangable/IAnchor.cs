/*
 * Contract for a point that an IHangable hangs from, with callbacks for hanging, hanged and
 * release.
 */
using UnityEngine;

namespace TalviNex.Hangable
{
    public interface IAnchor
    {
        bool IsHanging { get; }
        Vector2 HangingPoint { get; }
        Vector2 LandingPoint { get; }
        Transform AnchorTransform { get; }

        void OnHang(IHangable target);
        void OnHanged(IHangable target, bool initialAnchor);
        void OnReleased(IHangable target);
    }
}
