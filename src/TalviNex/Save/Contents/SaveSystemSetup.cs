using System;
using System.Collections;

using UnityEngine;

using TalviNex;
using TalviNex.Save.Utility;

using Addressables = UnityEngine.AddressableAssets.Addressables;

namespace TalviNex.Save.Contents
{
    /// <summary>
    /// <see cref="CacheSaver"/> 를 사용할 수 있도록 초기 설정을 담당하는 정적 클래스입니다.
    /// </summary>
    public static class SaveSystemSetup
    {
        private const string POPUP_PREFAB_ADDRESS = "SystemPopup_ExtractAllSaveMetadata";

        /// <summary>
        /// 게임 시작 최초 1회 자동 호출됩니다. 게임에서 사용하기 전에 반드시 이 메서드가 먼저 호출되어야 합니다.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize()
        {
            CacheSaverSettings.Setup(settings =>
            {
                // 메타 데이터 추출 작업 핸들러 등록
                settings.WithExtractAllSavesMetadataCoroutine(OnExtractAllSavesMetadata);
            });
        }

        /// <summary>
        /// 전체 메타 데이터를 추출합니다.
        /// </summary>
        /// <param name="handler">메타 데이터 추출 작업 핸들러</param>
        private static IEnumerator OnExtractAllSavesMetadata(ExtractAllSavesMetadataHandler handler)
        {
            // 진행 상황을 표시하는 팝업 프리펩을 불러온다.
            var handle = Addressables.LoadAssetAsync<GameObject>(POPUP_PREFAB_ADDRESS);

            // 로딩 완료까지 프레임당 대기
            while (!handle.IsDone)
                yield return null;

            // A failed load throws instead of yielding, so the coroutine stops before any popup is
            // shown and extraction never starts.
            if (handle.Status != UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationStatus.Succeeded)
                throw new System.IO.FileNotFoundException("[SaveSystemSetup] 메타데이터 추출 작업에 표시하는 프리펩을 불러오지 못했습니다.", POPUP_PREFAB_ADDRESS, handle.OperationException);

            // 2) 팝업 표시
            MetadataExtractionPopup popup =
                handle.Result.GetComponent<MetadataExtractionPopup>();

            bool popupConfirmed = false;
            // The popup reports confirmation only through this callback, so the flag is the only
            // signal the wait loop below has to end on.
            MetadataExtractionPopup popupInst = MetadataExtractionPopup.Show(popup, () => popupConfirmed = true);

            // 사용자가 팝업의 확인버튼을 누를때 까지 대기
            while (!popupConfirmed)
                yield return null;

            // 추출 전, 초기 진행도 설정
            popupInst.SetProgress(0f, 0, 0);

            // 3) 이제 선택된 슬롯 수가 확정됨 → 진행 바 업데이트
            IEnumerator progressHandler = handler.RunAsync();

            // 핸들러가 끝날 때까지 작업을 진행하면서 진행도 동기화
            while (true)
            {
                // IsDone is checked before stepping, so completion is shown only once the handler
                // itself reports done, not when its enumerator runs out.
                if (handler.IsDone)
                {
                    // 4) 완료 처리
                    popupInst.SetComplete();
                    break;
                }

                popupInst.SetProgress(handler.Progress, handler.Count, handler.Total);
                yield return null;

                // Each pass steps the handler's coroutine once, after one frame of progress
                // display. If it reports no more steps the loop ends without SetComplete, so the
                // popup can close without ever showing completion.
                if (!progressHandler.MoveNext())
                    break;
            }

            // 전체 메타 추출 작업
            yield return progressHandler;

            // 팝업을 닫고 잠시 대기
            yield return popupInst.Close();
            // Realtime wait, so the pause still runs when UnityEngine.Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(0.3f);
        }
    }
}
