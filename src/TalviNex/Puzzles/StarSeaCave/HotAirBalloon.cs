/*
 * Counts mana flames snapped into a hot air balloon and drives `HotAirBalloonVisual` from that
 * count. The first flame activates the visual, the third inflates it, and every flame lights the
 * fire at the current power. A potion can inflate the balloon once and adds two to the power.
 * Visual events are re-raised as UnityEvents that carry this balloon. Loading restores the count
 * and jumps the visual to its end state without playing the animations.
 */
using System.Collections;
using NaughtyAttributes;
using TalviNex.Grabbing;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class HotAirBalloon : MonoBehaviour
    {
        private const string FOLDOUT_LABEL_EVENT = "이벤트";
        /// <summary>
        /// The flame count at which the balloon inflates, both when flames are snapped in live play
        /// and when the count is restored from a save.
        /// </summary>
        private const int INFLATED_AIR_BALLOON_LEVEL = 3;

        [SerializeField, Label("열기구 비주얼")] 
        private HotAirBalloonVisual _hotAirBalloonVisual;
        
        [SerializeField, Label("마력 불꽃 스냅 영역")] 
        private GrabbableObjectSnapper _manaFlamePartSnapper;

        [SerializeField, Foldout(FOLDOUT_LABEL_EVENT), Label("마력 불꽃 개수 증가할 때")]
        private UnityEvent<HotAirBalloon> _onManaFlameCountIncreased;
        
        [SerializeField, Foldout(FOLDOUT_LABEL_EVENT), Label("활성화 애니메이션 시작")] 
        private UnityEvent<HotAirBalloon> _onActivateBegin;
        
        [SerializeField, Foldout(FOLDOUT_LABEL_EVENT), Label("활성화 애니메이션 완료")] 
        private UnityEvent<HotAirBalloon> _onActivateComplete;
        
        /// <summary>
        /// `FormerlySerializedAs` lets listeners serialized under the listed names load into this
        /// field.
        /// </summary>
        [FormerlySerializedAs("Every_onActivateComplete"), FormerlySerializedAs("_onLoadActivateComplete"), SerializeField, Foldout(FOLDOUT_LABEL_EVENT), Label("활성화 완료 상태를 불러올 때")] 
        private UnityEvent<HotAirBalloon> _onLoadCompletedActivate;
        
        [SerializeField, Foldout(FOLDOUT_LABEL_EVENT), Label("부풀어 오르는 애니메이션 시작")] 
        private UnityEvent<HotAirBalloon> _onInflateBegin;
        
        [SerializeField, Foldout(FOLDOUT_LABEL_EVENT), Label("부풀어 오르는 애니메이션 완료")] 
        private UnityEvent<HotAirBalloon> _onInflateComplete;
        
        [SerializeField, Foldout(FOLDOUT_LABEL_EVENT), Label("사라지는 애니메이션 시작")] 
        private UnityEvent<HotAirBalloon> _onDisappearBegin;
        
        [SerializeField, Foldout(FOLDOUT_LABEL_EVENT), Label("사라지는 애니메이션 완료")] 
        private UnityEvent<HotAirBalloon> _onDisappearComplete;

        private int _manaFlameCount;
        private bool _isInflated;
        /// <summary>
        /// Set once by the potion. It makes the potion one-use and adds 2 in `CalculatePower`.
        /// </summary>
        private bool _isInflatedByPotion;
        /// <summary>
        /// After `Complete`, `ApplyFromSaveData` still stores the count but skips all visual
        /// restoration.
        /// </summary>
        private bool _isCompleted;
        /// <summary>
        /// Holds only the most recently started flame coroutine.
        /// </summary>
        private Coroutine _increaseManaFlameCountCoroutine;

        public event UnityAction<HotAirBalloon> OnManaFlameCountIncreased
        {
            add => _onManaFlameCountIncreased.AddListener(value);
            remove => _onManaFlameCountIncreased.RemoveListener(value);
        }

        public event UnityAction<HotAirBalloon> OnActivateBegin
        {
            add => _onActivateBegin.AddListener(value);
            remove => _onActivateBegin.RemoveListener(value);
        }

        public event UnityAction<HotAirBalloon> OnActivateComplete
        {
            add => _onActivateComplete.AddListener(value);
            remove => _onActivateComplete.RemoveListener(value);
        }

        public event UnityAction<HotAirBalloon> OnInflateBegin
        {
            add => _onInflateBegin.AddListener(value);
            remove => _onInflateBegin.RemoveListener(value);
        }

        public event UnityAction<HotAirBalloon> OnInflateComplete
        {
            add => _onInflateComplete.AddListener(value);
            remove => _onInflateComplete.RemoveListener(value);
        }

        public event UnityAction<HotAirBalloon> OnDisappearBegin
        {
            add => _onDisappearBegin.AddListener(value);
            remove => _onDisappearBegin.RemoveListener(value);
        }

        public event UnityAction<HotAirBalloon> OnDisappearComplete
        {
            add => _onDisappearComplete.AddListener(value);
            remove => _onDisappearComplete.RemoveListener(value);
        }

        public int ManaFlameCount => _manaFlameCount;
        
        #region Unity
        private void OnEnable()
        {
            // Subscribes only when a snapper is assigned, but the visual's events are subscribed
            // unconditionally.
            if (_manaFlamePartSnapper)
                _manaFlamePartSnapper.Event_OnSnap.AddListener(IncreaseManaFlameCount);

            _hotAirBalloonVisual.OnActivateBegin += Visual_OnActivateBegin;
            _hotAirBalloonVisual.OnActivateComplete += Visual_OnActivateComplete;
            _hotAirBalloonVisual.OnDisappearBegin += Visual_OnDisappearBegin;
            _hotAirBalloonVisual.OnDisappearComplete += Visual_OnDisappearComplete;
            _hotAirBalloonVisual.OnInflateBegin += Visual_OnInflateBegin;
            _hotAirBalloonVisual.OnInflateComplete += Visual_OnInflateComplete;
        }

        private void OnDisable()
        {
            if (_manaFlamePartSnapper)
                _manaFlamePartSnapper.Event_OnSnap.RemoveListener(IncreaseManaFlameCount);

            _hotAirBalloonVisual.OnActivateBegin -= Visual_OnActivateBegin;
            _hotAirBalloonVisual.OnActivateComplete -= Visual_OnActivateComplete;
            _hotAirBalloonVisual.OnDisappearBegin -= Visual_OnDisappearBegin;
            _hotAirBalloonVisual.OnDisappearComplete -= Visual_OnDisappearComplete;
            _hotAirBalloonVisual.OnInflateBegin -= Visual_OnInflateBegin;
            _hotAirBalloonVisual.OnInflateComplete -= Visual_OnInflateComplete;

            // The pending flame coroutine is stopped with the component and cleared, so
            // `WaitForRemainAnimation` does not wait on a coroutine that was stopped.
            if (_increaseManaFlameCountCoroutine != null)
            {
                StopCoroutine(_increaseManaFlameCountCoroutine);
                _increaseManaFlameCountCoroutine = null;
            }
        }

        private void Visual_OnActivateBegin()
        {
            _onActivateBegin?.Invoke(this);
        }

        private void Visual_OnActivateComplete() => 
            _onActivateComplete?.Invoke(this);

        private void Visual_OnDisappearBegin()
        {
            _onDisappearBegin?.Invoke(this);
        }

        private void Visual_OnDisappearComplete() => 
            _onDisappearComplete?.Invoke(this);

        private void Visual_OnInflateBegin()
        {
            _onInflateBegin?.Invoke(this);
        }

        private void Visual_OnInflateComplete()
        {
            _onInflateComplete?.Invoke(this);
        }
        #endregion

        /// <summary>
        /// The count is incremented and its event raised at once, while the visual steps wait until
        /// the snapped flame has disappeared. The inner coroutine uses the count captured at snap
        /// time, so each flame plays its own step even if more arrive before it runs.
        /// </summary>
        private void IncreaseManaFlameCount(ObjectGrabber objectGrabber, GrabbableObject grabbableObject)
        {
            if (!grabbableObject.TryGetComponent<ManaFlameController>(out var manaFlameController))
                return;

            manaFlameController.OnSnap();

            _manaFlameCount++;

            // A newer flame replaces this reference, but older coroutines keep running.
            _increaseManaFlameCountCoroutine = StartCoroutine(IncreaseManaFlameCountInternal(_manaFlameCount));
            _onManaFlameCountIncreased?.Invoke(this);
            IEnumerator IncreaseManaFlameCountInternal(int manaFlameCount)
            {
                yield return manaFlameController.WaitForDisappear();

                if (manaFlameCount == 1)
                {
                    StartCoroutine(_hotAirBalloonVisual.Activate());
                }
                
                // For example, when the third flame finishes disappearing, the balloon inflates
                // here. Its fire is then lit again below at the current power.
                if (manaFlameCount == INFLATED_AIR_BALLOON_LEVEL)
                {
                    RequestInflate();
                }
                
                StartCoroutine(_hotAirBalloonVisual.TurnOnFire(manaFlameCount, CalculatePower()));
                // Power is read when the coroutine resumes, so a potion used in the meantime
                // counts. With power 3 and at most three sockets, the snapper is hidden.
                if (CalculatePower() >= _hotAirBalloonVisual.ManaFlameSocketCount)
                    _manaFlamePartSnapper.gameObject.SetActive(false);
            }
        }


        /// <summary>
        /// Needs at least one flame, and works only once per balloon.
        /// </summary>
        public void RequestInflateByPotion()
        {
            if (_manaFlameCount <= 0)
                return;

            if (_isInflatedByPotion)
                return;

            _isInflatedByPotion = true;
            
            RequestInflate();
        }

        /// <summary>
        /// Refuses without flames or when already inflated. Otherwise it hides the snapper, latches
        /// `_isInflated`, then relights the fire and starts inflating.
        /// </summary>
        private void RequestInflate()
        {
            if(_manaFlameCount <= 0) 
                return;
            
            //풍선할 때는 입구가 막히기 때문에 마력 플레임 추가로 끼우는 것 방지 
            if(_isInflated) 
                return;

            //추가적인 상호작용 방지
            _manaFlamePartSnapper.gameObject.SetActive(false);
            _isInflated = true;

            
            StartCoroutine(_hotAirBalloonVisual.TurnOnFire(_manaFlameCount, CalculatePower()));
            StartCoroutine(_hotAirBalloonVisual.Inflate());
        }

        public void TurnOnMark()
        {
            StartCoroutine(_hotAirBalloonVisual.TurnOnMark());
        }
        
        /// <summary>
        /// Does nothing until at least one flame has been added.
        /// </summary>
        public void Fly()
        {
            if (_manaFlameCount <= 0)
                return;
            
            _hotAirBalloonVisual.Fly();
        }

        /// <summary>
        /// The snapper is hidden even when no flame was ever added. Only the disappear animation is
        /// skipped in that case.
        /// </summary>
        public void Disappear()
        {
            //추가적인 상호작용 방지
            _manaFlamePartSnapper.gameObject.SetActive(false);
            
            if(_manaFlameCount <= 0)    
                return;
            
            StartCoroutine(_hotAirBalloonVisual.Disappear(_isInflated));
        }

        /// <summary>
        /// Waits for the latest flame step, then for whatever the visual still has to play at the
        /// current power.
        /// </summary>
        public IEnumerator WaitForRemainAnimation()
        {
            yield return _increaseManaFlameCountCoroutine;
            yield return _hotAirBalloonVisual.WaitForRemainAnimation(CalculatePower());
        }

        public IEnumerator WaitForTurnOnMark()
        {
            yield return _hotAirBalloonVisual.WaitForTurnOnMark();
        }

        public IEnumerator WaitForDisappear()
        {
            yield return _hotAirBalloonVisual.WaitForDisappear(_isInflated);
        }

        /// <summary>
        /// Hides the snapper and finishes the visual. After this, a save load no longer changes the
        /// visual.
        /// </summary>
        public void Complete()
        {
            _isCompleted = true;
            _manaFlamePartSnapper.gameObject.SetActive(false);
            _hotAirBalloonVisual.Complete();
        }

        /// <summary>
        /// The snapper is hidden only when the count equals the socket count. A count of 2 restores
        /// a lit but uninflated balloon, and 3 or more restores an inflated one. The potion state
        /// is not restored.
        /// </summary>
        internal void ApplyFromSaveData(HotAirBalloonSaver.SaveData saveData)
        {
            _manaFlameCount = saveData.ManaFlameCount;
            if(_isCompleted) return;

            if (_manaFlameCount > 0)
            {
                if (_manaFlameCount == _hotAirBalloonVisual.ManaFlameSocketCount)
                {
                    _manaFlamePartSnapper.gameObject.SetActive(false);
                }
                
                _isInflated = _manaFlameCount >= INFLATED_AIR_BALLOON_LEVEL;

                _hotAirBalloonVisual.ActivateImmediately(_isInflated);
                _hotAirBalloonVisual.TurnOnFireImmediately(_manaFlameCount);
                // The load event is raised here instead of the activate and inflate events, which
                // only come from animated steps.
                _onLoadCompletedActivate?.Invoke(this);
            }
        }

        /// <summary>
        /// The visual is toggled separately, since it may live on another GameObject.
        /// </summary>
        internal void SetActive(bool value)
        {
            if(_hotAirBalloonVisual)
                _hotAirBalloonVisual.gameObject.SetActive(value);
            
            gameObject.SetActive(value);
        }

        /// <summary>
        /// Adds 2 if the potion was used, then caps the result at 3. For example, one flame plus
        /// the potion gives 3, two flames plus the potion give 4 capped to 3, and two flames alone
        /// give 2.
        /// </summary>
        public int CalculatePower()
        {
            int value = _manaFlameCount;

            if (_isInflatedByPotion)
            {
                value += 2;
            }

            return Mathf.Min(value, 3);
        }
    }
}
