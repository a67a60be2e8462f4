/*
 * Collects the save files, ordered by their metadata, and reverses that order. It then fills one
 * slot record per file from the file's metadata, in batches. LoadSaveSlotData must run first: it
 * sizes the record array, loads up to _initialCount records, reports success through the callback,
 * then preloads the next batch before hiding the loading panel. PreloadSaveSlotData can be started
 * again later for further batches, resuming at _lastLoadedIndex. Each record is written in place
 * by SetSlotData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameplayIngredients;
using TalviNex.Save;
using TalviNex.Save.Metadata;
using TalviNex.Save.Utility;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex
{
    public class SaveSlotDataLoader : MonoBehaviour
    {
        [SerializeField] private int _initialCount;
        [SerializeField] private GameObject _loadingPanel;

        private SaveSlotData[] _slotData;
        private string[] _saveFiles;

        private int _currentIndex;
        /// <summary>
        /// Index of the next file whose metadata has not been loaded; each preload batch starts
        /// here.
        /// </summary>
        private int _lastLoadedIndex;
        /// <summary>
        /// While true, the nested preload leaves the loading panel to LoadSaveSlotData, so the
        /// panel is not hidden before the full load ends.
        /// </summary>
        private bool _isLoading;

        public SaveSlotData[] SlotData => _slotData;
        public int InitialCount => _initialCount;

        public IEnumerator LoadSaveSlotData(Action<bool> callback = null)
        {
            _isLoading = true;
            _loadingPanel.SetActive(true);

            // 파일 분석은 비동기적으로 수행
            var files = SaveFileGetter.GetAllSaveFiles();
            yield return SaveFileGetter.OrganizeByMetadataFileAsync(files);
            _saveFiles = files.ToArray();

            // With no files, the callback receives false and no record array is created.
            if (_saveFiles.Length == 0)
            {
                Debug.LogError("[불러오기 UI 호출 실패] 세이브 파일을 찾을 수 없습니다.");
                _loadingPanel.SetActive(false);
                _isLoading = false;
                callback?.Invoke(false);
                yield break;
            }

            // Reversed so index 0 is the first entry in the reversed order; the slot panel marks
            // its first slot as the latest.
            Array.Reverse(_saveFiles);

            _currentIndex = 0;
            _slotData = new SaveSlotData[_saveFiles.Length];

            // 생성할 슬롯의 수를 계산 : 최대값은 _initialCount
            int count = _slotData.Length;
            // Example: with 12 files and _initialCount 5, records 0–4 load here; with 3 files, all
            // 3 load.
            if (_slotData.Length > _initialCount)
            {
                count = _initialCount;
            }

            var cacheSaver = AbstractMultiplatformCacheSaver.CreateCacheSaverByCurrentPlatform();
            SaveMetadata metadata = null;
            for (int i = 0; i < count; i++)
            {
                yield return cacheSaver.LoadMetadataBySaveFileNameAsync(_saveFiles[i], null, result =>
                {
                    metadata = result;
                });
                SetSlotData(i, metadata);

                _currentIndex++;
            }

            _lastLoadedIndex = _currentIndex;

            callback?.Invoke(true);

            // Continues from _lastLoadedIndex; with 12 files and _initialCount 5, this loads
            // records 5–9.
            yield return PreloadSaveSlotData(_initialCount);
            _loadingPanel.SetActive(false);
            _isLoading = false;
        }

        public IEnumerator PreloadSaveSlotData(int slotCount)
        {
            GameInputManager.DeactivatePlayerInput();

            if (!_isLoading)
            {
                _loadingPanel.SetActive(true);
            }

            var cacheSaver = AbstractMultiplatformCacheSaver.CreateCacheSaverByCurrentPlatform();
            SaveMetadata metadata = null;
            for (int index = 0; index < slotCount; index++)
            {
                int relativeIndex = _lastLoadedIndex + index;
                // Stops the batch once it passes the last file.
                if (relativeIndex >= _saveFiles.Length)
                {
                    break;
                }

                yield return cacheSaver.LoadMetadataBySaveFileNameAsync(_saveFiles[relativeIndex], null, result =>
                {
                    metadata = result;
                });

                if (metadata != null)
                {
                    SetSlotData(relativeIndex, metadata);
                }
                else
                {
                    SetSlotData(relativeIndex, null);
                }

                _currentIndex++;
            }

            // Example: 7 files, _lastLoadedIndex 5, slotCount 5 loads records 5 and 6, then sets
            // the index to 10, past the end. Later batches then load nothing.
            _lastLoadedIndex += slotCount;
            if (!_isLoading)
            {
                _loadingPanel.SetActive(false);
            }
            GameInputManager.ActivatePlayerInput();
        }

        private void SetSlotData(int index, SaveMetadata metadata)
        {
            if (index < 0 || index >= _slotData.Length)
            {
                throw new ArgumentOutOfRangeException(
                    $"[{nameof(SaveSlotDataLoader)}.{nameof(SetSlotData)}] 지정하려는 데이터의 인덱스가 범위를 벗어났습니다. ({index}/{_slotData.Length})");
            }

            ref var slotData = ref _slotData[index];
            slotData.SaveFilePath = _saveFiles[index];

            // Missing metadata, an unparsable version or an unknown version marks the record
            // unavailable and leaves its other fields unset.
            if (metadata == null || !SaveVersion.TryParse(metadata.Version, out var versionInfo) || versionInfo.IsUnknown)
            {
                slotData.IsMetadataUnavailable = true;
                return;
            }

            slotData.Version = metadata.Version;
            slotData.InGameTime = JsonUtility.FromJson<GameDateTime>(metadata.InGameTime);
            slotData.QuestData = JsonUtility.FromJson<CurrentTopPriorityQuestData>(metadata.QuestData);
            // The stored value is used as DateTime ticks.
            slotData.SystemTime = new DateTime(metadata.SystemTimeTick);
        }
    }
}
