/*
 * Runs the whole sleep sequence. Sleep clears pauses and closes the UI and HUD, then passes a
 * Timepass.Data and this object to Timepass.Pass; the four Timepass.IEvent methods then handle
 * each fade phase. For a forced sleep, the begin-fade-out phase freezes time and copies the
 * player's sprites into a frozen dummy animator on the UI layer. It plays a fall-asleep clip on
 * that dummy while a fader closes in. The end-fade-out phase destroys the dummy, teleports the
 * player to the house chosen by a global variable and places them at a labelled awake position.
 * The fade-in phases play the dream animation, reset the pose and HUD, and autosave. Then they
 * wait for input before announcing the awakening.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using DG.Tweening;
using GameplayIngredients;
using GameplayIngredients.Actions;
using NaughtyAttributes;
using NodeCanvas.Framework;
using TalviNex.AudioControl;
using TalviNex.Core.WallClimbing;
using TalviNex.EntityEnvironmentVFX.ShaderController.Entity;
using TalviNex.Save.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;

namespace TalviNex
{
    /// <summary>
    /// These attributes make sure the components that Start falls back to with GetComponent are on
    /// the same GameObject.
    /// </summary>
    [RequireComponent(typeof(EventNotifier), typeof(SleepDataSaver), typeof(LocationalAudioPlayer))]
    [RequireComponent(typeof(DreamAnimationPlayer))]
    public class SleepProcessor : MonoBehaviour, Timepass.IEvent
    {
        /// <summary>
        /// The dummy's SortingGroup uses this order, and the fader is given one less: with 100 the
        /// fader draws at 99 and the dummy above it.
        /// </summary>
        [SerializeField] private int _ellieDummySortingOrder = 100;
        /// <summary>
        /// Sets the fader's duration in seconds. It is also how long the unscaled loop runs that
        /// keeps closing the UI and hiding the HUD while the fader plays.
        /// </summary>
        [SerializeField] private float _forceSleepFaderDuration = 2;
        [SerializeField] private Ease _fadeEase = Ease.OutQuad;
        /// <summary>
        /// This clip is played on the dummy by name, so it must exist in the player's animator
        /// controller, which the dummy copies. Its length sets the real-time wait after it starts.
        /// </summary>
        [SerializeField] private AnimationClip _forceSleepAnimation;
        [SerializeField] private TeleportAction _level0HouseTeleportActions;
        [SerializeField] private TeleportAction _level1HouseTeleportActions;
        /// <summary>
        /// At the end of fade-out this boolean global is set to whether the sleep was forced.
        /// </summary>
        [SerializeField][GlobalVariableSelector(GlobalVariableData.Type.Boolean)] private int ForceSleepGlobalVariable;
        /// <summary>
        /// When false this selects the level 0 house teleport, and when true the level 1 teleport.
        /// </summary>
        [SerializeField][GlobalVariableSelector(GlobalVariableData.Type.Boolean)] private int HouseLevelGlobalVariable;
        [SerializeField] private GameObject _keyGuideHiderObject;
        [SerializeField] private ForceSleepFader _forceSleepFader;
        [SerializeField] private ActionBase _releaseAllGridBuildingResourcesAction;
        /// <summary>
        /// Cloned renderers get this material when their shader name contains "EEVFX EntityShader"
        /// but not "EEVFX EntityShader Light".
        /// </summary>
        [SerializeField] private Material _entityVFXUnlitShader;
        /// <summary>
        /// Sleep sets this flag and the fade-out phases read it. It is cleared only at the end of
        /// OnEndFadeOut, after the sleep log and the global variable have used it.
        /// </summary>
        [System.NonSerialized] private bool _isForceSleep;

        [Header("꿈 애니메이션 설정")]
        [SerializeField] private DreamAnimationPlayer _dreamAnimationPlayer;

        [Header("수면 중단 스토리라인")]
        public bool StopSleep;

        /// <summary>
        /// This event runs last in OnEndFadeIn, after the OnAwake events are sent.
        /// </summary>
        [SerializeField] UnityEvent _onAwake = new UnityEvent();

        private const string AwakenPositionTag = "AwakePosition";
        /// <summary>
        /// The first component to run Awake sets this, and only that same component clears it when
        /// destroyed.
        /// </summary>
        public static SleepProcessor Instance { get; private set; }
        private EventNotifier _eventNotifier;
        private SleepDataSaver _sleepDataSaver;
        private LocationalAudioPlayer _locationalAudioPlayer;
        private GameObject _player;
        private Animator _playerAnimator;
        private VehicleDriver _playerVehicleDriver;
        private Animator _playerDummyAnimator;
        /// <summary>
        /// These are the dummy renderers whose material uses the entity shader, and the
        /// offset-height tween writes to them. EnsureDummyReleased clears the array, so a late
        /// tween callback finds nothing to update.
        /// </summary>
        private SpriteRenderer[] _playerDummyEntityVFXRenderers;
        /// <summary>
        /// This block is created on first use and shared by every renderer. Each use first reads
        /// the renderer's current block, so the other values on it are kept.
        /// </summary>
        private MaterialPropertyBlock _dummyMaterialPropertyBlock;

        public TeleportAction WitchHouseTeleportAction
        {
            get
            {
                return !GlobalVariable.Get<bool>(HouseLevelGlobalVariable) ? _level0HouseTeleportActions : _level1HouseTeleportActions;
            }
        }

        private void Awake()
        {
            // Unity's bool conversion treats a destroyed object as null, so a stale reference also
            // lets a new component take over.
            if (!Instance)
            {
                Instance = this;
                return;
            }

            // Only this duplicate component is removed, not its GameObject, and the first instance
            // stays in Instance.
            Destroy(this);
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        private void Start()
        {
            // Each reference falls back to the component on this GameObject when it is not set.
            // Only the dream animation player can be assigned in the inspector.
            if (_eventNotifier == null)
            {
                _eventNotifier = gameObject.GetComponent<EventNotifier>();
            }

            if (_sleepDataSaver == null)
            {
                _sleepDataSaver = gameObject.GetComponent<SleepDataSaver>();
            }

            if (_locationalAudioPlayer == null)
            {
                _locationalAudioPlayer = gameObject.GetComponent<LocationalAudioPlayer>();
            }

            if (_dreamAnimationPlayer == null)
            {
                _dreamAnimationPlayer = gameObject.GetComponent<DreamAnimationPlayer>();
            }
        }

        /// <summary>
        /// 현재 화면을 바로 끄고 수면 코루틴을 시작합니다
        /// </summary>
        /// <param name="data"> 자고 일어났을때 얼마나 시간이 흐를 것인지, 위셰레가 아픈지 등 정보를 담아둔 Data 객체 </param>
        public void Sleep(Timepass.Data data, bool isForceSleep)
        {
            _isForceSleep = isForceSleep;

            // The player, its animator and its vehicle driver are looked up once and cached. Later
            // sleeps reuse them unless the cached objects have been destroyed.
            if (!_player)
            {
                _player = PlayerCharacterFinder.GameObject;
            }

            if (!_playerAnimator)
            {
                _playerAnimator = _player.GetComponent<Animator>();
            }

            if (!_playerVehicleDriver)
            {
                // Passing true includes inactive children, so a driver on a disabled child is
                // still found.
                _playerVehicleDriver = _player.GetComponentInChildren<VehicleDriver>(true);
            }

            // 모든 일시정지 취소
            PauseController.Reset();
            // 기본 UI 끄기
            UIManager.CloseDefaultUI();
            // HUD 끄기
            HUDVisibilityController.Close(HUDType.All);

            // The forced flag is set above, before Timepass.Pass, because the fade callbacks on
            // this handler read it.
            Timepass.Pass(data, this);
        }

        /// <summary>
        /// [ Timepass.IEvent 구현 ] 현재 화면이 꺼지기 직전 호출, 플레이어 강제 수면 타임라인을 재생합니다
        /// </summary>
        IEnumerator Timepass.IEvent.OnBeginFadeOut()
        {
            // Only a forced sleep plays the dummy timeline. A manual sleep goes straight to the
            // event notification.
            if (_isForceSleep)
            {
                yield return UpdateForceSleepTimeline();
            }

            // 이벤트 알림
            yield return SleepCoroutineEvent.Coroutine_OnBeginFadeOut?.Invoke();

        }
        /// <summary>
        /// [ Timepass.IEvent 구현 ] 현재 화면이 완전히 꺼졌을 때 호출, 올바른 시간에 차원 조각 코루틴 시작이 가능해집니다
        /// </summary>
        IEnumerator Timepass.IEvent.OnEndFadeOut()
        {
            // The dummy from the forced-sleep timeline is destroyed only once the screen is fully
            // dark, so it is never seen vanishing.
            EnsureDummyReleased();

            _forceSleepFader.ClearFadeOut();

            // This undoes the zero timeScale set during the forced timeline, and it also forces
            // normal speed after a manual sleep.
            UnityEngine.Time.timeScale = 1f;

            Graph.SendGlobalEvent("OnEndFadeOut", null, this);

            // Any running gate sequence is cancelled, with a warning logged, before the player is
            // moved.
            if (GateSequencer.RunningSequencer)
            {
                Debug.LogWarning("[SleepProcessor] 게이트 시퀀스 연출이 동작하는 도중에 강제 수면이 발생했습니다, 이 시퀀스는 중단됩니다.");
                GateSequencer.RunningSequencer.CancelSequence();
            }

            if (_isForceSleep)
            {
                // This hides the object the timeline switched on and brings back the HUD that the
                // fader loop kept hidden.
                _keyGuideHiderObject.SetActive(false);
                HUDVisibilityController.Show(HUDType.All);

                // The house is chosen by the global variable at this moment. Positioning waits
                // until the teleport coroutine finishes.
                TeleportAction teleportAction = WitchHouseTeleportAction;
                yield return teleportAction.ExecuteTeleport(_player);
            }

            // Passing false kills tweens on the player's transform without completing them, so a
            // running move cannot override the wake position.
            _player.transform.DOKill(false);

            // A forced sleep moves the player to the labelled awake position, while a manual sleep
            // only snaps the camera.
            MoveCharacterToAwakePosition(_player, _isForceSleep);

            // 로그
            WriteSleepLog();

            // This write and WriteSleepLog both read _isForceSleep, so both must stay ahead of the
            // reset that follows.
            GlobalVariable.Set(
                ForceSleepGlobalVariable,
                _isForceSleep
                );

            _isForceSleep = false;

            // 이벤트 알림
            yield return SleepCoroutineEvent.Coroutine_OnEndFadeOut?.Invoke();
        }

        /// <summary>
        /// [ Timepass.IEvent 구현 ] 다시 화면이 켜지기 직전에 호출
        /// </summary>
        IEnumerator Timepass.IEvent.OnBeginFadeIn()
        {
            // The sleeping event is sent to both EventNotifier and Messager before any wait, so
            // listeners hear it even while StopSleep holds the sequence.
            SendEvent("OnSleeping");

            //수면 중단일 때 모든 코루틴을 멈춥니다.
            yield return new WaitUntil(() => { return StopSleep == false; });

            // 꿈 시작 소리 재생
            _locationalAudioPlayer.PlayGlobal("Sleep_Start");

            // 꿈 애니메이션
            yield return _dreamAnimationPlayer.PlayDreamAnimation();

            // 눈을 깜빡이고 서 있는 자세 만들기
            _playerAnimator.Play("Standing");
            // 서 있는 자세일 때 정면(왼쪽)을 보도록 강제
            _playerAnimator.SetFloat("Look X", -1);
            _playerAnimator.SetFloat("Look Y", 0);

            // HUD 모두 리셋
            HUDVisibilityController.Reset(true);

            // 수면 후 할일 모두 하기
            _releaseAllGridBuildingResourcesAction.Execute(gameObject);

            // 이벤트 알림
            yield return SleepCoroutineEvent.Coroutine_OnBeginFadeIn?.Invoke();
            // 자는 동안 자동 세이브
            yield return AutoSaveWhileSleep();
        }
        /// <summary>
        /// [ Timepass.IEvent 구현 ] 화면이 다 켜진 뒤 호출
        /// </summary>
        IEnumerator Timepass.IEvent.OnEndFadeIn()
        {
            // This wait uses real time, so timeScale does not affect it. It then holds until
            // player input is active again, so the awakening events fire only once the player can
            // act.
            yield return new WaitForSecondsRealtime(3f);
            yield return new WaitUntil(() => GameInputManager.PlayerInput.inputIsActive);

            yield return SleepCoroutineEvent.Coroutine_OnEndFadeIn?.Invoke();

            // The house window event goes out before OnAwake, and the serialized UnityEvent runs
            // after both.
            SendEvent("EventOff_WindowBackGroundEllieHouse");

            SendEvent("OnAwake");
            _onAwake.Invoke();
        }

        /// <summary>
        /// This can be called when no dummy exists. It destroys the dummy's root object only if one
        /// was made, and always clears the renderer array.
        /// </summary>
        private void EnsureDummyReleased()
        {
            if (_playerDummyAnimator)
            {
                Destroy(_playerDummyAnimator.gameObject);
                _playerDummyAnimator = null;
            }

            _playerDummyEntityVFXRenderers = null;
        }

        /// <summary>
        /// 강제 수면 타임라인 애니메이션을 재생하는 코루틴입니다
        /// </summary>
        private IEnumerator UpdateForceSleepTimeline()
        {
            // Any dummy left over from an earlier forced sleep is removed before a new one is
            // made.
            EnsureDummyReleased();

            _keyGuideHiderObject.SetActive(true);

            // 플레이어가 탈 것을 타고 있을 시 내려와야합니다
            PauseResumeExecuteInfo executeInfo = new(this);

            // The player is dismounted under an NPC-dialogue pause. The code waits 0.75 real
            // seconds, then until the driver reports it is off, then resumes with the same execute
            // info used to pause.
            if (_playerVehicleDriver.IsMounted)
            {
                PauseController.Pause(PauseType.NpcDialogue, executeInfo);
                _playerVehicleDriver.RequestDismount(true);
                yield return new WaitForSecondsRealtime(0.75f);
                yield return new WaitUntil(() => _playerVehicleDriver.IsMounted == false);
                PauseController.Resume(PauseType.NpcDialogue, executeInfo);
            }

            // 딜레이 걸기 전에 강제로 멈추기
            UnityEngine.Time.timeScale = 0;
            // Time is stopped and the player's animator is switched off, so the clone taken two
            // frames later copies a still pose.
            _playerAnimator.enabled = false;

            // This 0.75-unit upward offset is the fader's offset from the player. The dummy is
            // also moved to the screen centre minus this offset.
            Vector3 offset = Vector3.up * 0.75f;

            // WaitForEndOfFrame is not slowed by a zero timeScale, so these two waits still finish
            // while time is frozen.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            // 엘리 복제
            _playerDummyAnimator = ClonePlayerVisualDummy();
            // Only dummy renderers whose material's shader name contains the entity-shader text
            // are kept. These are the ones the offset-height tween updates.
            _playerDummyEntityVFXRenderers = _playerDummyAnimator.GetComponentsInChildren<SpriteRenderer>(true).Where(renderer =>
            {
                return renderer.material && renderer.material.shader.name.Contains("EEVFX EntityShader");
            }).ToArray();

            // 복제된 엘리 애니메이터를 UI 카메라 위치로 이동할 위치 계산
            Camera camera = CameraManager.Instance.MainCamera;
            Vector3 center = camera.transform.position;
            // The centre is the camera's x and y at the player's depth, so the fader and the dummy
            // sit at screen centre in the player's z plane.
            center.z = _player.transform.position.z;

            // 페이더
            _forceSleepFader.SetSortingOrder(_ellieDummySortingOrder - 1);
            _forceSleepFader.transform.position = center;
            _forceSleepFader.StartFadeOut(_player.transform, offset, _fadeEase, _forceSleepFaderDuration);

            // 알림 닫기

            float forceSleepFaderTime = _forceSleepFaderDuration;

            // The countdown uses unscaled delta time because timeScale is zero. Each frame it
            // closes the default UI again, hides all HUD and verifies notifications, so nothing
            // opened during the fade stays up. A 2-second fader at 60 fps runs about 120 passes.
            while (forceSleepFaderTime > 0)
            {
                RootUI root = UIManager.GetRootUI("DefaultUI");
                if (root)
                {
                    root.Close();
                }

                HUDVisibilityController.Reset(false);
                HUDVisibilityController.Hide(HUDType.All);

                NotificationCenter.VerifyAll();

                forceSleepFaderTime -= UnityEngine.Time.unscaledDeltaTime;
                yield return null;
            }

            yield return new WaitForSecondsRealtime(0.25f); // 강제 수면 플레이 전에 0.25초 대기

            // 벽 클라이밍이 실행되어있다면 강제로 끄기
            if (_player.TryGetComponent(out NewWallClimber newWallClimber))
            {
                // Any wall climb is ended before the player's animator is switched back on.
                newWallClimber.ClimbingEnd();
            }

            _playerAnimator.enabled = true;

            if (_player.TryGetComponent(out EntityVFXController vfxController))
            {
                // This tweens from the player's current offset height to 3 over one real second,
                // and every step is written into the dummy's renderers. It is not awaited, so it
                // runs alongside the one-second dummy move below.
                DOVirtual.Float(
                    vfxController.OffsetHeight,
                    3,
                    1,
                    (value) => UpdateDummyShaderProperties(vfxController, value)
                    )
                    .SetUpdate(true)
                    .SetEase(Ease.InOutQuad);
            }

            // The move uses unscaled time, since SetUpdate(true) ignores the frozen timeScale. The
            // coroutine waits for the move to complete.
            yield return _playerDummyAnimator.transform.DOMove(center - offset, 1)
                .SetUpdate(true)
                .SetEase(Ease.InOutQuad)
                .WaitForCompletion();

            yield return new WaitForSecondsRealtime(0.25f); // 0.25초 멈추기

            // 시선 방향 갱신하기
            if (_playerAnimator.GetFloat("Look X") > 0)
            {
                _playerDummyAnimator.transform.localScale = new Vector3(-1, 1, 1);
            }

            // 복제된 애니메이션 플레이 시작
            _playerDummyAnimator.speed = 1;
            // Speed goes back to 1 from the 0 set when cloning. The real-time wait of one clip
            // length holds fade-out until the clip has played once.
            _playerDummyAnimator.Play(_forceSleepAnimation.name);
            yield return new WaitForSecondsRealtime(_forceSleepAnimation.length);
        }

        /// <summary>
        /// 플레이어 실루엣에 마우스 커서 그림자를 출력하는 셰이더의 담당하는 파라미터 업데이트
        /// </summary>
        private void UpdateDummyShaderProperties(EntityVFXController playerVFXController, float easingValue)
        {
            // The method returns early when the dummy has been released or no renderer matched,
            // because tween callbacks can still arrive then.
            if (_playerDummyEntityVFXRenderers == null || _playerDummyEntityVFXRenderers.Length == 0)
            {
                return;
            }

            if (_dummyMaterialPropertyBlock == null)
            {
                _dummyMaterialPropertyBlock = new MaterialPropertyBlock();
            }

            foreach (SpriteRenderer renderer in _playerDummyEntityVFXRenderers)
            {
                if (renderer)
                {
                    renderer.GetPropertyBlock(_dummyMaterialPropertyBlock);

                    // The player controller's Offset is placed through the dummy's transform, so
                    // the effect centre follows the dummy as it moves.
                    Vector3 center = _playerDummyAnimator.transform.TransformPoint(playerVFXController.Offset);

                    _dummyMaterialPropertyBlock.SetVector("_WorldCenter", center);
                    _dummyMaterialPropertyBlock.SetFloat("_OffsetHeight", easingValue);

                    renderer.SetPropertyBlock(_dummyMaterialPropertyBlock);
                }
            }
        }

        private Animator ClonePlayerVisualDummy()
        {
            int uiLayer = LayerMask.NameToLayer("UI");

            GameObject dummyRoot = new GameObject("Ellie dummy");
            dummyRoot.layer = uiLayer;

            SpriteRenderer[] renderers = _player.GetComponentsInChildren<SpriteRenderer>();
            MaterialPropertyBlock propertyBlock = new MaterialPropertyBlock();

            foreach (SpriteRenderer player in renderers)
            {
                // Only renderers that are direct children of the player are copied. Deeper
                // renderers, and any renderer on the player root itself, are skipped.
                if (player.transform.parent != _player.transform)
                {
                    continue;
                }

                GameObject newOne = new GameObject(player.name);
                newOne.layer = uiLayer;
                SpriteRenderer copy = newOne.AddComponent<SpriteRenderer>();
                copy.transform.SetParent(dummyRoot.transform);

                // 렌더러 위치 및 회전 등을 플레이어와 동기화
                copy.transform.localPosition = player.transform.localPosition;
                copy.transform.localRotation = player.transform.localRotation;
                copy.transform.localScale = player.transform.localScale;

                // 스프라이트 렌더러 정렬 및 머티리얼 세팅
                copy.sprite = player.sprite;
                copy.sortingLayerID = player.sortingLayerID;
                copy.sortingOrder = player.sortingOrder;

                Material sharedMaterial = player.sharedMaterial;
                // With no material the copy gets none. An entity shader other than the Light
                // variant is swapped for the unlit material, and anything else shares the player's
                // material.
                if (!sharedMaterial)
                {
                    copy.sharedMaterial = null;
                }
                else if (sharedMaterial.shader.name.Contains("EEVFX EntityShader") && !sharedMaterial.shader.name.Contains("EEVFX EntityShader Light"))
                {
                    // EVFX 머티리얼이라면 애니메이션이 출력될 수 있게 EntityShader Default로 변경
                    copy.sharedMaterial = _entityVFXUnlitShader;
                }
                else
                {
                    copy.sharedMaterial = player.sharedMaterial;
                }

                // 셰이더 인스턴스가 같더라도 값만 따로 설정할 수 있음
                player.GetPropertyBlock(propertyBlock);
                // Copying the property block keeps each renderer's own values even when materials
                // are shared.
                copy.SetPropertyBlock(propertyBlock);
            }

            // x와 y 회전, 크기를 초기화하고 플레이어의 Z 회전으로 덮어씀
            dummyRoot.transform.SetParent(_player.transform, false);
            // Parenting to the player with false resets the local transform, and unparenting keeps
            // the world pose. The root therefore ends at the player's world position, rotation and
            // scale.
            dummyRoot.transform.SetParent(null);

            // SortingGroup 컴포넌트를 부착하여 하위 오브젝트가 모두 동일한 sorting order를 가지게 만듦
            SortingGroup sortingGroup = dummyRoot.AddComponent<SortingGroup>();
            // The SortingGroup sorts all copied renderers together on the UI layer, above the
            // fader.
            sortingGroup.sortingLayerName = "UI";
            sortingGroup.sortingOrder = _ellieDummySortingOrder;

            Animator dummyAnimator = dummyRoot.AddComponent<Animator>();
            Animator playerAnimator = _playerAnimator;

            // The dummy shares the player's controller. The loop copies float, int and bool
            // values, and triggers fall to default and are skipped.
            dummyAnimator.runtimeAnimatorController = playerAnimator.runtimeAnimatorController;

            // 애니메이터 파라미터까지 복제
            foreach (AnimatorControllerParameter parameter in playerAnimator.parameters)
            {
                switch (parameter.type)
                {
                    case AnimatorControllerParameterType.Float:
                        dummyAnimator.SetFloat(parameter.name, playerAnimator.GetFloat(parameter.name));
                        break;
                    case AnimatorControllerParameterType.Int:
                        dummyAnimator.SetInteger(parameter.name, playerAnimator.GetInteger(parameter.name));
                        break;
                    case AnimatorControllerParameterType.Bool:
                        dummyAnimator.SetBool(parameter.name, playerAnimator.GetBool(parameter.name));
                        break;
                    default:
                        continue;
                }
            }

            // 플레이 상태를 유지한 채로 애니메이션을 정지
            AnimatorStateInfo info = playerAnimator.GetCurrentAnimatorStateInfo(0);
            // The dummy starts in the player's current layer-0 state at the same normalized time.
            // Speed 0 holds that frame, and unscaled update mode lets the dummy play later while
            // timeScale is zero.
            dummyAnimator.Play(info.fullPathHash, 0, info.normalizedTime);
            dummyAnimator.speed = 0;
            dummyAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;

            return dummyAnimator;
        }

        /// <summary>
        /// [외부 필요] 기상 시 캐릭터를 올바른 위치로 보냅니다
        /// </summary>
        /// <param name="player">조작하는 플레이어 오브젝트</param>
        /// <param name="isForceSleep">강제로 잠들었는지 수면의 여부</param>
        public void MoveCharacterToAwakePosition(GameObject player, bool isForceSleep)
        {
            Transform playerTransform = player.transform;

            if (isForceSleep)
            {
                // Only forced sleeps move the player, to the labelled position with z set to 0.
                // Both kinds snap the follow camera to the player with identity rotation.
                Vector3 awakePosition = PositionUtility.GetPositionForLabel(AwakenPositionTag);
                awakePosition.z = 0;
                playerTransform.position = awakePosition;
            }

            // 플레이어 카메라 강제 업데이트
            CameraManager.Instance.PlayerFollowCamera.ForceCameraPosition(playerTransform.position, Quaternion.identity);
        }

        /// <summary>
        /// 이벤트 신호 전송: 나 EventNotifier와 Messager 둘한테 보냄
        /// </summary>
        private void SendEvent(string eventName)
        {
            _eventNotifier.Notify(eventName);
            Messager.Send(eventName, gameObject);
        }

        private IEnumerator AutoSaveWhileSleep()
        {
            // Sleep 관련 정보 저장
            _sleepDataSaver.IsSleepFlag = true;
            // IsSleepFlag is true in the sleep data during the session save and false afterwards.
            // StopSleep is copied into the data both times.
            _sleepDataSaver.SleepStopFlag = StopSleep;
            _sleepDataSaver.Save();

            // 세이브 파일과 세이브 파일의 이름은 동일해야한다
            string filePath = SaveFileNameCreator.GetFullSaveFilePathAsNew();
            CurrentGameSessionSaver currentGameSessionSaver = Manager.Get<CurrentGameSessionSaver>();

            // SaveSession returns its coroutine through the out parameter. Yielding on it holds
            // the fade-in until the session save has finished.
            currentGameSessionSaver.SaveSession(filePath, out Coroutine saveCoroutine);

            yield return saveCoroutine;

            _sleepDataSaver.IsSleepFlag = false;
            _sleepDataSaver.SleepStopFlag = StopSleep;
            _sleepDataSaver.Save();
        }

        /// <summary>
        /// 수면 방식, 플레이 시간, 보유 재화를 로그로 기록
        /// </summary>
        private void WriteSleepLog()
        {
            TimeSpan playTime = GameLoader.GetTimespanFromGameLoadedTime(null);

            List<Log_Save.CurrentProperty> currentProperties = new List<Log_Save.CurrentProperty>
            {
                new Log_Save.CurrentProperty("Gold", InventoryUtility.GetMoney()),
                new Log_Save.CurrentProperty("LunaCoin", InventoryUtility.GetWitchMoney()),
                new Log_Save.CurrentProperty("Ritoring", InventoryUtility.GetRitoringMoney())
            };

            // This runs before _isForceSleep is cleared, so the label matches this sleep. Play
            // time is cut to whole seconds: 3725.9 seconds is logged as 3725.
            LogManager.Write(new Log_Save(true, _isForceSleep ? "ForceSleep" : "ManualSleep", (int)playTime.TotalSeconds, currentProperties, null, null));
        }
    }
}
