/*
 * Drives one fishing attempt from the rod throw to its end, and reports each stage through both
 * inspector UnityEvents and C# Action events. TryFishing plays the throw and waits for the rod
 * animation, then asks Fisher for a fish and hands it to FishingFlow. TryCatch, TryCancel and
 * DoFail stop FishingFlow's coroutines, then either start the button-mashing game or play a fail
 * effect. InvokeFishingSuccessEvent plays the success effect and writes a log. Endings reach the
 * end events, whose handlers notify the fishing zone, reset the success effect and restore the
 * previous input action map.
 */
using System;
using System.Collections;
using TalviNex.Core.Animation;
using UnityEngine;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace TalviNex
{
    public class FishingFlowController : MonoBehaviour
    {
        /// 낚시 시작을 시도할 때 호출되는 이벤트입니다.
        public event UnityAction TryFishingEvent
        {
            // Each add and remove forwards to the matching serialized UnityEvent, so code
            // subscribers and listeners wired in the inspector fire from the same Invoke call.
            add => _onTryFishing.AddListener(value);
            remove => _onTryFishing.RemoveListener(value);
        }

        /// 낚시가 시작할 때 호출되는 이벤트입니다.
        public event UnityAction FishingStartEvent
        {
            add => _onFishingStart.AddListener(value);
            remove => _onFishingStart.RemoveListener(value);
        }

        /// 낚시가 취소될 때 호출되는 이벤트입니다.
        /// 낚시 실패 애니메이션 재생 중 취소되면 이벤트가 호출되지 않습니다.
        public event UnityAction FishingCancelEvent
        {
            add => _onFishingCancel.AddListener(value);
            remove => _onFishingCancel.RemoveListener(value);
        }

        /// 낚시가 성공할 때 호출되는 이벤트입니다.
        public event UnityAction FishingSuccessEvent
        {
            add => _onFishingSuccess.AddListener(value);
            remove => _onFishingSuccess.RemoveListener(value);
        }

        /// 낚시가 실패할 때 호출되는 이벤트입니다.
        public event UnityAction FishingFailEvent
        {
            add => _onFishingFail.AddListener(value);
            remove => _onFishingFail.RemoveListener(value);
        }

        /// 캐치하기를 시도할 때 호출되는 이벤트입니다.
        public event UnityAction FishingTryCatchEvent
        {
            add => _onFishingTryCatch.AddListener(value);
            remove => _onFishingTryCatch.RemoveListener(value);
        }

        /// 낚시를 시도하고 종료될 때 호출되는 이벤트입니다.
        /// 캐스트(Cast)를 하지 않고 낚시가 끝나면 이벤트가 호출되지 않습니다.
        public event UnityAction FishingEndEvent
        {
            add => _onFishingEnd.AddListener(value);
            remove => _onFishingEnd.RemoveListener(value);
        }

        /// <summary>
        /// True while the fishing UI object is active; no separate flag is kept, so anything that
        /// toggles that object changes this value.
        /// </summary>
        public bool IsFishing => _fishingUIPositionSetter.gameObject.activeSelf;

        [Header("Events")]
        [SerializeField] private UnityEvent _onTryFishing = new UnityEvent();
        [SerializeField] private UnityEvent _onFishingStart = new UnityEvent();
        [SerializeField] private UnityEvent _onFishingCancel = new UnityEvent();
        [SerializeField] private UnityEvent _onFishingSuccess = new UnityEvent();
        [SerializeField] private UnityEvent _onFishingFail = new UnityEvent();
        [SerializeField] private UnityEvent _onFishingTryCatch = new UnityEvent();
        [SerializeField] private UnityEvent _onFishingEnd = new UnityEvent();

        /// 낚시밥을 처음 던졌지만 주변에 낚시할 장소가 없어서 실패
        public event Action OnTryFishingFail;

        /// 주변에 낚시할 수 있는 곳이 있어서 낚시를 시도하는 데에 성공
        public event Action OnTryFishingSuccess;

        /// 낚시에 성공
        public event Action OnFishingSuccess;

        /// 낚시 성공 이펙트 실행 시작
        public event Action OnFishingSuccessEffectStart;

        /// 낚시에 실패
        public event Action OnFishingFail;

        /// 낚시 도중에 낚시 취소
        public event Action OnFishingCancel;
        
        /// 낚시가 모두 끝
        public event Action OnFishingEnd;

        [SerializeField] private Animator _playerAnimator;
        [SerializeField] private Animator _toolAnimator;

        [SerializeField] private Fisher _fisher;
        [SerializeField] private FishingUIPositionSetter _fishingUIPositionSetter;
        [SerializeField] private FishingResultEffect _fishingResultEffect;
        [SerializeField] private FishingButtonMashingController _fishingButtonMashingController;
        [SerializeField] private FishingFlow _fishingFlow;

        /// <summary>
        /// Reset to "None" at every throw and set to the zone object's name only when the throw
        /// lands in an attraction spot; WriteLog treats any other value as a chum catch.
        /// </summary>
        private string _previousFishingZoneName = "None";

        /// <summary>
        /// Fish chosen by Fisher.TryStartFishing at the throw; InvokeFishingSuccessEvent reads it
        /// for the effect and the log.
        /// </summary>
        private Fish _fish;

        private void Awake()
        {
            // Subscribed in Awake rather than OnEnable, so the sleep fade-out hook stays attached
            // while this component is disabled.
            SleepCoroutineEvent.Coroutine_OnBeginFadeOut += Coroutine_StopFishingFlow;
        }

        private void OnDestroy()
        {
            SleepCoroutineEvent.Coroutine_OnBeginFadeOut -= Coroutine_StopFishingFlow;
        }

        private void OnEnable()
        {
            // FishingStartEvent and FishingEndEvent add to _onFishingStart and _onFishingEnd, so
            // every Invoke of those UnityEvents also notifies the current zone; the two
            // OnFishingEnd handlers reset the success visuals and give input back after each
            // ending.
            FishingStartEvent += SendStartEventToFishingZone;
            FishingEndEvent += SendEndEventToFishingZone;
            OnFishingEnd += _fishingResultEffect.InitializeSuccessEffect;
            OnFishingEnd += SwitchActionMapToPreviousActionMap;

            _fisher.OnBaitChanged += _fishingFlow.UpdateBaitInfo;
            // Shows the currently equipped bait on enable; OnDisable clears it with ItemInfo.None.
            _fishingFlow.InitializeBaitInfo(InventoryUtility.GetBaitEquipmentInfo());
        }

        private void OnDisable()
        {
            FishingStartEvent -= SendStartEventToFishingZone;
            FishingEndEvent -= SendEndEventToFishingZone;
            OnFishingEnd -= _fishingResultEffect.InitializeSuccessEffect;
            OnFishingEnd -= SwitchActionMapToPreviousActionMap;

            _fisher.OnBaitChanged -= _fishingFlow.UpdateBaitInfo;
            _fishingFlow.InitializeBaitInfo(ItemInfo.None);
        }

        private void SendStartEventToFishingZone()
        {
            // With no zone nothing is notified; ExecuteHierarchy runs the handler on the nearest
            // object, from the zone upward, that implements IFishingEvent.
            if (_fisher.CurrentFishingZone != null)
            {
                ExecuteEvents.ExecuteHierarchy<IFishingEvent>(_fisher.CurrentFishingZone.gameObject, null,
                    (handler, e) => { handler.OnStartFishing(_fisher.CurrentFishingZone); });
            }
        }

        private void SendEndEventToFishingZone()
        {
            if (_fisher.CurrentFishingZone != null)
            {
                ExecuteEvents.ExecuteHierarchy<IFishingEvent>(_fisher.CurrentFishingZone.gameObject, null,
                    (handler, e) => { handler.OnEndFishing(_fisher.CurrentFishingZone); });
            }
        }

        public void SwitchActionMapToFishingActionMap()
        {
            // Skips the switch when UI.Fishing is already the current map.
            if (!GameInputManager.PlayerInput.currentActionMap.name.Equals("UI.Fishing"))
            {
                GameInputManager.SwitchCurrentActionMapWithBinding("UI.Fishing", true);
            }
        }

        public void SwitchActionMapToPreviousActionMap()
        {
            // Only leaves UI.Fishing; if another map is already current, for example after
            // TryCatch restored it, nothing changes, so the several callers on the ending path do
            // not switch twice.
            if (GameInputManager.PlayerInput.currentActionMap.name.Equals("UI.Fishing"))
            {
                GameInputManager.SwitchCurrentActionMapToPreviousActionMap();
            }
        }
        
        /// <summary>
        /// Runs when a sleep fade-out begins. It raises the cancel and end UnityEvents and
        /// OnFishingCancel but not OnFishingEnd, so it calls that event's two handlers, the action
        /// map restore and InitializeSuccessEffect, itself. Coroutines on this controller are not
        /// stopped here.
        /// </summary>
        private IEnumerator Coroutine_StopFishingFlow()
        {
            _fishingFlow.StopAllCoroutines();
            SwitchActionMapToPreviousActionMap();
            _onFishingCancel.Invoke();
            _onFishingEnd.Invoke();
            OnFishingCancel?.Invoke();
            _fishingResultEffect.InitializeSuccessEffect();
            yield break;
        }

        public void TryFishing()
        {
            // The input map switches before the throw starts; the coroutine gives it back if no
            // zone is found.
            _onTryFishing.Invoke();

            SwitchActionMapToFishingActionMap();
            StartCoroutine(StartFishingIfIsFishingPlace());
        }

        private IEnumerator StartFishingIfIsFishingPlace()
        {
            _playerAnimator.Play("Fishing_Throw");
            _toolAnimator.Play("FishingRod_Throw");
            // Cleared each throw so an earlier attraction-spot catch is not logged as chum for
            // this one.
            _previousFishingZoneName = "None";
            
            // One frame passes so Play has taken effect before the wait checks the rod animator's
            // state.
            yield return null;
            yield return _toolAnimator.WaitForCompletion("FishingRod_Throw");

            // Fisher decides whether a zone is in reach and which fish bites; _fish is assigned
            // even when this returns false.
            var isSucceed = _fisher.TryStartFishing(out _fish);

            // The UI is placed before the result is checked, on success and failure alike.
            _fishingUIPositionSetter.SetFishingUIPosition(_fisher);

            if (isSucceed)
            {
                OnTryFishingSuccess?.Invoke();
                // Through FishingStartEvent this also sends OnStartFishing to the zone.
                _onFishingStart?.Invoke();
                _fishingFlow.StartFishingFlow(_fish);

                // Attraction spots use no bait: the bait display is cleared, nothing is consumed,
                // and the stored zone name marks the catch as chum. Elsewhere the equipped bait is
                // shown and Fisher.ConsumeBait is called.
                if (_fisher.CurrentFishingZone is FishingAttractionSpot)
                {
                    _previousFishingZoneName = _fisher.CurrentFishingZone.gameObject.name;
                    _fishingFlow.InitializeBaitInfo(ItemInfo.None);
                }
                else
                {
                    _fishingFlow.InitializeBaitInfo(InventoryUtility.GetBaitEquipmentInfo());
                    _fisher.ConsumeBait();
                }
            }
            else
            {
                // With no zone the attempt ends without the end events; only the input map is
                // given back.
                OnTryFishingFail?.Invoke();
                SwitchActionMapToPreviousActionMap();
            }
        }

        /// <summary>
        /// 낚시를 캐치하기 인풋이 들어왔을 때 실행합니다.
        /// 낚시를 잡는 경우에는 버튼 연타 미니게임으로 넘어가고
        /// 낚시를 잡지 못하면 낚시가 실패했을 때 액션을 실행합니다.
        /// </summary>
        public void TryCatch()
        {
            // FishingFlow's coroutines are stopped before CanHook is read, so the flow does not
            // advance after the press.
            _fishingFlow.StopAllCoroutines();
            SwitchActionMapToPreviousActionMap();

            if (_fishingFlow.CanHook)
            {
                _fishingButtonMashingController.StartButtonMashingGame();
            }
            else
            {
                _onFishingFail?.Invoke();
                OnFishingFail?.Invoke();
                
                // A miss plays the fast fail; PlayCancelEffect raises the end events only once
                // that animation has finished.
                StartCoroutine(PlayCancelEffect(true));
            }
        }

        /// <summary>
        /// 낚시 버튼 연타 미니게임에 실패했을 때 낚시를 종료합니다.
        /// </summary>
        public void DoFail()
        {
            // Unlike TryCatch, the input map is left as is; the OnFishingEnd handler restores it
            // after the late fail ends.
            _fishingFlow.StopAllCoroutines();
            
            _onFishingFail?.Invoke();
            OnFishingFail?.Invoke();

            StartCoroutine(PlayCancelEffect(false));
        }

        public void TryCancel()
        {
            // Cancel events fire before the fail animation; the end events follow from
            // PlayCancelEffect once it finishes.
            _fishingFlow.StopAllCoroutines();
            _onFishingCancel?.Invoke();
            OnFishingCancel?.Invoke();

            StartCoroutine(PlayCancelEffect(true));
        }

        private IEnumerator PlayCancelEffect(bool isFastFail)
        {
            // true selects FastFail, used by TryCatch misses and TryCancel; false selects
            // LateFail, used by DoFail.
            var failEffect = isFastFail ? _fishingResultEffect.FastFail() : _fishingResultEffect.LateFail();
            yield return failEffect;

            _onFishingEnd?.Invoke();
            OnFishingEnd?.Invoke();
        }

        /// <summary>
        /// 낚시에 성공 시 호출하는 이벤트 함수입니다.
        /// </summary>
        public void InvokeFishingSuccessEvent()
        {
            // Start listeners hear first; OnFishingSuccess itself waits until the effect calls
            // InvokeFishingSuccessAction.
            OnFishingSuccessEffectStart?.Invoke();
            _onFishingSuccess?.Invoke();

            _fishingResultEffect.PlaySuccessEffect(_fish, InvokeFishingSuccessAction);
            // WriteLog runs right after the effect coroutines start, not after they finish.
            WriteLog();
            return;

            void WriteLog()
            {
                var fish = _fish.Item.name;
                // Any zone name other than "None" came from an attraction-spot throw, so the catch
                // logs as chum.
                var isChum = _previousFishingZoneName != "None";
                // The spot is the main scene name derived from the fisher's scene; each log
                // records a count of one.
                var spot = GameLevel.GetMainSceneName(_fisher.gameObject.scene.name);
                var fishCount = 1;

                LogManager.Write(new Log_Fishing(fish, fishCount, spot, isChum));
            }
        }

        private void InvokeFishingSuccessAction()
        {
            OnFishingSuccess?.Invoke();
        }

        public void InvokeFishingEndEvent()
        {
            // Stops this controller's coroutines, a pending throw or fail effect, so their end
            // events cannot fire again after this one.
            StopAllCoroutines();
            _onFishingEnd?.Invoke();
            OnFishingEnd?.Invoke();
        }
    }
}
