/*
 * Runs a bell tower puzzle piece. A bell is installed when the item checker reports the right
 * item, and it rings once a bell is present and the incoming signal from the connected
 * transmitters is on, whichever comes first. Ringing hides the disappear group, plays the TurnOn
 * and Swing animator states, sends a permanent on signal onward and then fades out the listed
 * sprites. Once the bell has rung, later installs and signals are ignored. ApplyFromSaveData
 * restores the installed and rung states at once, with no animation or audio, and raises the
 * separate loaded events instead.
 */
using System.Collections;
using DG.Tweening;
using NaughtyAttributes;
using TalviNex.AudioControl;
using TalviNex.Core.Animation;
using TalviNex.Core.ContentDatabase.Puzzle;
using TalviNex.Interaction;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class BellTower : SignalTransmitterBase, ISignalReceivable
    {
        private const string FOLDOUT_LABEL_EVENT = "이벤트";
        /// <summary>
        /// Lower bound for both speed scales through MinValue, so the inspector keeps them at or
        /// above normal animation speed.
        /// </summary>
        private const float MIN_SPEED_SCALE = 1f;
        /// <summary>
        /// Parameter IDs are hashed once, so the animator calls below need no string lookups.
        /// </summary>
        private readonly int _swingSpeedScaleHash = Animator.StringToHash("SwingSpeedScale");
        private readonly int _turnOnSpeedScaleHash = Animator.StringToHash("TurnOnSpeedScale");
        private readonly int _hasBellHash = Animator.StringToHash("HasBell");
        private readonly int _receiveSignalHash = Animator.StringToHash("ReceiveSignal");
        
        [SerializeField]
        [Label("켜지는 속도의 배속 (양수)")][MinValue(MIN_SPEED_SCALE)]
        private float _turnOnSpeedScale = 1.5f;
        [SerializeField]
        [Label("종이 흔들리는 속도의 배속 (양수)")][MinValue(MIN_SPEED_SCALE)]
        private float _swingSpeedScale = 2.0f;
        
        /// <summary>
        /// Read by BellTowerSaver: HasBell and IsBellRung are saved, and HasInitialBell sets up the
        /// state when no save exists yet.
        /// </summary>
        public bool HasInitialBell => _hasInitialBell;
        public bool HasBell => _hasBell;
        public bool IsBellRung => _isBellRung;
        
        [Label("송신기")]
        [SerializeField]
        private SignalTransmitterBase[] _signalTransmitters;
        
        [SerializeField][Label("종 초기 존재 여부")]
        private bool _hasInitialBell;
        
        [SerializeField]
        [Label("종이 울릴 때 오디오 Id")]
        [FormerlySerializedAs("_bellRingAudioId")]
        private string _bellRingAudioID;
        
        [SerializeField][Label("종탑의 애니메이터")]
        private Animator _animator;
        
        [SerializeField][Label("종탑의 오디오 플레이어")]
        private LocationalAudioPlayer _locationalAudioPlayer;
        
        [SerializeField][Label("ItemReceiver의 아이템 확인기")]
        private ItemStorageBoxCorrectItemChecker _bellItemChecker;
        
        [SerializeField][Label("ItemReceiver의 상호작용")]
        private Interactable _itemReceiverInteractable;
        
        [SerializeField][Label("사라질 그룹")]
        private DisappearGroup _disappearGroup;
        
        [SerializeField][Label("사라질 스프라이트 렌더러")]
        private SpriteRenderer[] _spriteRenderersToDisappear;
        [SerializeField][Label("스프라이트 사라질 때 걸리는 시간")]
        private float _spriteDisappearDuration = 1f;
        
        #region Event
        
        [field: SerializeField][Label("종이 설치될 때")][Foldout(FOLDOUT_LABEL_EVENT)]
        private UnityEvent<BellTower> _onBellInstall;
        [field: SerializeField][Label("종이 울리기 시작할 때")][Foldout(FOLDOUT_LABEL_EVENT)]
        private UnityEvent<BellTower> _onBellRingBegin;
        [field: SerializeField][Label("종이 울리는 것이 끝났을 때")][Foldout(FOLDOUT_LABEL_EVENT)]
        private UnityEvent<BellTower> _onBellRingEnd;
        [field: SerializeField][Label("종 이펙트가 실행될 때")][Foldout(FOLDOUT_LABEL_EVENT)]
        private UnityEvent<BellTower> _onBellRingEffectPlayed;
        [field: SerializeField][Label("종이 설치된 상태를 불러올 때")][Foldout(FOLDOUT_LABEL_EVENT)]
        private UnityEvent<BellTower> _onBellInstalledLoaded;
        [field: SerializeField][Label("종이 울린 상태를 불러올 때")][Foldout(FOLDOUT_LABEL_EVENT)]
        private UnityEvent<BellTower> _onBellRungLoaded;
        
        /// <summary>
        /// These accessors forward to the serialized UnityEvents, so listeners added in code and
        /// listeners wired in the inspector share one list.
        /// </summary>
        public event UnityAction<BellTower> OnBellInstall
        {
            add => _onBellInstall.AddListener(value);
            remove => _onBellInstall.RemoveListener(value);
        }
        public event UnityAction<BellTower> OnBellRingBegin
        {
            add => _onBellRingBegin.AddListener(value);
            remove => _onBellRingBegin.RemoveListener(value);
        }
        public event UnityAction<BellTower> OnBellRingEnd
        {
            add => _onBellRingEnd.AddListener(value);
            remove => _onBellRingEnd.RemoveListener(value);
        }
        public event UnityAction<BellTower> OnBellRingEffectPlayed
        {
            add => _onBellRingEffectPlayed.AddListener(value);
            remove => _onBellRingEffectPlayed.RemoveListener(value);
        }
        public event UnityAction<BellTower> OnBellInstalledLoaded
        {
            add => _onBellInstalledLoaded.AddListener(value);
            remove => _onBellInstalledLoaded.RemoveListener(value);
        }
        public event UnityAction<BellTower> OnBellRungLoaded
        {
            add => _onBellRungLoaded.AddListener(value);
            remove => _onBellRungLoaded.RemoveListener(value);
        }
        
        #endregion
        
        private bool _hasBell;
        private bool _isBellRung;
        
        /// <summary>
        /// Latest state from any transmitter, kept so a signal that arrives before the bell still
        /// rings it once the bell is installed.
        /// </summary>
        private bool _hasSignalOn;
        
        private void OnEnable()
        {
            foreach (SignalTransmitterBase signalTransmitter in _signalTransmitters)
            {
                // Registers this tower as a receiver so that ReceiveSignal gets called, and
                // OnDisable unregisters it to match.
                signalTransmitter.ConnectReceiver(this);
            }

            _bellItemChecker.OnCheckHasCorrectItem += InstallBell;
        }
        
        private void OnDisable()
        {
            foreach (SignalTransmitterBase signalTransmitter in _signalTransmitters)
            {
                signalTransmitter.DisconnectReceiver(this);     
            }
            
            _bellItemChecker.OnCheckHasCorrectItem -= InstallBell;
        }
        
        private void InstallBell()
        {
            // Once the bell has rung, the tower keeps its final state and installing does nothing.
            if (_isBellRung) return;

            _hasBell = true;
            ActivateBell();
            _onBellInstall?.Invoke(this);
            
            // Example: an on signal arrives with no bell, so ReceiveSignal only stores it; this
            // later install then starts the ring.
            if (_hasSignalOn) StartCoroutine(RingBell());
        }
        
        public void ReceiveSignal(ISignalTransmittable transmitter, bool signalState, SignalType signalType)
        {
            if (_isBellRung) return;
            
            // Stored even when no bell is present. An off signal clears it, so a later install
            // will not ring.
            _hasSignalOn = signalState;
            if (_hasSignalOn && _hasBell)
            {
                StartCoroutine(RingBell());
            }
        }

        internal void ApplyFromSaveData(BellTowerSaver.SaveData saveData)
        {
            _hasBell = saveData.HasBell;
            _isBellRung = saveData.IsBellRung;
            
            if (_hasBell)
            {
                ActivateBell();
                _onBellInstalledLoaded?.Invoke(this);
            }
            // The rung state is applied as its end result. The group vanishes at once, the
            // permanent signal goes out immediately and sprite alpha is set straight to 0 instead
            // of fading.
            if (_isBellRung)
            {
                _disappearGroup.DisappearImmediately();
                
                TransmitSignalImmediately(true, SignalType.Permanent);
                
                _onBellRungLoaded?.Invoke(this);
                
                foreach (SpriteRenderer spriteRenderer in _spriteRenderersToDisappear)
                {
                    Color spriteColor = spriteRenderer.color;
                    spriteColor.a = 0;
                    spriteRenderer.color = spriteColor;
                }
            }
        }
        
        private IEnumerator RingBell()
        {
            // Set before any yield, so InstallBell and ReceiveSignal return early while the
            // coroutine runs and a second ring cannot start.
            _isBellRung = true;
            _disappearGroup.Disappear();
            
            _onBellRingBegin?.Invoke(this);
            
            _animator.SetFloat(_swingSpeedScaleHash, _swingSpeedScale);
            _animator.SetFloat(_turnOnSpeedScaleHash, _turnOnSpeedScale);
            _animator.SetTrigger(_receiveSignalHash);
            // Waits for the TurnOn state and then the Swing state through the core animation
            // extension, and the signal is sent only after both.
            yield return _animator.WaitForCompletion("TurnOn");
            yield return _animator.WaitForCompletion("Swing");

            TransmitSignal(true, SignalType.Permanent);
            
            // Freezes the animator so the tower holds its last pose after the swing.
            _animator.speed = 0f;
            _onBellRingEnd?.Invoke(this);
            
            yield return Dissolve();
        }

        private IEnumerator Dissolve()
        {
            // Joined tweens run in parallel, so all sprites fade together over one
            // _spriteDisappearDuration instead of one after another.
            Sequence sequence = DOTween.Sequence();
            foreach (SpriteRenderer spriteRenderer in _spriteRenderersToDisappear)
            {
                sequence.Join(spriteRenderer.DOFade(0, _spriteDisappearDuration));
            }
            yield return sequence.WaitForCompletion();
        }
        
        private void ActivateBell()
        {
            _animator.SetBool(_hasBellHash, true);
            // Hides the item receiver so the bell cannot be offered again.
            _itemReceiverInteractable.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Plays the bell audio at the tower's own position and raises the effect event. Nothing in
        /// this class calls it, and its name marks it for an animation event.
        /// </summary>
        public void AnimationEvent_PlayEffectWhenBellRing()
        {
            _locationalAudioPlayer.PlayAtPositionOfSelf(_bellRingAudioID);
            _onBellRingEffectPlayed?.Invoke(this);
        }
    }
}
