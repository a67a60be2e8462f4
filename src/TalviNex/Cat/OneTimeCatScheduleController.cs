/*
 * Chooses which FSM the adopted cat starts with: either the first one-time schedule in
 * OneTimeSchedules whose check passes, or the default FSM. The choice is written to the spawner's
 * _catFirstSchedule and remembered. When the spawner later raises OnCreate, the chosen schedule's
 * PerformSchedule runs once. Selection happens on enable with the full time-and-played check, and
 * again at the end of each sleep fade-out using only the schedules' own conditions.
 */
using System.Collections;
using GameplayIngredients;
using NodeCanvas.StateMachines;
using TalviNex.StatsAndAchievement;
using TalviNex.Time;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.Cat
{
    public class OneTimeCatScheduleController : MonoBehaviour
    {
        [SerializeReference, SubclassSelector] 
        [FormerlySerializedAs("OneTimeSchedule")]
        public IOneTimeCatSchedule[] OneTimeSchedules;
        [SerializeField] 
        private AdoptedCatSpawner _adoptedCatSpawner;
        [SerializeField] 
        private FSM _defaultSchedule;
        
        private IOneTimeCatSchedule _currentOneTimeCatSchedule;
        private bool _usedOneTimeSchedule = false;

        /// <summary>
        /// Editor-time wiring: falls back to a spawner on this GameObject and hands it to any
        /// schedule that has none.
        /// </summary>
        private void OnValidate()
        {
            if(_adoptedCatSpawner == null)
            {
                _adoptedCatSpawner = gameObject.GetComponent<AdoptedCatSpawner>();
            }

            if (OneTimeSchedules.Length > 0)
            {
                foreach (var schedule in OneTimeSchedules)
                {
                    if (schedule is not null && schedule.AdoptedCatSpawner == null)
                    {
                        schedule.AdoptedCatSpawner = _adoptedCatSpawner;
                    }
                }
            }
        }

        private void OnEnable()
        {
            SleepCoroutineEvent.Coroutine_OnEndFadeOut += ChangeScheduleWhileSleep;
            _adoptedCatSpawner.OnCreate += InvokeActionAfterCreate;
            ChangeSchedule();
        }

        private void OnDisable()
        {
            SleepCoroutineEvent.Coroutine_OnEndFadeOut -= ChangeScheduleWhileSleep;
            _adoptedCatSpawner.OnCreate -= InvokeActionAfterCreate;
        }

        private IEnumerator ChangeScheduleWhileSleep()
        {
            // Array order is priority. The played flag is cleared for each schedule visited, and
            // the loop stops at the first match, so schedules after it keep their flags.
            foreach (var t in OneTimeSchedules)
            {
                // 공통 스케줄 데이터 초기화
                t.SetPlayedScheduleValue(false);

                // Only SchedulePerformCondition is tested here, not LetterTime or the scene.
                if (t.SchedulePerformCondition)
                {
                    _usedOneTimeSchedule = true;
                    _currentOneTimeCatSchedule = t;
                    _adoptedCatSpawner._catFirstSchedule = t.OneTimeScheduleFSM;
                    yield break;
                }
            }

            _usedOneTimeSchedule = false;
            _currentOneTimeCatSchedule = null;
            _adoptedCatSpawner._catFirstSchedule = _defaultSchedule;
            yield break;
        }
        
        private void ChangeSchedule()
        {
            foreach (var t in OneTimeSchedules)
            {
                if (t.CheckPerformScheduleCondition())
                {
                    _usedOneTimeSchedule = true;
                    _currentOneTimeCatSchedule = t;
                    _adoptedCatSpawner._catFirstSchedule = t.OneTimeScheduleFSM;
                    return;
                }
            }

            _usedOneTimeSchedule = false;
            _currentOneTimeCatSchedule = null;
            _adoptedCatSpawner._catFirstSchedule = _defaultSchedule;
        }
        
        private void InvokeActionAfterCreate()
        {
            if (_usedOneTimeSchedule && _currentOneTimeCatSchedule is not null)
            {
                _currentOneTimeCatSchedule.PerformSchedule();
                // Cleared after running, so a later OnCreate does not repeat the schedule until a
                // new selection sets it again.
                _usedOneTimeSchedule = false;
            }
        }
    }

}
