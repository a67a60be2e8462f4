/*
 * Contract for a one-time cat schedule, with two default interface methods that decide whether it
 * should run now. CheckPerformScheduleCondition first clears the played flag once a day has passed
 * since the last run. It then rejects a schedule that has already played. Next it requires the
 * schedule's LetterTime to be the current letter time and that time's selected scene to be the
 * spawner's scene. Finally it defers to the schedule's own condition.
 */
using GameplayIngredients;
using NodeCanvas.StateMachines;
using TalviNex.Time;

namespace TalviNex.Cat
{
    public interface IOneTimeCatSchedule
    {
        /// <summary>
        /// Looked up on each access rather than cached.
        /// </summary>
        private AdoptedCatScheduleManager _adoptedCatScheduleManager =>
            Manager.Get<AdoptedCatScheduleManager>();
        
        bool IsPlayedSchedule { get; }
        
        GameDateTime LastPlayedGameDateTime { get; }
        FSM OneTimeScheduleFSM { get; }
        string LetterTime { get; }
        AdoptedCatSpawner AdoptedCatSpawner { get; set; }
        bool SchedulePerformCondition { get; }
        void PerformSchedule();
        void InitializeBeforeSaveDataLoad(bool isPlayedSchedule, GameDateTime playedGameDateTime);
        void SetPlayedScheduleValue(bool isPlayedSchedule);
        
        public bool CheckPerformScheduleCondition()
        {
            var currentTime = TimeManager.CurrentTime;
            // Runs before the played check, so a run from a previous day does not block today's.
            if (TalviNex.Time.Utility.GetElapsedDay(LastPlayedGameDateTime, currentTime) >= 1)
            {
                // 날짜 기준으로 1일 이상 지났다면 초기화
                SetPlayedScheduleValue(false);
            }
            
            // 일회성 스케줄을 이미 재생했을 경우
            if (IsPlayedSchedule)
            {
                return false;
            }

            if (!IsScheduleTime())
            {
                return false;
            }
            
            // 스케줄의 조건에 부합하지 않을 경우
            return SchedulePerformCondition;
        }
        
        private bool IsScheduleTime()
        {
            // 시간이 지정된 시간과 같지 않을 경우
            if (LetterTime != _adoptedCatScheduleManager.GetCurrentTimeInSelectedLetterTimeSet())
            {
                return false;
            }

            // 선택된 씬에서의 시간이 아닐 경우
            if (_adoptedCatScheduleManager.GetCurrentLetterTimeSelectedScene(LetterTime) != AdoptedCatSpawner._sceneName)
            {
                return false;
            }

            return true;
        }
    }
}
