/*
 * Tracks a press-and-hold interaction as a progress value from 0 to 1 that is split into stages,
 * driven by Press and Release calls and advanced each frame in Update. Press arms the hold. Update
 * then moves it to Increase and fills Progress, and at each stage threshold it locks a reset point
 * and raises stage events. Release switches to Decrease, which drains Progress back toward that
 * reset point. Draining to a reset point of 0 counts as failure, while any other reset point
 * returns to Wait and keeps the stages already earned. The stage thresholds are cumulative ratios
 * that OnValidate rebuilds from the per-stage durations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    public class Holdable : MonoBehaviour
    {
        /// <summary>
        /// Wait is idle, Ready is pressed but not yet started, Increase is filling and Decrease is
        /// draining after a release.
        /// </summary>
        public enum HoldState
        {
            Wait,
            Ready,
            Increase,
            Decrease
        }

        [SerializeField] [Tooltip("reset point에 도달하는 데 걸리는 시간(초)")]
        private float _reduceTime = 1f;
        /// <summary>
        /// Derived in OnValidate as the sum of _durationsPerStage.
        /// </summary>
        [SerializeField] [Tooltip("홀딩 상태를 유지해야 하는 총 시간")] [ReadOnly] private float _holdingTime;
        [field: SerializeField] [field: Tooltip("피로도 분할 소모 여부")] public bool ConsumeFatiguePerStage { get; private set; }
        [SerializeField] [Tooltip("홀딩 중 재생할 엘리 애니메이션")] private string _holdingAnimationName;
        /// <summary>
        /// Cumulative end ratio of each stage, e.g. durations [2,1,1] give a holding time of 4 and
        /// ratios [0.5,0.75,1]; Update compares Progress with the entry at _currentStage.
        /// </summary>
        [SerializeField] [ReadOnly] private float[] _durationRatiosPerStage;
        /// <summary>
        /// When true, reaching 1 clamps Progress and stays in Increase instead of calling Reset and
        /// raising OnHoldingCompleted.
        /// </summary>
        [SerializeField] [Label("Holding 유지하기")] [InfoBox("값을 끝까지 채워도 성공 이벤트를 발생시키지 않고 그래프 표시를 유지합니다.")] private bool _keepHolding;

        [Header("홀드 시작")] public UnityEvent OnHoldingStart = new();
        [Header("홀드 취소")] public UnityEvent OnHoldingCancel = new();
        [Header("단계 임계점 도달")] public UnityEvent OnStageThresholdReached = new();
        [Header("홀딩 부분 성공")] public UnityEvent<int> OnHoldingStageSuccess = new();
        [Header("홀드 완료")] public UnityEvent OnHoldingCompleted = new();
        [Header("홀드 종료")] public UnityEvent OnHoldingEnded = new();
        [Header("홀드 실패")] public UnityEvent OnHoldingFailure = new();
        
        /// <summary>
        /// Floor that Decrease drains down to; it is raised to Progress each time a stage succeeds.
        /// </summary>
        private float _resetPoint;
        private HoldState _state;
        /// <summary>
        /// Accumulated while Ready and compared with HoldStartTime; because that constant is 0, the
        /// first Ready frame already starts the hold.
        /// </summary>
        private float _readyElapsedTime;
        /// <summary>
        /// Index of the stage being filled; it picks the threshold in Update and the fatigue share
        /// in GetCurrentStageFatigueUsage.
        /// </summary>
        private int _currentStage;
        
        public HoldState State => _state;
        public float HoldingTime {get => _holdingTime; set => _holdingTime = value; }
        public float ReduceTime {get => _reduceTime; set => _reduceTime = value; }
        public float ResetPoint { get => _resetPoint; private set => _resetPoint = value; }
        public string HoldingAnimationName => _holdingAnimationName;
        public float Progress { get; private set; }
        public int TotalStage => _stages;
        public float[] DurationsRatiosPerStage => _durationRatiosPerStage;
        
        public const float HoldStartTime = 0f;

        [SerializeField] [InfoBox("Duration Per Stage의 길이나 원소의 추가, 제거를 수동으로 하지 마십시오." +
                                  "해당 리스트는 stage값에 따라 자동으로 길이가 결정됩니다.", EInfoBoxType.Warning)]
        private List<float> _durationsPerStage = new();

        [SerializeField]
        public int _stages = 1;
        
        /// <summary>
        /// Clamps _stages to at least 1 and trims or zero-pads the durations list to that length,
        /// rebuilding the ratio array only when the size changed. The total and the cumulative
        /// ratios are recomputed on every validation.
        /// </summary>
        private void OnValidate()
        {
            if (_stages <= 0)
            {
                Debug.LogError("[홀딩] 단계는 최소 1단계 이상으로 입력해야 합니다.", this);
                _stages = 1;
            }
            
            
            var durationsPerStageCount = _durationsPerStage.Count;
            if (_stages > 0 && durationsPerStageCount != _stages)
            {
                if (durationsPerStageCount > _stages) //* durationsPerStage의 길이를 단계 수만큼 자름
                    _durationsPerStage.RemoveRange(_stages, durationsPerStageCount - _stages);
                else //* durationsPerStage의 길이를 단계 수만큼 늘림
                {
                    var appendArray = new float[_stages - durationsPerStageCount];
                    _durationsPerStage.AddRange(appendArray);
                }

                // The array is only reallocated on a resize; otherwise the existing one is
                // overwritten by the loop below.
                _durationRatiosPerStage = new float[_durationsPerStage.Count];
            }
            
            
            _holdingTime = _durationsPerStage.Sum();
            for (var i = 0; i < _durationRatiosPerStage.Length; i++)
            {
                // Each entry is its own share plus the previous cumulative ratio, so with a
                // positive total the last entry comes out as 1.
                _durationRatiosPerStage[i] = _durationsPerStage[i] / _holdingTime + (i > 0 ? _durationRatiosPerStage[i - 1] : 0);
            }
            
        }

        /// <summary>
        /// Resumes at a given stage with Progress and the reset point set to the previous stage's
        /// end ratio, e.g. stage 2 of [0.5,0.75,1] starts at 0.75. Update later indexes the ratios
        /// at _currentStage, so the stage should stay below TotalStage.
        /// </summary>
        public void Setup(int currentStage)
        {
            _currentStage = currentStage;
            Progress = currentStage == 0 ? 0f : this.DurationsRatiosPerStage[currentStage - 1];
            ResetPoint = Progress;
        }

        /// <summary>
        /// Returns to Wait at zero progress with stage 0 and raises no event; Update calls it
        /// before raising OnHoldingCompleted or OnHoldingFailure, so listeners see the cleared
        /// state.
        /// </summary>
        public void Reset()
        {
            _state = HoldState.Wait;
            Progress = 0f;
            _resetPoint = 0f;
            _readyElapsedTime = 0f;

            _currentStage = 0;
        }

        /// <summary>
        /// From Wait this only arms Ready, and OnHoldingStart is raised later by Update; from
        /// Decrease it resumes filling at once and raises OnHoldingStart itself. Ready and Increase
        /// ignore the call.
        /// </summary>
        public void Press()
        {
            if (_state is HoldState.Wait)
            {
                _state = HoldState.Ready;
                return;
            }

            if (_state == HoldState.Decrease)
            {
                _state = HoldState.Increase;
                OnHoldingStart.Invoke();
            }
        }

        /// <summary>
        /// Releasing in Ready resets silently to zero. Every other state raises OnHoldingCancel,
        /// and Increase then becomes Decrease.
        /// </summary>
        public void Release()
        {
            if (_state == HoldState.Ready) 
                Reset();
            else 
                OnHoldingCancel.Invoke();

            if (_state == HoldState.Increase)
                _state = HoldState.Decrease;
        }
        
        /// <summary>
        /// Example: a total of 10 over 3 stages gives a quotient of 3 and a remainder of 1, so
        /// stage 0 uses 4 and stages 1 and 2 use 3 each, which adds up to 10.
        /// </summary>
        public int GetCurrentStageFatigueUsage(int totalFatigueUsage)
        {
            //ConsumeFatiguePerStage일 때, 스테이지, totalfatigue로 나눈 몫을 나누고, 나머지는 앞쪽 스테이지부터 균등 배분.
            if (!ConsumeFatiguePerStage || _stages <= 1)
                return totalFatigueUsage;
            //* 몫 = totalFatigueUsage / stages
            var quotient = totalFatigueUsage / _stages;  
            //* 나머지 = totalFatigueUsage % stages
            var remainder = totalFatigueUsage % _stages;

            //* currentStage < remainder 는 =를 붙이지 않았음. ResetPoint가 0부터 시작하므로 CurrentStage는 0부터 시작.
            return quotient + (_currentStage < remainder ? 1 : 0);
        }

        private void Update()
        {
            switch (_state)
            {
                case HoldState.Ready:
                    _readyElapsedTime += UnityEngine.Time.deltaTime;

                    if (_readyElapsedTime >= HoldStartTime)
                    {
                        _state = HoldState.Increase;
                        OnHoldingStart.Invoke();
                    }
                    break;
                case HoldState.Increase:
                    // The rate is 1/_holdingTime per second, so filling from 0 to 1 takes
                    // HoldingTime seconds.
                    Progress += 1 / _holdingTime * UnityEngine.Time.deltaTime;

                    if (Progress >= _durationRatiosPerStage[_currentStage])
                    {
                        OnStageThresholdReached?.Invoke();
                        // The last stage's threshold is 1, so crossing it here ends the whole
                        // hold.
                        if (Progress >= 1f)
                        {
                            if (_keepHolding)
                                Progress = 1f;
                            else
                            {
                                Reset();
                                OnHoldingCompleted.Invoke();
                            }
                            
                            break;
                        }
                        
                        // Progress may already be slightly past the threshold; that overshoot is
                        // kept in the new reset point.
                        _currentStage++;
                        _resetPoint = Progress;
                        // The argument is the count of completed stages, starting at 1, e.g. 1
                        // after the first stage.
                        OnHoldingStageSuccess.Invoke(_currentStage);
                    }
                    break;
                case HoldState.Decrease:
                    //* ReduceTime이 0이면 리셋 포인트로 리셋 함.
                    if (_reduceTime <= 0)
                        Progress = _resetPoint;
                    else
                        Progress -= 1 / _reduceTime * UnityEngine.Time.deltaTime;

                    if (Progress <= _resetPoint)
                    {
                        // A reset point of 0 means no stage was earned yet, so draining to it is a
                        // failure.
                        if (Mathf.Approximately(_resetPoint, 0))
                        {
                            Reset();
                            OnHoldingFailure.Invoke();
                        }
                        else
                        {
                            // Otherwise the earned stages are kept and the hold waits for the next
                            // Press, which goes through Ready again.
                            this.SwitchToWait();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Snaps Progress up to the reset point, undoing any drain below it in the last frame, then
        /// raises OnHoldingEnded.
        /// </summary>
        private void SwitchToWait()
        {
            _state = HoldState.Wait;
            Progress = _resetPoint;
            _readyElapsedTime = 0f;
            OnHoldingEnded.Invoke();
        }
    }
}
