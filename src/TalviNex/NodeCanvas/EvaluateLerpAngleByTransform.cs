/*
 * Turns a blackboard angle in degrees toward the direction from the agent to a target Transform,
 * measured in the XY plane with Atan2. Lerp mode writes one interpolated angle and ends inside
 * OnExecute; OverTime and OverSpeed record start and target in radians there, then step the angle
 * each OnUpdate until it arrives. Interpolation in all three modes goes through GetRelativeAngle,
 * so the turn takes the shorter way around. With TrackOverTime the target angle is recomputed
 * every frame, so a moving target is followed.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    public class EvaluateLerpAngleByTransform : ActionTask<Transform>
    {
        public enum AdjustType
        {
            Lerp,
            OverTime,
            OverSpeed
        }

        [Name("현재 각도")] public BBParameter<float> CurrentAngle;
        [Name("향할 대상")] public BBParameter<Transform> PointTo;
        [Name("조정 방식")] public AdjustType AdjustingType;

        [Name("조정 중에 계속 따라가기")] public bool TrackOverTime;

        [Name("보간의 정도 (0.0 ~ 1.0)")]
        [ShowIf("AdjustingType", 0)]
        public BBParameter<float> T;

        [Name("도착에 걸릴 시간 (초)")]
        [ShowIf("AdjustingType", 1)]
        public BBParameter<float> Duration;

        [Name("각도의 속도 (속도/초)")]
        [ShowIf("AdjustingType", 2)]
        public BBParameter<float> Speed;

        /// <summary>
        /// Start angle in radians; OverTime keeps it fixed as the lerp origin, while OverSpeed
        /// advances it each frame.
        /// </summary>
        private float _angleA;

        /// <summary>
        /// Target angle in radians, as returned by GetPointToAngle.
        /// </summary>
        private float _angleB;

        /// <summary>
        /// Seconds elapsed in OverTime mode, reset to zero in OnExecute.
        /// </summary>
        private float _time;

        protected override string info =>
            AdjustingType switch
            {
                AdjustType.Lerp => $"{CurrentAngle}에 {agentInfo}가 {PointTo}로 향하는 각도 사이의 {T} 만큼의 각도 계산",
                AdjustType.OverTime =>
                    TrackOverTime
                        ? $"{CurrentAngle}에 {agentInfo}가 {PointTo}로 향하는 각도를 지속적으로 {Duration}초간 향하도록 처리"
                        : $"{CurrentAngle}에 {agentInfo}가 {PointTo}로 향하는 각도를 {Duration}초간 향하도록 처리",
                AdjustType.OverSpeed => TrackOverTime
                    ? $"{CurrentAngle}에 {agentInfo}가 {PointTo}로 향하는 각도를 지속적으로 1초에 {Speed}도 속도로 움직이도록 처리"
                    : $"{CurrentAngle}에 {agentInfo}가 {PointTo}로 향하는 각도를 1초에 {Speed}도 속도로 움직이도록 처리",
                _ => base.info
            };

        /// <summary>
        /// A null return reports no initialization error.
        /// </summary>
        protected override string OnInit() => null;

        protected override void OnExecute()
        {
            // _angleA has to be set before the next line, because GetPointToAngle falls back to it
            // when PointTo is empty; the target then equals the start and the angle stays
            // unchanged.
            _angleA = CurrentAngle.value * Mathf.Deg2Rad;
            _angleB = GetPointToAngle();
            if (AdjustingType == AdjustType.Lerp)
            {
                CurrentAngle.value = LerpAngle(_angleA, _angleB, T.value) * Mathf.Rad2Deg;
                EndAction();
                return;
            }

            _time = 0f;
        }

        private float GetPointToAngle()
        {
            if (!PointTo.value)
            {
                return _angleA;
            }

            var direction = (PointTo.value.position - agent.position).normalized;
            return Mathf.Atan2(direction.y, direction.x);
        }

        protected override void OnUpdate()
        {
            if (TrackOverTime)
            {
                _angleB = GetPointToAngle();
            }

            switch (AdjustingType)
            {
                case AdjustType.OverTime:
                    UpdateOverTime();
                    break;
                case AdjustType.OverSpeed:
                    UpdateOverSpeed();
                    break;
                default:
                    EndAction();
                    break;
            }
        }

        private void UpdateOverTime()
        {
            // A non-positive Duration gives progress 1 and snaps straight to the target. Example:
            // Duration 2 with 1 second elapsed gives progress 0.5.
            var progress = Duration.value > 0f ? _time / Duration.value : 1f;
            if (progress >= 1f)
            {
                CurrentAngle.value = _angleB * Mathf.Rad2Deg;
                EndAction();
            }
            else
            {
                CurrentAngle.value = LerpAngle(_angleA, _angleB, progress) * Mathf.Rad2Deg;
                // Time advances after the write, so the first update writes the start angle
                // exactly.
                _time += UnityEngine.Time.deltaTime;
            }
        }

        private void UpdateOverSpeed()
        {
            // A non-positive Speed ends at once and leaves the angle as it was.
            if (Speed.value <= 0f)
            {
                EndAction();
            }
            else
            {
                var relativeAngle = GetRelativeAngle(_angleA, _angleB);
                var targetDiff = Speed.value * Mathf.Deg2Rad * Mathf.Sign(relativeAngle) * UnityEngine.Time.deltaTime;
                // Steps by Speed times deltaTime toward the target but never past it. Example:
                // start 0, target 90°, Speed 90, deltaTime 0.5 gives a 45° step; on the next frame
                // the remaining 45° is no larger than the step, so the exact remainder is applied
                // instead.
                var comparableDiff = Mathf.Abs(relativeAngle) <= Mathf.Abs(targetDiff) ? relativeAngle : targetDiff;
                _angleA += comparableDiff;
                CurrentAngle.value = _angleA * Mathf.Rad2Deg;
                // Equality holds only when the remainder itself was applied, meaning the target
                // was reached this frame; a zero remainder also ends here, since Mathf.Sign(0) is
                // 1.
                if (relativeAngle == comparableDiff)
                {
                    EndAction();
                }
            }
        }

        /// <summary>
        /// Wraps the difference into (-π, π], the signed shortest turn. Example: from 350° to 10°
        /// the raw -340° repeats to 20°, which is kept as is.
        /// </summary>
        private float GetRelativeAngle(float from, float to)
        {
            var angle = Mathf.Repeat(to - from, Mathf.PI * 2f);
            if (angle > Mathf.PI)
            {
                angle -= Mathf.PI * 2f;
            }

            return angle;
        }

        /// <summary>
        /// t is clamped to 0..1 and the result is not wrapped, so going from 170° toward -170° at t
        /// 0.5 returns 180°.
        /// </summary>
        private float LerpAngle(float a, float b, float t)
        {
            return a + GetRelativeAngle(a, b) * Mathf.Clamp01(t);
        }
    }
}
