/*
 * Writes an angle between a current and a target angle, in degrees, to SaveAs using one of three
 * modes. Lerp writes one interpolated value and ends inside OnExecute. OverTime and OverSpeed
 * write the start angle in OnExecute, then advance toward the target on each OnUpdate until they
 * arrive. All arithmetic is done in radians, and GetRelativeAngle picks the shortest signed turn,
 * so motion never goes the long way round. With TrackOverTime, the target is re-read every update
 * so the output follows a moving target.
 */
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    public class EvaluateLerpAngle : ActionTask
    {
        #region member

        #region type Definition

        public enum AdjustType
        {
            Lerp,
            OverTime,
            OverSpeed,
        }

        #endregion type Definition

        [Name("현재 각도")]
        public BBParameter<float> AngleA;
        [Name("향할 각도")]
        public BBParameter<float> AngleB;
        [Name("결과 값을 저장할 변수")]
        public BBParameter<float> SaveAs;
        
        [ShowIf(nameof(AdjustingType), (int)AdjustType.Lerp)]
        [Name("보간의 정도 (0.0 ~ 1.0)")]
        public BBParameter<float> T;
        
        [ShowIf(nameof(AdjustingType), (int)AdjustType.OverTime)]
        [Name("도착에 걸릴 시간 (초)")]
        public BBParameter<float> Duration;
        
        [ShowIf(nameof(AdjustingType), (int)AdjustType.OverSpeed)]
        [Name("각도의 속도 (속도/초)")]
        public BBParameter<float> Speed;

        [Name("조정 방식")]
        public AdjustType AdjustingType;

        [Name("조정 중에 계속 따라가기")]
        public bool TrackOverTime;

        /// <summary>
        /// Working angles in radians: OverSpeed advances _angleA itself, while OverTime keeps it as
        /// the fixed start.
        /// </summary>
        private float _angleA;
        private float _angleB;
        /// <summary>
        /// Seconds elapsed since OnExecute; only OverTime uses it.
        /// </summary>
        private float _time;

        #endregion member

        #region NodeCanvas

        protected override string info
        {
            get
            {
                switch (AdjustingType)
                {
                    case AdjustType.Lerp:
                        return $"{AngleA}에서 {AngleB} 사이의 {T} 만큼의 각도를 {SaveAs}에 저장";
                    case AdjustType.OverTime:
                        if (TrackOverTime)
                        {
                            return $"{AngleA}에서 {AngleB}를 지속적으로 {Duration}초간 향하는 각도를 {SaveAs}에 저장";
                        }
                        return $"{AngleA}에서 {AngleB}를 {Duration}초간 향하는 각도를 {SaveAs}에 저장";
                    case AdjustType.OverSpeed:
                        if (TrackOverTime)
                        {
                            return $"{AngleA}에서 {AngleB}를 지속적으로 1초에 {Speed}도 속도로 움직여 {SaveAs}에 저장";
                        }
                        return $"{AngleA}에서 {AngleB}를 1초에 {Speed}도 속도로 움직여 {SaveAs}에 저장";
                    default:
                        return base.info;
                }
            }
        }

        /// <summary>
        /// Returning null reports that initialization succeeded.
        /// </summary>
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            // The start angle is captured only here, so changing AngleA during a running OverTime
            // or OverSpeed has no effect.
            _angleA = this.AngleA.value * Mathf.Deg2Rad;
            _angleB = this.AngleB.value * Mathf.Deg2Rad;

            if (this.AdjustingType == AdjustType.Lerp)
            {
                SaveAs.value = LerpAngle(_angleA, _angleB, T.value) * Mathf.Rad2Deg;

                EndAction();
            }
            else
            {
                _time = 0;
                // The first output equals the start angle, so SaveAs holds a valid value before
                // the first update.
                SaveAs.value = _angleA * Mathf.Rad2Deg;
            }
        }

        protected override void OnUpdate()
        {
            if (TrackOverTime)
            {
                // Refreshing the target here lets OverTime lerp toward wherever the target
                // currently is.
                _angleB = this.AngleB.value * Mathf.Deg2Rad;
            }

            switch (AdjustingType)
            {
                case AdjustType.OverTime:
                    UpdateOverTime();
                    break;
                case AdjustType.OverSpeed:
                    UpdateOverSpeed();
                    break;
                // Lerp has already ended in OnExecute; this branch only closes the action if an
                // update still arrives.
                default:
                    EndAction();
                    break;
            }
        }

        private void UpdateOverTime()
        {
            // Fraction of the duration that has passed, e.g. Duration 2 with 0.5 s elapsed gives
            // realT 0.25.
            float realT = _time / this.Duration.value;
            
            // Once Duration is reached, the exact target is written, so the result does not stop a
            // fraction short.
            if(realT >= 1.0f)
            {
                SaveAs.value = _angleB * Mathf.Rad2Deg;
                EndAction();
                return;
            }

            SaveAs.value = LerpAngle(_angleA, _angleB, realT) * Mathf.Rad2Deg;
            // Time is added after evaluating, so the first update writes the start angle again
            // with realT 0.
            _time += UnityEngine.Time.deltaTime;
        }

        private void UpdateOverSpeed()
        {
            // A zero or negative speed would never approach the target, so the action ends and
            // SaveAs keeps its last value.
            if (Speed.value <= 0)
            {
                EndAction();
                return;
            }
            
            if (TrackOverTime)
            {
                _angleB = AngleB.value * Mathf.Deg2Rad;
            }

            var relativeRad = GetRelativeAngle(_angleA, _angleB);
            // Step size is Speed in degrees per second times the frame time, signed toward the
            // shorter direction, e.g. Speed 90 with deltaTime 0.1 gives 9 degrees, about 0.157
            // rad.
            var moveRad = Speed.value * Mathf.Deg2Rad * Mathf.Sign(relativeRad) * UnityEngine.Time.deltaTime;

            // 다음 위치의 값이 남은 차이보다 크면, 남은 차이만큼만 이동
            var realMoveRad = Mathf.Abs(relativeRad) <= Mathf.Abs(moveRad) ? relativeRad : moveRad;
            
            _angleA += realMoveRad;
            SaveAs.value = _angleA * Mathf.Rad2Deg;
            
            // 도착함
            if (relativeRad == realMoveRad)
            {
                EndAction();
            }
        }

        private float GetRelativeAngle(float from, float to)
        {
            // Wraps the difference into [0, 2π), then shifts values above π down, giving a signed
            // turn in (-π, π], e.g. from 350° to 10° gives +20°, not -340°.
            float angle = Mathf.Repeat(to - from, 2f * Mathf.PI);
            if (angle > Mathf.PI)
            {
                angle -= 2f * Mathf.PI;
            }
            return angle;
        }

        private float LerpAngle(float a, float b, float t)
        {
            // t is clamped to 0..1 so the result never overshoots; the sum is not wrapped, so 350°
            // toward 10° at t 1 yields 370°.
            return a + GetRelativeAngle(a, b) * Mathf.Clamp01(t);
        }
        #endregion NodeCanvas

    }
}
