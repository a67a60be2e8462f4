using System;
using System.Collections;
using TalviNex.Save.Metadata;
using Opsive.UltimateInventorySystem.Core;
using PixelCrushers.DialogueSystem;
using TalviNex.Save;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex
{
    /// <summary>
    /// Loads a save: shared loading steps, then the save root, the ordered load operations around
    /// each scene batch, and the save history.
    /// </summary>
    public class SavedGameLoader : GameLoader
    {
        /// <summary>
        /// 로드 하기 직전 최상단 진입 메서드 진입 직전에 호출됨. 즉, __root_save__ 로드 이전에 호출됨
        /// </summary>
        public event Func<SavedDataSource, IEnumerator> OnBeforeLoadingStart;
        /// <summary>
        /// 로드 하기 직전 최상단 진입 메서드 진입 시 호출. __root_save__ 로드 직전에 호출됨, 게임 씬들의 로드는 이후에 호출됨.
        /// </summary>
        public event Func<SavedDataSource, IEnumerator> OnLoadingStart;

        /// <summary>
        /// Both events start with an empty handler, so they are never null even when nobody has
        /// subscribed.
        /// </summary>
        public event Action OnLoadingFinished = () => { };
        public event Action OnLoadingAndFadeOutFinished = () => { };

        /// <summary>
        /// 유니티 콜백 <see cref="IEnumerator"/>에 대한 최상단 진입 메서드
        /// </summary>
        public void LoadGame(out Coroutine coroutine, SavedDataSource savedDataSource, Action onCompleteLoadingCallback = null)
        {
            if (savedDataSource.Type == SavedDataSource.SourceType.Path)
            {
                Debug.Log("[Save] 로딩할 경로는 " + (string)savedDataSource.Source + "입니다.");
            }

            // Only the synchronous start of the coroutine is inside the try; errors thrown later
            // inside LoadingRoutine are not caught here.
            coroutine = null;

            // 로딩 시퀀스 중 에러가 발생할 경우 타이틀로 돌렸습니다.
            try
            {
                coroutine = StartCoroutine(LoadingRoutine(savedDataSource, onCompleteLoadingCallback));
            }
            catch (Exception e)
            {
                Debug.Log("[게임 로딩 에러] 저장 데이터를 로드 중 에러가 발생했습니다. 타이틀로 돌아갑니다. 원인은 다음과 같습니다.\t\t\t\t");

                Debug.Log(e);
                if (coroutine != null)
                {
                    StopCoroutine(coroutine);
                }

                coroutine = null;

                // The callback still runs on failure so callers waiting for completion are
                // released before the title scene loads.
                onCompleteLoadingCallback?.Invoke();
                SceneManager.LoadSceneAsync("TitleScene");
            }
        }

        IEnumerator LoadingRoutine(SavedDataSource savedDataSource, Action onCompleteLoadingCallback = null)
        {
            yield return StartLoading();

            // 스냅샷 로더에서 최상단 .save 파일에 대한 분석과 로딩 시작 콜백에 대한 등록을 수행합니다.
            // 또한 세이브된 씬들을 로드할 GameLevel에 대한 정보를 저장합니다.
            yield return SavedDataLoaderFromDataSource.LoadSavedData(savedDataSource);

            // 로딩이 시작됩니다.
            yield return InvokeAllHandlers(OnBeforeLoadingStart, savedDataSource);
            yield return InvokeAllHandlers(OnLoadingStart, savedDataSource);

            // VeryHigh priority operations run before Gameplay loads, High before Storyline and
            // Tutorial, and Low after them; changing this order changes which scenes exist
            // when each operation runs.
            yield return SaveOperationHandler.ExecuteLoadOperations(OrderableOperation.Priority.VeryHigh); // 게임플레이 씬 로드 직전 
            yield return LoadGameplayScene();

            // 개별 게임 씬에 넣어둔 로드 시작 콜백을 실행시킵니다

            yield return SaveOperationHandler.ExecuteLoadOperations(OrderableOperation.Priority.High); // GameLevel 로드 직전
            yield return LoadEssentialScenes();

            yield return SaveOperationHandler.ExecuteLoadOperations(OrderableOperation.Priority.Low); // GameLevel 로드 직후 ( __root__ 등 )

            // History loads after all scenes and operations, so nothing earlier in the load sees
            // the restored history.
            yield return LoadSaveHistoryFromMetadata(savedDataSource);

            // PedestrianCharacter 등에 적용되는 로딩 작업에서 Yield 없이 작업을 수행한다면 그 이전에만 호출됨.
            OnLoadingFinished?.Invoke();

            // OnLoadingFinished fires while the loading screen is still up;
            // OnLoadingAndFadeOutFinished fires after fade-in and the completion callback.
            yield return EndLoading();
            onCompleteLoadingCallback?.Invoke();

            // EndLoading 이후 타이틀 입력 등을 수용하는 시점에서 호출됩니다.
            OnLoadingAndFadeOutFinished?.Invoke();
        }

        private IEnumerator InvokeAllHandlers(Func<SavedDataSource, IEnumerator> handlers, SavedDataSource savedDataSource)
        {
            if (handlers == null)
                yield break;

            foreach (Func<SavedDataSource, IEnumerator> handler in handlers.GetInvocationList())
            {
                yield return handler(savedDataSource);
            }
        }

        /// <summary>
        /// 메타데이터에서 'SaveHistory'를 로드합니다.
        /// 문제가 발생할 시 <see cref="SaveHistory"/>는 비워진 상태가 됩니다.
        /// </summary>
        IEnumerator LoadSaveHistoryFromMetadata(SavedDataSource savedDataSource)
        {
            // Cleared first so a byte-array source, missing metadata or a parse failure all leave
            // the history empty.
            SaveHistory.Clear();

            // 64바이트 배열에서는 히스토리를 불러오지 않습니다.
            if (savedDataSource.Type != SavedDataSource.SourceType.Path)
                yield break;

            var saveFileName = savedDataSource.Source.ToString();
            var saver = AbstractMultiplatformCacheSaver.CreateCacheSaverByCurrentPlatform();
            SaveMetadata metadata = null;

            // Metadata is matched by the path string; if the callback never fires, metadata stays
            // null and the history stays empty.
            yield return saver.LoadMetadataBySaveFileNameAsync(saveFileName, null, loadedMetadata =>
            {
                metadata = loadedMetadata;
            });

            if (metadata == null)
                yield break;

            if (metadata.SaveFileHistory != null)
            {
                try
                {
                    SaveHistory.InitializeFromJson(metadata.SaveFileHistory);
                }
                catch (Exception error)
                {
                    Debug.LogError(
                        "[SavedGameLoader] 세이브 파일 흐름을 가져오던 중 오류가 발생했습니다. 기록된 데이터에 손상이 있을 수 있습니다. 세이브 파일 흐름은 공백으로 초기화됩니다.");
                    Debug.LogException(error);

                    SaveHistory.Clear();
                }
            }
        }
    }
}
