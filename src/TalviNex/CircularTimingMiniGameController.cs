using System;
using TalviNex.UI.CircularTimingMiniGame;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    /// <summary>
    /// Runs a circular timing mini game from a graph: a judgement line turns around a circle, JudgeScore judges it
    /// against the target point, scores it into the data and moves the target; the game is done when the data's
    /// target score is reached (CheckIfGatheringCompleted).
    /// </summary>
    public class CircularTimingMiniGameController : MonoBehaviour
    {
        [SerializeField] private CircularTimingMiniGameData _data;

        [Header("Visual (optional)")]
        [SerializeField] private GameObject _visualRoot;
        [SerializeField] private Transform _judgementLine;
        [SerializeField] private Transform _targetPoint;

        [SerializeField] private UnityEvent _onShow = new UnityEvent();
        [SerializeField] private UnityEvent _onHide = new UnityEvent();
        [SerializeField] private UnityEvent<JudgeResult> _onJudge = new UnityEvent<JudgeResult>();

        private float _lineAngle;
        private float _targetAngle;
        private float _turnDuration = 1f;

        public event Action OnShow;
        public event Action OnHide;
        public event Action<JudgeResult> OnJudge;

        public CircularTimingMiniGameData Data => _data;
        public bool IsPlaying { get; private set; }
        public bool IsShown { get; private set; }

        private void Awake()
        {
            if (_data == null)
                _data = GetComponent<CircularTimingMiniGameData>();
        }

        public void SetData(CircularTimingMiniGameData data)
        {
            _data = data;
        }

        public void Show()
        {
            IsShown = true;
            if (_visualRoot != null)
                _visualRoot.SetActive(true);

            _onShow?.Invoke();
            OnShow?.Invoke();
        }

        public void Hide()
        {
            IsShown = false;
            if (_visualRoot != null)
                _visualRoot.SetActive(false);

            _onHide?.Invoke();
            OnHide?.Invoke();
        }

        public void StartMiniGame()
        {
            if (_data == null)
            {
                Debug.LogError($"[{nameof(CircularTimingMiniGameController)}] {name}: CircularTimingMiniGameData가 없습니다.");
                return;
            }

            _data.ResetScore();
            _lineAngle = 0f;
            NextRound();
            IsPlaying = true;
        }

        public void EndMiniGame()
        {
            IsPlaying = false;
        }

        /// <summary>
        /// Judges where the line is now, scores it and starts the next round.
        /// </summary>
        public void JudgeScore()
        {
            if (!IsPlaying || _data == null)
                return;

            var result = _data.Judge(_lineAngle - _targetAngle);
            _data.JudgeScore(result);
            _onJudge?.Invoke(result);
            OnJudge?.Invoke(result);

            NextRound();
        }

        public bool CheckIfGatheringCompleted()
        {
            return _data != null && _data.IsCompleted;
        }

        private void NextRound()
        {
            _turnDuration = _data.GetTurnDuration();
            // The target is kept away from the line so that a press right away is not a sure hit.
            _targetAngle = Mathf.Repeat(_lineAngle + UnityEngine.Random.Range(90f, 270f), 360f);
            ApplyVisual();
        }

        private void Update()
        {
            if (!IsPlaying)
                return;

            _lineAngle = Mathf.Repeat(_lineAngle + 360f * UnityEngine.Time.deltaTime / _turnDuration, 360f);
            ApplyVisual();
        }

        private void ApplyVisual()
        {
            // Clockwise from the top, as a clock hand.
            if (_judgementLine != null)
                _judgementLine.localRotation = Quaternion.Euler(0f, 0f, -_lineAngle);
            if (_targetPoint != null)
                _targetPoint.localRotation = Quaternion.Euler(0f, 0f, -_targetAngle);
        }
    }
}
