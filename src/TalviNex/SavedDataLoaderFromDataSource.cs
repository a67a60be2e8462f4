/*
 * Picks the save load routine by source type: the byte array or path, cast from the source object,
 * is passed to SaveFacade.Load with the optional settings path. The resulting routine is yielded,
 * so callers wait for it to finish.
 */
using System;
using System.Collections;
using TalviNex.Save;

namespace TalviNex
{
    /// <summary>
    /// byte 데이터에서 불러오기, 경로에서 불러오기에 대한 최상단 진입 지점
    /// </summary>
    public static class SavedDataLoaderFromDataSource
    {
        public static IEnumerator LoadSavedData(SavedDataSource savedDataSource, string settingsPath = null)
        {
            IEnumerator loadOperation;

            switch (savedDataSource.Type)
            {
                case SavedDataSource.SourceType.ByteArray:
                    loadOperation = SaveFacade.Load(savedDataSource.Source as byte[], settingsPath);
                    break;
                case SavedDataSource.SourceType.Path:
                    loadOperation = SaveFacade.Load(savedDataSource.Source as string, settingsPath);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            yield return loadOperation;
        }
    }
}
