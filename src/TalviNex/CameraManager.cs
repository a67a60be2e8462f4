/*
 * Keeps one persistent camera rig made of a main camera, a pixel-perfect camera, a Cinemachine
 * brain, a player-follow virtual camera and a UI camera. Update watches the main camera's pixel
 * size and, when it changes, restarts a coroutine that waits two frames, copies the main viewport
 * onto the UI camera, publishes the static resolution values and raises OnResolutionChanged, then
 * rechecks for 100 more frames. When a level entry completes for a Player-tagged traveler, it
 * snaps the follow camera onto the player with lookahead zeroed, eases lookahead back in and
 * reapplies the scene's blend settings.
 */
using System.Collections;
using Cinemachine;
using DG.Tweening;
using TalviNex;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.Rendering.Universal;
using PixelPerfectCamera = UnityEngine.Experimental.Rendering.Universal.PixelPerfectCamera;

namespace TalviNex {
	public class CameraManager : MonoBehaviour {
		private static CameraManager _instance;
		/// <summary>
		/// Set in OnApplicationQuit so that Instance returns null instead of spawning a new rig
		/// while the application tears down.
		/// </summary>
		private static bool          _isShuttingDown;

		[SerializeField] private UnityEngine.Camera _mainCamera;
		[SerializeField] private PixelPerfectCamera _pixelPerfectCamera;
		[SerializeField] private CinemachineBrain   _cinemachineBrain;

		[SerializeField] private CinemachineVirtualCamera  _playerFollowCamera;
		[SerializeField] private CinemachineFramingTransposer _playerFollowCameraTransposer;

		[SerializeField] private UnityEngine.Camera _uiCamera;

		private Vector2Int _previousScreenSize                = Vector2Int.zero;

		public Vector2Int PreviousScreenSize { get => _previousScreenSize; set => _previousScreenSize = value; }

		private readonly WaitForEndOfFrame _waitForEndOfFrame                 = new();

		public static Rect     CurrentViewPortRect { get; private set; }
		public static Vector2Int CurrentResolution  { get; private set; }
		public static Vector2Int ReferenceResolution { get; private set; }

		/// <summary>
		/// Lazily instantiates the "CameraManager" prefab from Resources when no instance is
		/// registered. The new object's Awake registers itself before the assignment here, so both
		/// point at the same component.
		/// </summary>
		public static CameraManager Instance {
			get {
				if ( _isShuttingDown ) {
					return null;
				}

				if ( _instance == null ) {
					_instance = Instantiate(Resources.Load<GameObject>("CameraManager")).GetComponent<CameraManager>();
				}

				return _instance;
			}
		}

		public static event ResolutionChangedEvent OnResolutionChanged;

		/// <summary>
		/// Runs at SubsystemRegistration so that the instance, the quit flag and event subscribers
		/// from an earlier play session do not carry into the next one.
		/// </summary>
		[RuntimeInitializeOnLoadMethod( RuntimeInitializeLoadType.SubsystemRegistration )]
		private static void ResetStatics() {
			_instance  = null;
			_isShuttingDown = false;
			OnResolutionChanged  = null;
		}

		private void OnApplicationQuit() => _isShuttingDown = true;

		/// <summary>
		/// Only the registered instance clears the static, so destroying a duplicate in Awake
		/// leaves the live rig in place.
		/// </summary>
		private void OnDestroy() {
			if ( _instance == this ) {
				_instance = null;
			}
		}

		#region Behaviour 함수
		/// <summary>
		/// The first instance claims the singleton and every later copy destroys itself,
		/// immediately when not playing. Detaching from the parent is required because
		/// DontDestroyOnLoad only applies to root objects.
		/// </summary>
		private void Awake() {
			if ( _instance == null ) {
				_instance = this;
			} else if ( _instance != null && _instance != this ) {
				if ( Application.isPlaying == false ) {
					DestroyImmediate(gameObject);
				} else {
					Destroy(gameObject);
				}

				return;
			}

			transform.SetParent(null);
			DontDestroyOnLoad(gameObject);
		}

		private void Start() => Refresh();

		/// <summary>
		/// PreviousScreenSize starts at zero, so the first Update always triggers a refresh. After
		/// that, a resize such as 1920x1080 to 1280x720 triggers one refresh and stores the new
		/// size.
		/// </summary>
		private void Update() {
			// 해상도가 달라졌을 시 UI 카메라 Viewport 변경 적용
			if ( PreviousScreenSize.x != _mainCamera.pixelWidth ||
			     PreviousScreenSize.y != _mainCamera.pixelHeight ) {
				RefreshUIRect();

				PreviousScreenSize = new Vector2Int(_mainCamera.pixelWidth, _mainCamera.pixelHeight);
			}
		}

		private void OnEnable() {
			GameLevelTransistor.OnEnterGameLevelCompleted += FixCameraSettingByScene;
		}

		private void OnDisable() {
			GameLevelTransistor.OnEnterGameLevelCompleted -= FixCameraSettingByScene;
		}
		#endregion

		#region private 함수
		/// <summary>
		/// Only reacts when the traveler carries the Player tag. The PlayerFollowCamera getter is
		/// read first, which also fills the field that PlayerFollowCameraTransposer depends on.
		/// </summary>
		private void FixCameraSettingByScene(string scene, GameObject traveler) {
			if ( traveler.CompareTag("Player") ) {
				if ( PlayerFollowCamera ) {
					// Scene 전환 후 Lookahead 를 변경되지 않게 임시 조치
					Debug.Log("[카메라_위치_변경] 카메라의 위치를 플레이어 위치로 변경했습니다.");
					PlayerFollowCamera.ForceCameraPosition(traveler.transform.position, Quaternion.identity);

					#region Hard Cut
					float lookaheadTimeCache      = PlayerFollowCameraTransposer.m_LookaheadTime;       // store the original lookahead value
					float lookaheadSmoothingCache = PlayerFollowCameraTransposer.m_LookaheadSmoothing;

					// Lookahead is zeroed instantly so that the disable/enable toggle produces a
					// hard cut to the forced position. The restore calls that follow use the
					// default 1-second ease, ramping from 0 back up to the cached values.
					SetLookaheadTime(0f, duration: 0f);     // change to the new settings
					SetLookaheadSmoothing(0f, duration: 0f);

					PlayerFollowCamera.enabled = false;            // make it cut by turning it off and on again
					PlayerFollowCamera.enabled = true;

					SetLookaheadTime(lookaheadTimeCache);         // revert to original settings
					SetLookaheadSmoothing(lookaheadSmoothingCache);
					#endregion
				}
				
				// Scene 전환 시 블렌딩 시간 정보가 바뀌므로, 이를 다시 설정
				if ( CinemachineBrain ) {
					// Drops any blend still in progress, then applies the blend settings for the
					// entered scene.
					CinemachineExtension.CancelCurrentCameraBlend(CinemachineBrain);
					CinemachineExtension.SetBlenderSettingAsScene(CinemachineBrain, scene);
				}
			}
		}
		#endregion
		
		#region public 프로퍼티
		/// <summary>
		/// Each component getter falls back to a lookup when the serialized reference is empty. If
		/// the lookup throws, the error is logged and the value is returned as is.
		/// </summary>
		public UnityEngine.Camera MainCamera {
			get {
				try {
					if ( _mainCamera == null ) {
						_mainCamera = GetComponent<UnityEngine.Camera>();
					}
				} catch {
					Debug.LogError("[카메라] 메인 카메라가 없습니다!");
				}
				return _mainCamera;
			}
		}
		public PixelPerfectCamera PixelPerfectCamera {
			get {
				try {
					if ( _pixelPerfectCamera == null ) {
						_pixelPerfectCamera = GetComponent<PixelPerfectCamera>();
					}
				} catch  {
					Debug.LogError("[카메라] 픽셀 퍼펙트 카메라가 없습니다!");
				}

				return _pixelPerfectCamera;
			}
		}
		public CinemachineBrain CinemachineBrain {
			get {
				try {
					if ( _cinemachineBrain == null ) {
						_cinemachineBrain = GetComponent<CinemachineBrain>();
					}
				} catch  {
					Debug.LogError("[카메라] 메인 카메라가 없습니다!");
				}
	
				return _cinemachineBrain;
			}
		}
		public CinemachineVirtualCamera PlayerFollowCamera {
			get {
				try {
					if ( _playerFollowCamera == null ) {
						// If no object named "MainFollowVCam" exists, Find returns null and
						// GetComponent throws. The catch below logs a warning and the getter
						// returns null.
						_playerFollowCamera = GameObject.Find("MainFollowVCam").GetComponent<CinemachineVirtualCamera>();
					}
				} catch  {
					Debug.LogWarning("[카메라] MainFollowVCam이 없습니다!");
				}
	
				return _playerFollowCamera;
			}
		}
		public CinemachineFramingTransposer PlayerFollowCameraTransposer {
			get {
				// Reads the field rather than the PlayerFollowCamera property, so it returns null
				// until that reference is serialized or filled by the property.
				if ( !_playerFollowCamera ) {
					return null;
				}
	
				if ( !_playerFollowCameraTransposer ) {
					_playerFollowCameraTransposer = _playerFollowCamera.GetCinemachineComponent<CinemachineFramingTransposer>();
				}
	
				return _playerFollowCameraTransposer;
			}
		}
		public UnityEngine.Camera UICamera {
			get {
				try {
					if ( _uiCamera == null ) {
						// Falls back to the first child of this object.
						_uiCamera = transform.GetChild(0).GetComponent<UnityEngine.Camera>();
					}
				} catch  {
					Debug.LogWarning("[카메라] 메인 카메라가 없습니다!");
				}
	
				return _uiCamera;
			}
		}
		#endregion

		#region public 함수
		public static void SetPositionToDefault() => Instance.transform.position = new Vector3(0.0f, 0.0f, -1.0f);

		public void Refresh() => StartCoroutine( RefreshInternal() );

		public static void FixCamera() {
			// Uses the static field directly, so it never creates a rig. It does nothing when no
			// rig or follow camera exists yet.
			if ( !_instance || !_instance._playerFollowCamera ) {
				return;
			}

			// Clearing Follow makes the virtual camera stop tracking and hold its current framing.
			_instance._playerFollowCamera.Follow = null;
		}

		public static void UnfixCamera() {
			if ( !_instance || !_instance._playerFollowCamera ) {
				return;
			}

			_instance._playerFollowCamera.Follow = PlayerCharacterFinder.GameObject.transform;
		}

		/// <summary>
		/// Negative targets are clamped to 0. A duration of 0 or less assigns the value at once.
		/// Otherwise any running tween is killed and a new one rises from 0, not from the current
		/// value, to the target with InOutQuad easing. For example, time 0.5 with duration 1 goes
		/// through 0, about 0.25 at halfway and 0.5 at the end.
		/// </summary>
		public void SetLookaheadTime(float time, float duration = 1f) {
			time = Mathf.Max(time, 0f);
			
			if ( !PlayerFollowCameraTransposer ) {
				return;
			}

			if ( duration <= 0f ) {
				PlayerFollowCameraTransposer.m_LookaheadTime = time;
				return;
			}

			_lookaheadTimeTweener?.Kill();
			_lookaheadTimeTweener = DOVirtual
				.Float(0f, time, duration, (y) => {
					// Checked on every tween step, because the transposer may be gone before the
					// tween finishes.
					if ( PlayerFollowCameraTransposer ) {
						PlayerFollowCameraTransposer.m_LookaheadTime = y;
					}
				})
				.SetEase(Ease.InOutQuad);
		}
		
		/// <summary>
		/// Follows the same clamping, instant-set and tween-from-zero rules as SetLookaheadTime.
		/// </summary>
		public void SetLookaheadSmoothing(float value, float duration = 1f) {
			value = Mathf.Max(value, 0f);
			
			if ( !PlayerFollowCameraTransposer ) {
				return;
			}

			if ( duration <= 0f ) {
				PlayerFollowCameraTransposer.m_LookaheadSmoothing = value;
				return;
			}

			_lookaheadSmoothingTweener?.Kill();
			_lookaheadSmoothingTweener = DOVirtual
				.Float(0f, value, duration, (y) => {
					if ( PlayerFollowCameraTransposer ) {
						PlayerFollowCameraTransposer.m_LookaheadSmoothing = y;
					}
				})
				.SetEase(Ease.InOutQuad);
		}

		private Tweener _lookaheadTimeTweener;
		private Tweener _lookaheadSmoothingTweener;
		#endregion

		#region UI Viewport 위치 조정 (Coroutine) + 코루틴 정보
		private Coroutine _refreshUIRectRoutine;

		/// <summary>
		/// Stops any refresh already in progress, so only one tracked refresh loop runs at a time.
		/// </summary>
		public void RefreshUIRect() {
			if ( _refreshUIRectRoutine != null ) {
				StopCoroutine(_refreshUIRectRoutine);
			}

			_refreshUIRectRoutine = StartCoroutine( RefreshUIRectInternal() );
		}

		/// <summary>
		/// After the initial recalculation, the loop compares cached and live values once per frame
		/// for 100 frames and recalculates on any mismatch, then clears the stored handle.
		/// </summary>
		private IEnumerator RefreshUIRectInternal() {
			yield return _waitForEndOfFrame; // 렌더링이 완료된 뒤에 Viewport 를 계산해야하기 때문에, 기다림.
			yield return _waitForEndOfFrame; // 한 번은 안기다리는거 같아서, 2화면 기다림.
			
			_recalculateUIResolutionAndRect();
			
			// 에디터의 경우 렉 걸렸을 때 해상도를 제대로 못 불러와서 이를 대비하여 Frame Count 만큼 해상도를 재계산
			int failSafeFrameCount = 100;
			while ( failSafeFrameCount > 0 ) {
				if (_checkIfResolutionIsChanged()) {
					Debug.Log("[CameraManager] 해상도 다시 계산됨 감지");
					_recalculateUIResolutionAndRect();
				}
				
				failSafeFrameCount--;
				yield return _waitForEndOfFrame;
			}

			_refreshUIRectRoutine = null;
			yield break;
		}

		/// <summary>
		/// Hides the UI camera for one frame and shows it again, then runs the rect refresh inline
		/// as part of this same coroutine.
		/// </summary>
		private IEnumerator RefreshInternal() {
			yield return new WaitForEndOfFrame();
			
			_uiCamera.gameObject.SetActive(false);
			yield return new WaitForEndOfFrame();
			
			_uiCamera.gameObject.SetActive(true);
			yield return RefreshUIRectInternal();
		}
		#endregion

		#region private 함수
		/// <summary>
		/// Captures the main camera's viewport rect and pixel size together with the pixel-perfect
		/// reference resolution. It applies the rect to the UI camera and resets the UI camera's
		/// local position, then passes all three values to subscribers.
		/// </summary>
		private void _recalculateUIResolutionAndRect() {
			CurrentViewPortRect = _mainCamera.rect;
			
			CurrentResolution           = new Vector2Int(_mainCamera.pixelWidth, _mainCamera.pixelHeight);
			ReferenceResolution         = new Vector2Int(_pixelPerfectCamera.refResolutionX, _pixelPerfectCamera.refResolutionY);
			
			_uiCamera.rect                                     = CurrentViewPortRect;
			_uiCamera.transform.localPosition                  = Vector3.zero;
			
			OnResolutionChanged?.Invoke(CurrentViewPortRect, CurrentResolution, ReferenceResolution);
			
			Debug.Log("[CameraManager] 해상도 변경됨 : " + $"{CurrentResolution.x}:{CurrentResolution.y} | " + $"{ReferenceResolution.x}:{ReferenceResolution.y}");
		}

		/// <summary> 상수 해상도와의 차이가 있는지, 또는 재 계산을 해야하는지 확인 </summary>
		private bool _checkIfResolutionIsChanged() {
			bool isResolutionChanged
				= CurrentResolution.x   != _mainCamera.pixelWidth || 
				  CurrentResolution.y   != _mainCamera.pixelHeight ||
				  ReferenceResolution.x != _pixelPerfectCamera.refResolutionX ||
				  ReferenceResolution.y != _pixelPerfectCamera.refResolutionY;
				  
			return isResolutionChanged;
		}
		#endregion
	}
}
