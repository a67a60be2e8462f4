/*
 * Base for game loaders; each subclass runs StartLoading, its scene loads and EndLoading in one
 * coroutine. StartLoading raises the start hooks and pauses for loading. It then resets dialogue,
 * inventory, save caches and in-game logs, fades out, swaps everything for the Loading scene and
 * fades back in. The scene loaders add Gameplay, Storyline and Tutorial additively, and each load
 * counts toward a goal of three that drives the load percentage. EndLoading fades out, unloads the
 * Loading scene, fades in, resumes the game, clears the loading flag and stamps the load-end time.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Threading;
using GameplayIngredients;
using Opsive.UltimateInventorySystem.Core;
using PixelCrushers.DialogueSystem;
using TalviNex.Save;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex
{
    /// <summary>
    /// 씬을 불러오고 관련 콜백을 설정하고 불러오기를 시작하는 책임을 지는 공통 로직을 수행하는 부모 클래스
    /// </summary>
    public abstract class GameLoader : Manager
    {
        /// <summary>
        /// Set in StartLoading and cleared in EndLoading; it is static, so it is shared by every
        /// loader instance.
        /// </summary>
        static bool _isLoading;

        public static bool IsLoading => _isLoading;

        #region 전체 로딩 프로세스 Action

        public static event Action OnStartLoading;
        public static event Action OnBeforeSceneLoading;
        public static event Action OnAfterSceneLoading;
        public static event Action OnEndLoading;

        #endregion

        protected Action _onCompleteLoadingCallback;

        #region 로드한 씬, 로드해야하는 씬 추적

        /// <summary>
        /// Progress counters: each scene loader adds one to the current count, and StartLoading
        /// resets the goal to three, so after Gameplay and Storyline the percentage is 2/3, about
        /// 0.67.
        /// </summary>
        static int _loadGoalSceneNumber;
        static int _currentLoadedSceneNumber;

        static DateTime _gameLoadEndedTime;
        
        // 게임 로드가 끝난 이후 경과된 시간을 알 수 있습니다. 인자로 DateTime를 넘기지 않으면, 일시정지 된 시간도 포함됩니다.
        public static TimeSpan GetTimespanFromGameLoadedTime(DateTime? currentTime = null)
            => currentTime.HasValue
                ? currentTime.Value - _gameLoadEndedTime
                : DateTime.UtcNow - _gameLoadEndedTime;

        /// <summary>
        /// 씬 로딩이 얼마나 진행 되었는지, 0 ~ 1로 표시. 0 : 로딩 시작 전 (LoadingStart 액션 직후) 1 : 로딩 완료 상태
        /// </summary>
        public static float CurrentSceneLoadedPercentage =>
            Mathf.Clamp((float)_currentLoadedSceneNumber / _loadGoalSceneNumber, 0f, 1f);

        #endregion

        #region PauseController와 관련된 변수

        /// <summary>
        /// Identifies this loader to PauseController in its Pause and Resume calls; it is created
        /// once at startup.
        /// </summary>
        static PauseResumeExecuteInfo _pauseResumeExecuteInfo;

        #endregion

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        static void InitializeAllActions()
        {
            OnStartLoading = null;
            OnBeforeSceneLoading = null;
            OnAfterSceneLoading = null;
            OnEndLoading = null;
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        static void LocaleSetting()
        {
            _pauseResumeExecuteInfo = new PauseResumeExecuteInfo("GameLoader");
        }

        void Awake()
        {
            StartCoroutine(SetCurrentCulturesAsync());
        }

        private IEnumerator SetCurrentCulturesAsync()
        {
            // Waits half a second of real time, so a paused time scale doesn't delay it, before
            // forcing the main thread's cultures to en-US.
            yield return new WaitForSecondsRealtime(0.5f);
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            Debug.Log("[GameLoader] 메인 스레드의 CurrentCulture, CurrentUICulture를 en-US로 지정함.");
        }

        void InitializeLoadGoal()
        {
            _loadGoalSceneNumber = 3; // 하드코딩
            _currentLoadedSceneNumber = 0;
        }

        protected IEnumerator StartLoading()
        {
            // OnStartLoading fires before the goal is reset, so its handlers still see the
            // previous load's counters.
            OnStartLoading?.Invoke();
            InitializeLoadGoal();

            _isLoading = true;

            PauseController.Pause(PauseType.Loading, _pauseResumeExecuteInfo);

            OnBeforeSceneLoading?.Invoke();

            InitializeRelativeManagers();

            yield return ScreenTransition.FadeOutCoroutine();
            // Loading is loaded in Single mode, which unloads all other scenes; the Gameplay and
            // essential scenes are then added on top of it.
            yield return LoadLoadingScene();
            OnAfterSceneLoading?.Invoke();

            PauseController.Reset();
            yield return ScreenTransition.FadeInCoroutine();
        }

        protected IEnumerator EndLoading()
        {
            yield return ScreenTransition.FadeOutCoroutine();
            // Only the Loading scene is removed here; the additively loaded scenes stay.
            yield return SceneManager.UnloadSceneAsync("Loading");
            yield return ScreenTransition.FadeInCoroutine();
            PauseController.Resume(PauseType.System, _pauseResumeExecuteInfo);
            PauseController.ForceResume(PauseType.Loading);

            _isLoading = false;
            OnEndLoading?.Invoke();

            // Stamped after OnEndLoading runs, so handlers of that event still see the previous
            // load's end time in GetTimespanFromGameLoadedTime.
            _gameLoadEndedTime = DateTime.UtcNow;
        }

        protected IEnumerator LoadGameplayScene()
        {
            // "Gameplay" 씬을 추가합니다.
            yield return SceneManager.LoadSceneAsync("Gameplay", LoadSceneMode.Additive);
            // 씬 매니저에 바로 붙지 않고 헤매는 일이 생김.
            SceneManager.SetActiveScene(SceneManager.GetSceneByName("Gameplay"));

            PauseController.Pause(PauseType.LoadingGameplay, _pauseResumeExecuteInfo);
            _currentLoadedSceneNumber++;
        }

        protected IEnumerator LoadEssentialScenes()
        {
            Debug.Log($"[불러오기] 게임 플레이에 필요한 맵과 씬들을 불러옵니다. Storyline, Tutorial");
            yield return SceneManager.LoadSceneAsync("Storyline", LoadSceneMode.Additive);
            _currentLoadedSceneNumber++;

            yield return SceneManager.LoadSceneAsync("Tutorial", LoadSceneMode.Additive);
            _currentLoadedSceneNumber++;
        }

        static IEnumerator LoadLoadingScene()
        {
            var operation = SceneManager.LoadSceneAsync("Loading", LoadSceneMode.Single);

            yield return new WaitUntil(() => operation.isDone);
        }
        
        static void InitializeRelativeManagers()
        {
            // Runs before the fade-out, so shared systems are reset before any new-game or saved
            // data is applied.
            DialogueManager.ResetDatabase(DatabaseResetOptions.RevertToDefault);
            InventorySystemManager.Instance.Initialize();

            // 해당 함수 내부에서 메타데이터가 저장되지 않습니다.
            SaveFunction.ResetAllCaches();

            // InGameLog 대량 파일 출력 이슈 수정으로 인해 임시 조치
            // 전체 로드로 인해 한 번에 접근하지는 않더라도 서서히 캐싱이 됩니다. 따라서 로드할 때 기존 캐시를 제거합니다.
            LogManager.Clear<InGameLogStorage>();
        }
    }
}
