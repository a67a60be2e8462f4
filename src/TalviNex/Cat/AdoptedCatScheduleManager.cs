/*
 * Keeps today's schedule for the adopted cat as an array of letter-time/scene pairs and answers
 * which scene the cat is in right now. The schedule asset is picked by matching the adopted cat's
 * personality. The schedule is drawn again whenever the sleep fade-out event runs, and on load
 * when no saved schedule exists; a loaded schedule is used as it is. Spawners call
 * GetCurrentTimeInSelectedLetterTimeSet and then pass its result to
 * GetCurrentLetterTimeSelectedScene to decide whether the cat belongs in their scene.
 */
using System;
using System.Collections;
using System.Linq;
using GameplayIngredients;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.Cat
{
    [ManagerDefaultPrefab("AdoptedCatScheduleManager")]
    public class AdoptedCatScheduleManager : GameplayIngredients.Manager
    {
        [Serializable]
        public class ScheduleWithLetterTime
        {
            public string LetterTime;
            public string SelectedSceneName;

            public ScheduleWithLetterTime(string letterTime, string selectedSceneName)
            {
                LetterTime = letterTime;
                SelectedSceneName = selectedSceneName;
            }
        }
        
        [Serializable]
        public class ScheduleDataWithCatPersonality
        {
            public CatDataAsset.CatPersonality Personality;
            public AdoptedCatScheduleData CatScheduleData;
        }
        
        /// <summary>
        /// Looked up by personality; the first entry whose personality matches the adopted cat
        /// wins.
        /// </summary>
        [SerializeField] private ScheduleDataWithCatPersonality[] _scheduleDataWithCatPersonality = new ScheduleDataWithCatPersonality[2];

        [SerializeField] private ScheduleDataWithCatPersonality _selectedScheduleDataWithCatPersonality;

        /// <summary>
        /// Internal so the saver on the same object can read it directly when saving.
        /// </summary>
        [SerializeField] internal ScheduleWithLetterTime[] _adoptedCatSchedule;

        private void TestUpdateAdoptedCatSchedule()
        {
            StartCoroutine(UpdateAdoptedCatSchedule());
        }

        /// <summary>
        /// Subscribes the daily reroll to the sleep fade-out and wipes the current schedule. It is
        /// called on every load, so the handler is removed before it is added.
        /// </summary>
        public void Initialize()
        {
            SleepCoroutineEvent.Coroutine_OnBeginFadeOut -= UpdateAdoptedCatSchedule;
            SleepCoroutineEvent.Coroutine_OnBeginFadeOut += UpdateAdoptedCatSchedule;

            _selectedScheduleDataWithCatPersonality = null;
            // Clearing sets every element to null but keeps the length, which is why the scene
            // lookup skips null entries.
            Array.Clear(_adoptedCatSchedule, 0, _adoptedCatSchedule.Length);
        }

        internal void OnDataLoad(ScheduleWithLetterTime[] adoptedCatScheduleData)
        {
            Initialize();

            // No saved schedule means a fresh draw; otherwise the saved pairs are kept, so a
            // reload shows the same day's scenes.
            if (adoptedCatScheduleData == null || !adoptedCatScheduleData.Any())
            {
                StartCoroutine(UpdateAdoptedCatSchedule());
                return;
            }

            _adoptedCatSchedule = adoptedCatScheduleData;
            // Only the personality asset is selected again here; the loaded schedule is not
            // redrawn.
            _selectedScheduleDataWithCatPersonality = SelectCurrentScheduleDataWithCatPersonality();
        }

        private void OnDestroy()
        {
            SleepCoroutineEvent.Coroutine_OnBeginFadeOut -= UpdateAdoptedCatSchedule;
        }

        private IEnumerator UpdateAdoptedCatSchedule()
        {
            if (!CatDataManager.HasAdoptedCat)
            {
                Debug.Log($"[{nameof(AdoptedCatScheduleManager)}] 입양된 고양이가 존재하지 않습니다.");
                yield break;
            }

            _selectedScheduleDataWithCatPersonality = SelectCurrentScheduleDataWithCatPersonality();
            if (_selectedScheduleDataWithCatPersonality == null)
            {
                yield break;
            }

            // ToArray enumerates the lazy query, so the random draws and unlock checks happen at
            // this point, one per slot.
            _adoptedCatSchedule = _selectedScheduleDataWithCatPersonality.CatScheduleData.SelectCatTodaySchedule().
                Select(tuple => new ScheduleWithLetterTime(tuple.currentLetterTime, tuple.selectedSceneName)).ToArray();
            Debug.Log($"[{nameof(AdoptedCatScheduleManager)}] 입양된 고양이 {CatDataManager.AdoptedCatID} 스케줄로 선택된 씬 : {string.Join(", ", _adoptedCatSchedule.Select(tuple => tuple.SelectedSceneName).ToArray())}");
        }

        private ScheduleDataWithCatPersonality SelectCurrentScheduleDataWithCatPersonality()
        {
            if (!CatDataManager.HasAdoptedCat)
            {
                return null;
            }

            string id = CatDataManager.AdoptedCatID;
            // Selecting a schedule also marks the adopted cat's data as spawned, before the
            // personality lookup succeeds or fails.
            CatDataManager.GetCatData(id).IsSpawned = true;

            CatDataAsset adoptedCatDataAsset = CatDataManager.GetAdoptedCatDataAsset();

            CatDataAsset.CatPersonality personality = adoptedCatDataAsset.Personality;

            ScheduleDataWithCatPersonality selectedScheduleDataWithCatPersonality =
                Array.Find(_scheduleDataWithCatPersonality, x => x.Personality == personality);
            if (selectedScheduleDataWithCatPersonality == null)
            {
                Debug.LogError($"[{nameof(AdoptedCatScheduleManager)}] 성격이 {personality} 인 고양이의 스케줄이 등록되지 않았습니다.", this);
                return null;
            }

            CatDataManager.GetCatData(id).IsSpawned = true;

            return selectedScheduleDataWithCatPersonality;
        }

        public string GetCurrentTimeInSelectedLetterTimeSet()
        {
            if (!CatDataManager.HasAdoptedCat)
            {
                return string.Empty;
            }

            // Selects again on every call, so the answer follows the current adopted cat and its
            // personality.
            _selectedScheduleDataWithCatPersonality = SelectCurrentScheduleDataWithCatPersonality();
            if (_selectedScheduleDataWithCatPersonality == null)
            {
                return string.Empty;
            }

            // The letter-time set is indexed by the current time of day; a null result maps to an
            // empty string.
            LetterTime letterTime = _selectedScheduleDataWithCatPersonality.CatScheduleData.LetterTimeSet[
                TimeManager.CurrentTime.TimeOfDay];

            return letterTime != null ? letterTime.Id : string.Empty;
        }

        public string GetCurrentLetterTimeSelectedScene(string letterTime)
        {
            // Returns the first pair whose letter time matches; with no match the result is an
            // empty string rather than null.
            ScheduleWithLetterTime scheduleWithLetterTime = Array.Find(_adoptedCatSchedule, x => x != null && x.LetterTime == letterTime);
            if (scheduleWithLetterTime == null)
            {
                return string.Empty;
            }

            return scheduleWithLetterTime.SelectedSceneName;
        }
    }
}
