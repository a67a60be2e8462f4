/*
 * Value bundle that a jump pad passes to a jumper. A null Destination makes the receiver land
 * where it already stands, and the pad uses that for failed jumps.
 */
using DG.Tweening;
using UnityEngine;

namespace TalviNex.Core.Action.Jump
{
    public struct JumpData
    {
        public Vector3? Destination;
        public Vector2 LookDirection;
        public float JumpPower;
        public float Duration;
        public Ease EasingCurve;
       
        public JumpData(Vector3? destination, Vector2 lookDirection, float jumpPower, float duration, Ease easingCurve)
        {
            Destination = destination;
            LookDirection = lookDirection;
            JumpPower = jumpPower;
            Duration = duration;
            EasingCurve = easingCurve;
        }
    }
}
