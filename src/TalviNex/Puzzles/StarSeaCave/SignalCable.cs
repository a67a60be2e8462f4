/*
 * Relays a puzzle signal along a wire. It listens to the transmitters in its array and counts how
 * many are on. When the count first reaches one, it plays the turn-on animation, and only after
 * that animation finishes does it forward an on signal to its own receivers. When the count falls
 * back below one, it stops any pending forward and sends off only if on had already gone out.
 * OnEnable makes the subscriptions and OnDisable drops them, also resetting the count and flags,
 * so a re-enabled cable starts from zero.
 */
using System.Collections;
using TalviNex.Core.Animation;
using TalviNex.Core.ContentDatabase.Puzzle;
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;
using UnityEngine.Serialization;

namespace TalviNex.Puzzles.StarSeaCave
{
    /// <summary>
    /// Signal Wire(선) GameObject로 활용하기 위한 컴포넌트
    /// </summary>
    [MovedFrom(true, null, null, "SignalWire")]
    public class SignalCable : SignalTransmitterBase, ISignalReceivable, IDisappearObject
    {
        /// <summary>
        /// Upstream sources. OnEnable and OnDisable skip null entries rather than failing on them.
        /// </summary>
        [SerializeField, NaughtyAttributes.Label("송신기")]
        private SignalTransmitterBase[] _signalTransmitters;

        // Animator Hash
        [SerializeField, NaughtyAttributes.Label("켜지는 속도의 배속")]
        private float _turnOnSpeedScale = 1.0f;

        private readonly int _turnOnSpeedScaleHash = Animator.StringToHash("TurnOnSpeedScale");
        private readonly int _hasSignalOnHash = Animator.StringToHash("HasSignalOn");

        [SerializeField]
        private Animator _animator;

        [SerializeField, NaughtyAttributes.Label("신호에 따라 변경될 스프라이트 렌더러")]
        private SpriteRenderer[] _signalColorSpriteRenderers;

        [FormerlySerializedAs("_spriteDisappearer")]
        [SerializeField, NaughtyAttributes.Label("사라질 오브젝트")]
        private DisappearObject _disappearObject;
        
        /// <summary>
        /// Pending wait-then-forward started on turn-on. It is stopped when the count drops below
        /// one or the component is disabled.
        /// </summary>
        private Coroutine _transmitSignalCoroutine;

        /// <summary>
        /// Upstream on signals minus off signals received. For example, two sources on give 2, and
        /// one of them turning off leaves 1, so the cable stays lit.
        /// </summary>
        private int _currentCount;
        private bool _hasSignalOn;
        /// <summary>
        /// True once an on signal has actually been sent downstream. It gates the matching off, so
        /// receivers only get an off after an on.
        /// </summary>
        private bool _signalTransmitted;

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

            if (_transmitSignalCoroutine != null)
            {
                StopCoroutine(_transmitSignalCoroutine);
                _transmitSignalCoroutine = null;
            }

            _currentCount = 0;
            _hasSignalOn = false;
            _signalTransmitted = false;
        }

        public void ReceiveSignal(ISignalTransmittable transmitter, bool signalState, SignalType signalType)
        {
            _currentCount += signalState ? 1 : -1;

            if (_hasSignalOn)
            {
                if (_currentCount < 1)
                {
                    _hasSignalOn = false;

                    if (_transmitSignalCoroutine != null)
                        StopCoroutine(_transmitSignalCoroutine);

                    _animator.SetBool(_hasSignalOnHash, false);

                    if (_signalTransmitted)
                    {
                        TransmitSignal(false, signalType);
                        _signalTransmitted = false;
                    }
                }
            }
            else
            {
                // Only the step from 0 to 1 turns the cable on. A second source (count 2) changes
                // nothing, including the color, which stays that of the first signal.
                if (_currentCount == 1)
                {
                    var signalColor = SignalTypeColorTableAsset.GetSignalColor(signalType);
                    
                    foreach (var renderer in _signalColorSpriteRenderers)
                    {
                        renderer.color = signalColor;
                    }
                    
                    _hasSignalOn = true;
                    _animator.SetFloat(_turnOnSpeedScaleHash, _turnOnSpeedScale);
                    _animator.SetBool(_hasSignalOnHash, true);
                    _transmitSignalCoroutine = StartCoroutine(TransmitSignalInternal(signalType));
                }
            }
        }

        private IEnumerator TransmitSignalInternal(SignalType signalType)
        {
            // 애니메이션이 끝나면 신호 전송
            yield return _animator.WaitForCompletion("TurnOn");

            // Prevents a second on from being forwarded while the flag is still set.
            if (_signalTransmitted)
                yield break;

            TransmitSignal(true, signalType);
            _signalTransmitted = true;
        }

        public void Disappear()
        {
            // Marks the cable unlit without changing the count or notifying receivers. The visual
            // removal is left to the DisappearObject.
            _hasSignalOn = false;
            _disappearObject.Disappear();
        }

        public IEnumerator WaitForDisappear()
        {
            yield return _disappearObject.WaitForDisappear();
        }

        public void DisappearImmediately()
        {
            _disappearObject.DisappearImmediately();
        }
    }
}
