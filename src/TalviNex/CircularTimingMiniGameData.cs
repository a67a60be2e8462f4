using System;
using TalviNex.UI.CircularTimingMiniGame;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// The settings and the score of one circular timing mini game (e.g. digging with the trowel): how fast the
    /// judgement line turns, how wide the good and perfect zones are, how many points each judgement gives and
    /// how many are needed.
    /// </summary>
    public class CircularTimingMiniGameData : MonoBehaviour, IScorable
    {
        [SerializeField] private MiniGameRandomnessData _randomnessData = new MiniGameRandomnessData { Speed = 1.5f };

        [SerializeField, Range(0f, 180f), Tooltip("판정 지점 양쪽으로 Perfect가 되는 각도")]
        private float _perfectHalfAngle = 10f;
        [SerializeField, Range(0f, 180f), Tooltip("판정 지점 양쪽으로 Good이 되는 각도")]
        private float _goodHalfAngle = 30f;

        [SerializeField] private int _perfectScore = 2;
        [SerializeField] private int _goodScore = 1;
        [SerializeField] private int _missScore = 0;
        [SerializeField, Min(1)] private int _targetScore = 5;

        private int _currentScore;

        public event Action OnCurrentScoreChanged;
        public event Action OnTargetScoreChanged;

        public MiniGameRandomnessData RandomnessData => _randomnessData;

        public float PerfectHalfAngle => _perfectHalfAngle;
        public float GoodHalfAngle => Mathf.Max(_goodHalfAngle, _perfectHalfAngle);

        public int TargetScore
        {
            get => _targetScore;
            set
            {
                if (_targetScore == value)
                    return;

                _targetScore = value;
                OnTargetScoreChanged?.Invoke();
            }
        }

        public int CurrentScore
        {
            get => _currentScore;
            set
            {
                if (_currentScore == value)
                    return;

                _currentScore = value;
                OnCurrentScoreChanged?.Invoke();
            }
        }

        public bool IsCompleted => CurrentScore >= TargetScore;

        public void SetRandomnessData(MiniGameRandomnessData data)
        {
            _randomnessData = data;
        }

        /// <summary>
        /// Seconds the judgement line takes for one turn: the set speed, or a random one within the range when
        /// randomness is on.
        /// </summary>
        public float GetTurnDuration()
        {
            float duration = _randomnessData.ActivateRandomness
                ? UnityEngine.Random.Range(_randomnessData.SpeedRandomRangeMinimum, _randomnessData.SpeedRandomRangeMaximum)
                : _randomnessData.Speed;
            return Mathf.Max(0.1f, duration);
        }

        public JudgeResult Judge(float angleFromTarget)
        {
            float delta = Mathf.Abs(Mathf.DeltaAngle(0f, angleFromTarget));
            if (delta <= _perfectHalfAngle)
                return JudgeResult.Perfect;
            return delta <= GoodHalfAngle ? JudgeResult.Good : JudgeResult.Miss;
        }

        public void JudgeScore(JudgeResult result)
        {
            CurrentScore = Mathf.Max(0, CurrentScore + result switch
            {
                JudgeResult.Perfect => _perfectScore,
                JudgeResult.Good => _goodScore,
                _ => _missScore,
            });
        }

        public void ResetScore()
        {
            CurrentScore = 0;
        }
    }
}
