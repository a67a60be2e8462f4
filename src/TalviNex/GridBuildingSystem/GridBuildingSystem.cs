/*
 * Drives entering and leaving grid building mode. Activate checks the grid references, initializes
 * the cursor and starts EnterBuildMode. Deactivate lowers the virtual camera priority, starts
 * ExitBuildMode and logs the session times. Both coroutines bracket their work with
 * PauseController calls and screen fades, and they swap the player object, HUD, build UI, key
 * guide, input controller and input action map while the screen is dark. _isActivated stops a
 * repeated Activate or Deactivate from starting a second transition. A static hook also releases
 * PropDatabase's addressable caches whenever a level exit completes.
 */
using System;
using System.Collections;
using Cinemachine;
using TalviNex;
using TalviNex.Core.Animation;
using TalviNex.GridBuildingSystem;
using TalviNex.Utility.Attribute;
using TalviNex.VisualControl;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.GridBuildingSystem
{
    public class GridBuildingSystem : MonoBehaviour
    {
        [SerializeField] public string EnterObjectAnimationName = "Operate";
        [SerializeField] private GameObject _visual; // 꾸미기 UI
        [SerializeField] private CinemachineVirtualCamera _cinemachineVirtualCamera;
        [SerializeField] private CinemachineBlenderSettings _buildModeBlenderSettings;
        [SerializeField] private GameObject _buildModeKeyGuide;
        [SerializeField] private float _waitAcessTime = 0.3f;
        [SerializeField] private float _fadeDuration = 0.5f;
        [SerializeField] private GameObject _inputController;
        
        [SerializeField] private UnityEvent _onEnterBuildMode = new UnityEvent();
        [SerializeField] private UnityEvent _onExitBuildMode = new UnityEvent();

        /// <summary>
        /// Activate sets Player from PlayerCharacterFinder. This class never assigns the other
        /// three ReadOnly fields, so they must be set before Activate, because both coroutines use
        /// them directly.
        /// </summary>
        [ReadOnly] public GameObject Player;
        [ReadOnly] public Animator EnterObjectAnimator;
        [ReadOnly] public ProgressiveSwitcher EnterObjectLight;
        [ReadOnly] public GameObject EnterInteractionGuide;
        
        [SerializeField] private Grid _grid;
        [SerializeField] private GridSpace _gridSpace;
        [SerializeField] private GridCursor _gridCursor;
        
        private CinemachineBrain _cinemachineBrain;

        private bool _isActivated;

        private PauseResumeExecuteInfo _pauseResumeExecuteInfo;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void InitializeEventRegister()
        {
            // Removing the handler before adding it keeps exactly one subscription, even if this
            // method runs more than once.
            GameLevelTransistor.OnExitGameLevelCompleted -= UnloadAddressableAssets;
            GameLevelTransistor.OnExitGameLevelCompleted += UnloadAddressableAssets;
        }

        /// <summary>
        /// Both arguments are ignored, so every completed level exit releases all cached
        /// addressable prop assets.
        /// </summary>
        private static void UnloadAddressableAssets(string scene, GameObject transferTarget)
        {
            PropDatabase.ReleaseAllAddressableCaches();
        }

        private void Start()
        {
            // Camera.main must exist and carry a CinemachineBrain, because both coroutines write
            // its custom blends; Start must also have run before Activate, since it creates the
            // pause info the coroutines pass to PauseController.
            _cinemachineBrain = Camera.main.GetComponent<CinemachineBrain>();
            _buildModeKeyGuide.SetActive(false);
            _pauseResumeExecuteInfo = new PauseResumeExecuteInfo(this);
        }

        /// <summary>
        /// Validates the three serialized references before handing grid and space to the cursor,
        /// so a missing inspector assignment fails here with a descriptive exception.
        /// </summary>
        public void Initialize()
        {
            void ThrowExceptions()
            {
                if (_grid == null)
                {
                    throw new NullReferenceException("[꾸미기] gridGrid가 null입니다. null이 아닌 실제 값을 할당하세요.");
                }
                if (_gridSpace == null)
                {
                    throw new NullReferenceException("[꾸미기] gridSpace가 null입니다. null이 아닌 실제 값을 할당하세요.");
                }
                if (_gridCursor == null)
                {
                    throw new NullReferenceException("[꾸미기] gridCursor null입니다. null이 아닌 실제 값을 할당하세요.");
                }
            }
            
            ThrowExceptions();
            
            _gridCursor.Initialize(_grid, _gridSpace);
        }

        private DateTime _enteredTime;
        
        public void Activate()
        {
            // This runs before the _isActivated guard, so every call rechecks the references,
            // reinitializes the cursor and resets the entry time, even while build mode is already
            // active.
            Initialize();

            _enteredTime = DateTime.Now;
                
            if (_isActivated)
            {
                return;
            }
            
            Player = PlayerCharacterFinder.GameObject;

            StartCoroutine(EnterBuildMode(Player));

            _isActivated = true;
        }


        public void Deactivate()
        {
            if (!_isActivated)
            {
                return;
            }
            
            // Priority 0 takes the build camera back below the value 20 that EnterBuildMode gave
            // it, so the brain blends away from it.
            _cinemachineVirtualCamera.Priority = 0;
            StartCoroutine(ExitBuildMode(Player));
            _isActivated = false;

            WriteLog();

            return;

            void WriteLog()
            {
                var exitTime = DateTime.Now;
                LogManager.Write(new Log_UseBuildingSystem(
                    (_enteredTime - exitTime).ToString(@"hh\:mm\:ss"), 
                    _enteredTime.ToString(), 
                    exitTime.ToString()));
            }
        }
        
        private IEnumerator EnterBuildMode(GameObject player)
        {
            // The Cutscene pause taken here stays in place through build mode and is released only
            // at the end of ExitBuildMode. The Resume(Event) at the end of this method pairs with
            // the Event pause that ExitBuildMode takes.
            PauseController.Pause(PauseType.Cutscene, _pauseResumeExecuteInfo);
     
            EnterObjectAnimator.Play(EnterObjectAnimationName);
            yield return EnterObjectAnimator.WaitForCompletion(EnterObjectAnimationName);
            EnterObjectLight.TurnOnLightImmediately();
                        
            // The custom blends are set before the priority change, so the blend to the build
            // camera uses them; ExitBuildMode clears them again.
            _cinemachineBrain.m_CustomBlends = _buildModeBlenderSettings;
            _cinemachineVirtualCamera.Priority = 20;
            yield return ScreenTransition.FadeOutCoroutine(_fadeDuration);
            
            _onEnterBuildMode?.Invoke();

            // From here to the fade-in the screen is faded out, which hides the swap from the
            // player to the build UI.
            player.SetActive(false);
            _gridCursor.UpdateCursorVisual();
            _visual.SetActive(true);
            _buildModeKeyGuide.SetActive(true);
            EnterInteractionGuide.SetActive(false);
            _inputController.SetActive(true);
            
            HUDVisibilityController.Hide(HUDType.All);
        
            // The action map switches only after this delay, so build-mode input is not live
            // during the first part of the dark screen.
            yield return new WaitForSeconds(_waitAcessTime);
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing.GridBuilding");

            yield return ScreenTransition.FadeInCoroutine(_fadeDuration);
            
            PauseController.Resume(PauseType.Event, _pauseResumeExecuteInfo);
        }

        private IEnumerator ExitBuildMode(GameObject player)
        {
            PauseController.Pause(PauseType.Event, _pauseResumeExecuteInfo);
            // Input returns to the previous action map before the fade, so build-mode input stops
            // as soon as the exit begins.
            GameInputManager.SwitchCurrentActionMapToPreviousActionMapInContainer();
            yield return ScreenTransition.FadeOutCoroutine(_fadeDuration);

            _onExitBuildMode?.Invoke();

            player.SetActive(true);
            HUDVisibilityController.Show(HUDType.All);
            _visual.SetActive(false);
            _buildModeKeyGuide.SetActive(false);
            _inputController.SetActive(false);
            _cinemachineBrain.m_CustomBlends = null;
        
            yield return new WaitForSeconds(_waitAcessTime);
            
            yield return ScreenTransition.FadeInCoroutine(_fadeDuration);
            EnterObjectLight.TurnOff();
            EnterInteractionGuide.SetActive(true);
            
            PauseController.Resume(PauseType.Cutscene, _pauseResumeExecuteInfo);
        }
    }
}
