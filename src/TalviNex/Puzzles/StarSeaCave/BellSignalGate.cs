/*
 * Counts bell signals toward unlocking a connected SignalGate. Each true signal lights the next
 * BellIndicator. When the count reaches the number of indicators, a coroutine waits for every
 * turn-on animation, then plays the gate FX, shows the unlock message and raises the unlocked
 * event. The door opens once the count is full and a valid player collider is inside the trigger,
 * whichever happens last. Opening pauses the game, fades out the bell group with particles,
 * signals the gate to open after a delay, and resumes once the fade and the gate opening have both
 * finished.
 */
using DG.Tweening;
using TalviNex.AudioControl;
using TalviNex.Core.ContentDatabase.Localization;
using TalviNex.Core.ContentDatabase.Puzzle;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.Puzzles.StarSeaCave
{
    [DefaultExecutionOrder(-91)]
    public class BellSignalGate : SignalTransmitterBase, ISignalReceivable
    {
        // Field - Component
        [SerializeField, NaughtyAttributes.Label("종 인디케이터")]
        private BellIndicator[] _bellIndicators;
        /// <summary>
        /// Seconds between the start of the fade sequence and the particle burst.
        /// </summary>
        [SerializeField, NaughtyAttributes.Label("종 그룹 사라지는 파티클 시작될 때 딜레이(초)")]
        private float _bellGroupDisappearParticleDelay;
        [SerializeField, NaughtyAttributes.Label("해금 메시지")]
        private UnityEngine.Localization.LocalizedString _unlockMessage;
        [SerializeField, NaughtyAttributes.Label("종 관련 요소 그룹이 사라질 때 나올 파티클")]
        private ParticleSystem _bellGroupDisappearParticleEffect;
        [SerializeField, NaughtyAttributes.Label("종 관련 요소 그룹")]
        private GameObject _bellGroup;
        [SerializeField, NaughtyAttributes.Label("신호 문")]
        private SignalGate _signalGate;
        [SerializeField, NaughtyAttributes.Label("종 신호 문의 FX")]
        private BellSignalGateFX _bellSignalGateFX;
        // Events
        [NaughtyAttributes.Label("종의 개수가 올랐을 때"), NaughtyAttributes.Foldout(FOLDOUT_LABEL_EVENT)]
        [SerializeField] private UnityEvent<BellSignalGate, int> _onBellCountIncreased;
        [NaughtyAttributes.Label("해금됐을 때"), NaughtyAttributes.Foldout(FOLDOUT_LABEL_EVENT)]
        [SerializeField] private UnityEvent<BellSignalGate> _onUnlocked;
        [NaughtyAttributes.Label("해금된 상태를 불러왔을 때"), NaughtyAttributes.Foldout(FOLDOUT_LABEL_EVENT)]
        [SerializeField] private UnityEvent<BellSignalGate> _onLoadUnlocked;


        // Field - Value
        [SerializeField, NaughtyAttributes.Label("종 그룹 사라지는 애니메이션의 걸리는 시간")]
        private float _bellGroupDisappearDuration = 1f;
        [SerializeField, NaughtyAttributes.Label("종 그룹 사라지는 애니메이션의 Ease")]
        private Ease _bellGroupDisappearEase = Ease.Linear;
        /// <summary>
        /// Seconds between starting the bell-group fade and sending the open signal; the delay and
        /// the fade run at the same time.
        /// </summary>
        [SerializeField, NaughtyAttributes.Label("문 열림 딜레이(초)")]
        private float _signalGateOpenDelay = 1f;

        // Runtime variable
        private Coroutine _disappearCountersCoroutine;
        private Coroutine _playFXCoroutine;
        // 종이 울린 횟수
        private int _currentBellCount = 0;
        /// <summary>
        /// True between a valid player collider entering and leaving the trigger; it lets the
        /// signal that completes the count open the gate at once.
        /// </summary>
        private bool _hasPlayer;
        /// <summary>
        /// Set when OpenGate starts and never reset in this class, even on disable, so the open
        /// sequence runs at most once per component.
        /// </summary>
        private bool _isDoorOpened = false;

        private const string FOLDOUT_LABEL_EVENT = "이벤트";


        // Event
        public event UnityAction<BellSignalGate, int> OnBellCountIncreased
        {
            // The event forwards to the serialized UnityEvent, so listeners added in code and in
            // the inspector are called by the same Invoke.
            add
            {
                _onBellCountIncreased.AddListener(value);
            }
            remove
            {
                _onBellCountIncreased.RemoveListener(value);
            }
        }


        // Life-Cycle
        private void OnEnable()
        {
            ConnectReceiver(_signalGate);

            // When the gate finishes an open restored from saved state, the bell group is hidden
            // at once instead of faded.
            _signalGate.OnLoadOpenCompleted += DisableBellGroup;
        }
        private void OnDisable()
        {
            DisconnectReceiver(_signalGate);

            _signalGate.OnLoadOpenCompleted -= DisableBellGroup;

            if (_disappearCountersCoroutine != null)
            {
                StopCoroutine(_disappearCountersCoroutine);
                _disappearCountersCoroutine = null;
            }
            if (_playFXCoroutine != null)
            {
                StopCoroutine(_playFXCoroutine);
                _playFXCoroutine = null;
            }

            // Coroutines are stopped where they are and the count is reset, so a re-enabled gate
            // starts counting from zero.
            _currentBellCount = 0;
        }


        private void OnTriggerEnter2D(Collider2D other)
        {
            if (!IsValidCollider(other))
            {
                return;
            }

            _hasPlayer = true;

            if (_hasPlayer)
            {
                RequestOpenGate();
            }
        }
        private void OnTriggerExit2D(Collider2D other)
        {
            if (!IsValidCollider(other))
            {
                return;
            }

            _hasPlayer = false;
        }


        // Method
        public void ReceiveSignal(ISignalTransmittable transmitter, bool signalState, SignalType signalType)
        {
            // Only true signals count; false signals change nothing.
            if (!signalState)
            {
                return;
            }

            // 종이 다 못 채운 개수보다 더 울리면 인덱스가 범위 안에 들어가지 않음을 조심
            if (_currentBellCount < _bellIndicators.Length)
            {
                // Indicators light in array order, at the index given by the count before the
                // increment. For example, with 3 indicators the first signal lights index 0 and
                // sets the count to 1.
                _bellIndicators[_currentBellCount].TurnOn();
            }
            _currentBellCount++;

            _onBellCountIncreased?.Invoke(this, _currentBellCount);

            // Equality rather than >= means the unlock FX starts only on the exact signal that
            // fills the count; later signals play nothing more.
            if (_currentBellCount == _bellIndicators.Length)
            {
                _playFXCoroutine = StartCoroutine(PlayFX());
            }

            // Handles the player already standing in the trigger when the last bell rings.
            if (_hasPlayer)
            {
                RequestOpenGate();
            }
        }

        public void ReceiveSignalImmediately(ISignalTransmittable transmitter, bool signalState, SignalType signalType)
        {
            if (!signalState)
            {
                return;
            }

            // 종이 다 못 채운 개수보다 더 울리면 인덱스가 범위 안에 들어가지 않음을 조심
            if (_currentBellCount < _bellIndicators.Length)
            {
                _bellIndicators[_currentBellCount].TurnOnImmediately();
            }
            _currentBellCount++;

            // Restored state plays the FX and raises the load-unlocked event without waiting for
            // indicator animations and without a message.
            if (_currentBellCount == _bellIndicators.Length)
            {
                _bellSignalGateFX.PlayFX();
                _onLoadUnlocked?.Invoke(this);
            }

            if (_hasPlayer)
            {
                RequestOpenGate();
            }
        }

        public void RequestOpenGate()
        {
            // Nothing is requested once the SignalGate reports it is completed.
            if (_signalGate.IsCompleted)
            {
                return;
            }

            // >= here, so counts past the indicator total still allow the door to open.
            if (!_isDoorOpened && _currentBellCount >= _bellIndicators.Length)
            {
                _isDoorOpened = true;
                StartCoroutine(OpenGate());
            }
        }

        private IEnumerator OpenGate()
        {
            // The same info object goes to Pause and Resume, so the pause started here is the one
            // that gets ended.
            PauseResumeExecuteInfo info = new PauseResumeExecuteInfo(this);
            PauseType pauseType = PauseType.ContentTrigger;

            PauseController.Pause(pauseType, info);

            // Started before the delay, so the fade runs while the open signal is pending.
            _disappearCountersCoroutine = StartCoroutine(DisappearCounters());

            yield return new WaitForSeconds(_signalGateOpenDelay);
            TransmitSignal(true, SignalType.Always);

            // Waits for the fade if it is still running, then for the gate's own opening, before
            // input resumes.
            yield return _disappearCountersCoroutine;
            yield return _signalGate.WaitForOpenGate();

            PauseController.Resume(pauseType, info);
        }

        private void DisableBellGroup(SignalGate a)
        {
            _bellGroup.SetActive(false);
        }

        /// <summary>
        /// Accepts only a non-trigger collider on the same GameObject as its Rigidbody2D and tagged
        /// Player, so trigger sensors and child colliders don't change _hasPlayer.
        /// </summary>
        private bool IsValidCollider(Collider2D other)
        {
            if (other.isTrigger)
            {
                return false;
            }

            if (!other.attachedRigidbody || other.attachedRigidbody.gameObject != other.gameObject)
            {
                return false;
            }

            return other.CompareTag("Player");
        }

        private IEnumerator PlayFX()
        {
            // 모든 종이 울린 것으로 동기화되었음
            foreach (var indicator in _bellIndicators)
            {
                // Waiting on each indicator in turn ends only once all of them have finished, in
                // whatever order they finish.
                yield return indicator.WaitForTurnOn();
            }

            _bellSignalGateFX.PlayFX();

            // 종이 모두 울렸다는 시스템 메시지 표시
            NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.Default,
                new SystemMessageFormat(_unlockMessage.GetLocalizedStringSafe()));

            _onUnlocked?.Invoke(this);
        }
        private IEnumerator DisappearCounters()
        {
            // '종이 모두 울린 것'으로 동기화
            foreach (var indicator in _bellIndicators)
            {
                yield return indicator.WaitForTurnOn();
            }

            // Silences any further ring audio from the FX before the group fades.
            _bellSignalGateFX.StopAudio();

            // 종 관련 요소들 페이드 아웃 & 파티클 방출
            SpriteRenderer[] renderers = _bellGroup.GetComponentsInChildren<SpriteRenderer>();
            Sequence seq = DOTween.Sequence();
            foreach (var renderer in renderers)
            {
                // Join places every fade at the start of the sequence, so all renderers fade
                // together over the same duration.
                seq.Join(renderer.DOFade(0f, _bellGroupDisappearDuration).SetEase(_bellGroupDisappearEase));
            }

            yield return new WaitForSeconds(_bellGroupDisappearParticleDelay);
            // Emits as many particles as the system's maxParticles in one burst.
            _bellGroupDisappearParticleEffect.Emit(_bellGroupDisappearParticleEffect.main.maxParticles);

            yield return seq.WaitForCompletion();
        }
    }
}
