using TalviNex.Time;
using UnityEngine;

namespace TalviNex
{
    public static class SleepUtility
    {
        public static void SetTimeToForceSleepTime()
        {
            // 게임 시간이 멈춰있으면 리턴
            if (PauseController.IsGameTimePaused)
            {
                Debug.LogError($"[강제 수면 시간 점프] 게임 시간이 멈춰있어 강제 수면 시간 점프를 취소합니다.");
                return;
            }

            // 시간 되돌림 방지, 수면 타임은 새벽 2시이므로 오전 0시 ~ 2시 사이가 아닌 경우 1일 추가
            GameDateTime currentTime = TimeManager.CurrentTime;
            
            // Any hour from 2 onward moves to the next day, so the clock never runs backwards;
            // e.g. 23:00 on day 5 becomes 02:00 on day 6, 01:00 stays on the same day.
            int hour = currentTime.Hour;
            if (hour < 0 ||
                hour >= 2)
            {
                currentTime = currentTime.AddDays(1);
            }
            
            TimeManager.SetCurrentTime(new GameDateTime(currentTime.Year, currentTime.Month, currentTime.Day, 2, 0, 0));
        }
    }
}
