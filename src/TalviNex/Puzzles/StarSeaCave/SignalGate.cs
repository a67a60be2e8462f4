/*
 * A barrier that opens once, on the first on signal from any of its listed transmitters; later
 * signals and off signals are ignored. Opening pauses in-level things and fades the barrier alpha
 * to zero while every child SignalGatepost plays its turn-off. It then disables the obstacle
 * collider, resumes, and raises the open-completed event that SignalPuzzleManager listens to.
 * LoadCompleteState applies the same end state instantly for saved games, and SignalGateSaver
 * persists IsCompleted.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TalviNex.EntityEnvironmentVFX;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class SignalGate : MonoBehaviour, ISignalReceivable
    {
        [SerializeField, NaughtyAttributes.Label("송신기")]
        private SignalTransmitterBase[] _signalTransmitters;

        public event UnityAction<SignalGate> OnOpenCompleted
        {
            add => _onOpenCompleted.AddListener(value);
            remove => _onOpenCompleted.RemoveListener(value);
        }

        public event UnityAction<SignalGate> OnLoadOpenCompleted
        {
            // These accessors use null-conditional calls, so with no serialized event assigned,
            // adding or removing a listener does nothing.
            add => _onLoadOpenCompleted?.AddListener(value);
            remove => _onLoadOpenCompleted?.RemoveListener(value);
        }

        public bool IsCompleted { get; private set; }

        [SerializeField]
        private EnvironmentVFXController_WitchBarrier _witchBarrier;

        [SerializeField, NaughtyAttributes.Label("Fade 되는데 걸리는 시간")]
        private float _fadeDuration = 1.0f;

        [SerializeField, NaughtyAttributes.Label("Fade 애니메이션의 Ease")]
        private Ease _fadeEase = Ease.Linear;

        [SerializeField]
        private Collider2D _obstacleCollider;

        [SerializeField, NaughtyAttributes.Label("문 열림이 시작됐을 때")]
        private UnityEvent<SignalGate> _onOpenStarted;

        [SerializeField, NaughtyAttributes.Label("문 열림이 완료됐을 때")]
        private UnityEvent<SignalGate> _onOpenCompleted;

        [FormerlySerializedAs("Every_onOpenCompleted")]
        [SerializeField, NaughtyAttributes.Label("완료된 문 열림을 불러올 때")]
        private UnityEvent<SignalGate> _onLoadOpenCompleted;

        private Coroutine _openGateCoroutine;

        private void OnEnable()
        {
            foreach (var transmitter in _signalTransmitters)
            {
                if (transmitter)
                    transmitter.ConnectReceiver(this);
            }
        }

        private void OnDisable()
        {
            foreach (var transmitter in _signalTransmitters)
            {
                if (transmitter)
                    transmitter.DisconnectReceiver(this);
            }
        }

        public void ReceiveSignal(ISignalTransmittable transmitter, bool signalState, Core.ContentDatabase.Puzzle.SignalType signalType)
        {
            if (IsCompleted || !signalState)
                return;

            // Set before the coroutine starts, so a second on signal arriving during the open
            // sequence cannot start another one.
            IsCompleted = true;
            _onOpenStarted?.Invoke(this);

            _openGateCoroutine = StartCoroutine(OpenGate());
        }

        /// <summary>
        /// Yields the stored Coroutine so a caller waits for the open sequence. Before any open the
        /// field is null, and yielding null waits a single frame.
        /// </summary>
        internal System.Collections.IEnumerator WaitForOpenGate()
        {
            yield return _openGateCoroutine;
        }

        public void LoadCompleteState(bool isCompleted)
        {
            // A false value only records the state. It does not restore the collider, the barrier
            // alpha or the posts.
            IsCompleted = isCompleted;

            if (!IsCompleted)
                return;

            // 충돌 그대로 남아있으면 안 됨
            _obstacleCollider.enabled = false;

            // 장벽 페이드
            var color = _witchBarrier.Color;
            color.a = 0.0f;
            _witchBarrier.Color = color;

            // 기둥 바로 사라지도록
            var posts = GetComponentsInChildren<SignalGatepost>();

            foreach (var post in posts)
                post.TurnOffImmediately();

            _onLoadOpenCompleted?.Invoke(this);
        }

        private System.Collections.IEnumerator OpenGate()
        {
            // Pause
            var pauseResumeExecuteInfo = new PauseResumeExecuteInfo(this);
            var pauseType = PauseType.ThingsInLevel;
            PauseController.Pause(pauseType, pauseResumeExecuteInfo);

            // 장벽 파티클 활성화
            _witchBarrier.EmitParticleEffect();

            // 장벽 자연스럽게 사라지기
            var waitForFade =
                DOTween.ToAlpha(() => _witchBarrier.Color, color => _witchBarrier.Color = color, 0.0f, _fadeDuration)
                    .SetEase(_fadeEase)
                    .WaitForCompletion();

            // 신호 기둥 꺼지기
            var posts = GetComponentsInChildren<SignalGatepost>();

            // The fade tween began running when it was created above, so it runs alongside the
            // posts. Waiting on the posts and then on waitForFade ends after whichever of the two
            // takes longer.
            yield return WaitForAllCoroutines(posts.Select(post => post.TurnOff()));
            
            // 장벽 fade 위해 대기
            yield return waitForFade;

            // 충돌체 비활성화
            _obstacleCollider.enabled = false;

            // Resume
            PauseController.Resume(pauseType, pauseResumeExecuteInfo);

            _onOpenCompleted?.Invoke(this);
        }

        private System.Collections.IEnumerator WaitForAllCoroutines(IEnumerable<System.Collections.IEnumerator> coroutines)
        {
            // StartCoroutine runs RunCoroutine up to its first yield at once, so each increment
            // happens inside the foreach, before the while loop reads the count. With no posts the
            // count stays 0 and the loop ends immediately.
            int coroutineCount = 0;

            foreach (var coroutine in coroutines)
                StartCoroutine(RunCoroutine(coroutine));

            while (coroutineCount > 0)
                yield return null;

            System.Collections.IEnumerator RunCoroutine(System.Collections.IEnumerator coroutine)
            {
                coroutineCount++;
                yield return coroutine;
                coroutineCount--;
            }
        }
    }
}
