/*
 * Moves an anchor point between a list of positions according to the weight of whatever hangs on
 * it. Each frame Update takes the hung object's weight (0 when nothing hangs), clamps it to a
 * position index and eases the anchor toward that point. It raises a start event on the first
 * movement after a hang or release, and once GetCurrentWeight reads the anchor as sitting on the
 * target index it snaps there and raises the completion event. OnHanged and OnReleased only swap
 * the tracked object and arm the start event.
 */
using TalviNex.Hangable;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    public class WeightBasedHangableAnchor : HangableAnchor
    {
        /// <summary>
        /// Largest gap between the fractional weight read from the anchor's height and the nearest
        /// whole index for GetCurrentWeight to accept it.
        /// </summary>
        private const float WEIGHT_PRECISION = 0.05f;
        
        /// <summary>
        /// Index i is the resting point for weight i; weights beyond the last index use the last
        /// point.
        /// </summary>
        [SerializeField, Label("무게에 따라 이동할 위치 Transform"), InfoBox("순서대로 무게 0, 무게 1, 2, ...입니다", EInfoBoxType.Normal)]
        private Transform[] _pullingPoints;
        
        /// <summary>
        /// Null when nothing hangs or the hung object has no weight, which Update treats as weight
        /// 0.
        /// </summary>
        private IWeightObject _hangedObject;
        
        [FoldoutAttribute("이벤트"), SerializeField, Label("앵커가 움직이기 시작할 때")]
        private UnityEvent _onAnchorMoveStarted = new UnityEvent();
        
        [FoldoutAttribute("이벤트"), Label("특정 무게 위치로 이동을 완료했을 때")]
        public UnityEvent<Weight> OnMovingComplete = new UnityEvent<Weight>();
        
        
        /// <summary>
        /// Carried between SmoothDamp calls so the easing keeps its speed across frames.
        /// </summary>
        private Vector2 _dampVelocity;
        /// <summary>
        /// Clamped index from the previous frame; a change arms the completion event.
        /// </summary>
        private int _lastWeight;
        
        /// <summary>
        /// Set when the target index changes and cleared after the completion event, so
        /// OnMovingComplete fires once per arrival.
        /// </summary>
        private bool _invokeOnceFlag;
        /// <summary>
        /// Armed on a non-initial hang or any release, and cleared the first frame the anchor is
        /// seen moving.
        /// </summary>
        private bool _anchorMoveEventFlag;
        private Vector3 _lastPosition;
        public override void OnHanged(IHangable target, bool initialAnchor)
        {
            _hangedObject = target as IWeightObject;
            
            
            // Hanging on an initial anchor does not arm the move-start event.
            if (!initialAnchor)
            {
                _anchorMoveEventFlag = true;
            }
        }

        public override void OnReleased(IHangable target)
        {
            _hangedObject = null;
            _anchorMoveEventFlag = true;
        }
        
        private void Awake()
        {
            // Starting on point 0 with the last position recorded keeps the first frame from
            // counting as movement.
            AnchorTransform.position = _pullingPoints[0].position;
            _lastPosition = AnchorTransform.position;
        }

        private void Update()
        {
            var weightValue = _hangedObject?.Weight ?? (Weight) 0;
            
            // Example: with three points a weight of 5 becomes index 2 and a negative weight index
            // 0.
            var currentWeight = Mathf.Clamp((int)weightValue, 0, _pullingPoints.Length - 1);
            
            
            var targetPosition = (Vector2)_pullingPoints[currentWeight].position;

            // 동적인 위치 변화
            AnchorTransform.position = Vector2.SmoothDamp(AnchorTransform.position,targetPosition, ref _dampVelocity, 0.2f, 5f);
            
            // Fires the start event only when armed and the anchor actually moved since the last
            // frame.
            if (_anchorMoveEventFlag && AnchorTransform.position != _lastPosition)
            {
                _onAnchorMoveStarted.Invoke();
                _anchorMoveEventFlag = false;
            }

            if (_lastWeight != currentWeight)
            {
                _invokeOnceFlag = true;
            }
            
            // 만약 동적으로 타겟의 위치로 움직이는 중일 때 변하지 않는 위치를 얻을 수 있다면
            if (_invokeOnceFlag && currentWeight == (int)GetCurrentWeight())
            {
                // Snapping removes the small remainder SmoothDamp leaves, so the anchor rests
                // exactly on the point.
                AnchorTransform.position = _pullingPoints[currentWeight].position;
                OnMovingComplete.Invoke((Weight)currentWeight);
                _invokeOnceFlag = false;

                // 현재 무게가 0이면 행잉 완료 처리
                if (currentWeight == 0)
                {
                    // Arriving at index 0 also calls FinishHanging.
                    FinishHanging();
                }
            }

            _lastWeight = currentWeight;
            _lastPosition = AnchorTransform.position;
        }

        public Weight GetCurrentWeight()
        {
            var lastPullingPoint = _pullingPoints.Length - 1;
            var firstPosition = _pullingPoints[0].position.y;
            var lastPosition = _pullingPoints[lastPullingPoint].position.y;
            
            // Height is mapped linearly between the first and last points only, so intermediate
            // points count as evenly spaced. Example: three points, first y 0, last y -4; anchor y
            // -1.9 gives 2 × 0.475 = 0.95, rounded to 1, off by 0.05, so weight 1 is returned.
            var exactWeight = lastPullingPoint * Mathf.InverseLerp(firstPosition, lastPosition, AnchorTransform.position.y);
            var currentWeight = Mathf.RoundToInt(exactWeight);
            
            // In the same setup y -1.5 gives 0.75, off by 0.25, so -1 marks the anchor as between
            // points; -1 never equals a clamped index in Update.
            if (Mathf.Abs(exactWeight - currentWeight) > WEIGHT_PRECISION)
            {
                return (Weight)(-1);
            }

            return (Weight)currentWeight;
        }

        /// <summary>
        /// 즉시 무게에 해당하는 앵커의 위치로 변경
        /// 주의:: Hanging 이 변경되지 않음.
        /// </summary>
        public void SetPositionImmediately(IWeightObject weightObject)
        {
            // A null weight object counts as weight 0; only the position changes, and Update still
            // eases toward the tracked object's weight on later frames.
            var weight = weightObject?.Weight ?? 0;
            
            var currentWeight = Mathf.Clamp((int)weight, 0, _pullingPoints.Length - 1);
            AnchorTransform.position = _pullingPoints[currentWeight].position;
        }
        
        /// <summary>
        /// 즉시 무게에 해당하는 앵커의 위치로 변경
        /// 주의:: Hanging 이 변경되지 않음.
        /// </summary>
        public void SetPositionImmediatelyByWeight(Weight weightValue)
        {
            // Same snapping from a weight given directly, clamped the same way.
            var currentWeight = Mathf.Clamp((int)weightValue, 0, _pullingPoints.Length - 1);
            AnchorTransform.position = _pullingPoints[currentWeight].position;
        }
    }
}
