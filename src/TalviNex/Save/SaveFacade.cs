/*
 * Runs a full save: it records the application version, runs every registered save operation tier
 * by tier from VeryHigh to Low, then has the platform cache saver write the cache to filePath. The
 * Load overloads only fill the cache from storage, either from a path or from raw bytes.
 */
using System.Collections;
using UnityEngine;

namespace TalviNex.Save
{
    public static class SaveFacade
    {
        public static IEnumerator Save(string filePath, string settingsPath = null)
        {
            Debug.Log("[저장_시작] 게임을 저장합니다. 파일 경로는 " + filePath + "입니다.");
            
            SaveFunction.Save<string>("System_SavedGameVersion", Application.version, false, settingsPath);
            
            // The nested enumerator is yielded, so when this runs as a Unity coroutine each tier
            // finishes before the next one starts.
            yield return SaveOperationHandler.ExecuteSaveOperations(OrderableOperation.Priority.VeryHigh);
            yield return SaveOperationHandler.ExecuteSaveOperations(OrderableOperation.Priority.High);
            yield return SaveOperationHandler.ExecuteSaveOperations(OrderableOperation.Priority.Low);

            yield return AbstractMultiplatformCacheSaver.CreateCacheSaverByCurrentPlatform().SaveIntoStorageFromCache(filePath, settingsPath);
        }

        /// <summary>
        /// This method does not run the registered load operations itself.
        /// </summary>
        public static IEnumerator Load(string filePath, string settingsPath = null)
        {
            yield return AbstractMultiplatformCacheSaver.CreateCacheSaverByCurrentPlatform().LoadIntoCacheFromStorage(filePath, settingsPath);
        }

        public static IEnumerator Load(byte[] bytes, string settingsPath = null)
        {
            yield return AbstractMultiplatformCacheSaver.CreateCacheSaverByCurrentPlatform().LoadIntoCacheFromStorage(bytes, settingsPath);
        }
    }
}
