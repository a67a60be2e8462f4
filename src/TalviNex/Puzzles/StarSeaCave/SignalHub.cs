/*
 * Combines several upstream signals by counting on minus off signals from its listed transmitters.
 * It turns on when the count reaches exactly _requiredCount and forwards on downstream once the
 * TurnOn animation completes. When the count falls below the requirement, it switches the animator
 * off and sends off only if on had been forwarded. Like SignalCable, it subscribes in OnEnable and
 * clears its count, flags and pending forward in OnDisable.
 */
using System.Collections;
using TalviNex.Core.Animation;
using TalviNex.Core.ContentDatabase.Puzzle;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class SignalHub : SignalTransmitterBase, ISignalReceivable, IDisappearObject
    {
        [NaughtyAttributes.Label("송신기")]
        [SerializeField]
        private SignalTransmitterBase[] _signalTransmitters;

        // Animator Hash
        readonly int _hasSignalOnHash = Animator.StringToHash("HasSignalOn");

        // 활성화에 필요한 신호의 개수
        [NaughtyAttributes.Label("신호 활성화에 필요한 개수")]
        [SerializeField]
        private int _requiredCount = 2;

        [SerializeField]
        private Animator _animator;

        [SerializeField, NaughtyAttributes.Label("신호에 따라 변경될 스프라이트 렌더러")]
        private SpriteRenderer[] _signalColorSpriteRenderers;

        [FormerlySerializedAs("_spriteDisappearer")]
        [SerializeField, NaughtyAttributes.Label("사라질 오브젝트")]
        private DisappearObject _disappearObject;

        private Coroutine _transmitSignalCoroutine;
        private Coroutine _fadeCoroutine;

        private int _currentCount;
        private bool _hasSignalOn;
        /// <summary>
        /// Set only after the delayed forward runs, so a drop below the requirement before then
        /// switches the animator off but sends nothing downstream.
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
            // An off that drops the count below _requiredCount cancels a pending forward. An off
            // like that arriving mid-animation therefore sends nothing downstream.
            if (_transmitSignalCoroutine != null && !signalState && _currentCount - 1 < _requiredCount)
                StopCoroutine(_transmitSignalCoroutine);
            
            _currentCount += signalState ? 1 : -1;
            
            if (_hasSignalOn)
            {
                if (_currentCount < _requiredCount)
                {
                    _animator.SetBool(_hasSignalOnHash, false);
                    _hasSignalOn = false;

                    if (_signalTransmitted)
                    {
                        TransmitSignal(_hasSignalOn, signalType);
                        _signalTransmitted = false;
                    }
                }
            }
            else
            {
                // While unlit, every received signal, on or off, recolors the renderers with its
                // type. The color shown on turn-on is therefore that of the signal that completed
                // the count.
                var signalColor = SignalTypeColorTableAsset.GetSignalColor(signalType);
                
                foreach (var renderer in _signalColorSpriteRenderers)
                {
                    renderer.color = signalColor;
                }
                
                // Equality means turning on happens only on the exact step that reaches the
                // requirement, not on later increments.
                if (_currentCount == _requiredCount)
                {
                    _animator.SetBool(_hasSignalOnHash, true);
                    _hasSignalOn = true;
                    _transmitSignalCoroutine = StartCoroutine(TransmitSignalInternal(signalType));
                }
            }
        }

        private IEnumerator TransmitSignalInternal(SignalType signalType)
        {
            // 애니메이션이 끝나면 신호 전송
            yield return _animator.WaitForCompletion("TurnOn");
            // Sends the value of _hasSignalOn at the moment the animation ends, not a fixed true.
            TransmitSignal(_hasSignalOn, signalType);
            _signalTransmitted = true;
        }

        public void Disappear()
        {
            // Clears the lit flag without touching the count or notifying receivers.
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
