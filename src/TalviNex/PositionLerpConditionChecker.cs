using TalviNex.Time;

namespace TalviNex
{
    /// <summary>
    /// PositionLerp 내용물의 실행 조건을 체크하는 함수.
    /// </summary>
    public class PositionLerpConditionChecker
    {
        /// <summary>
        /// PositionLerp 내용물을 실행하는 조건 체크 함수.
        /// </summary>
        /// <returns>조건 만족 여부</returns>
        public bool CheckCondition(DataForLerpPosition dataForLerpPosition)
        {
            //정해진 시간 유닛(Minute)이 지났는지 확인.
            if (CheckTimeIsChanged(dataForLerpPosition))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///정해진 시간 유닛(Minute)이 지났는지 확인.
        /// </summary>
        /// <returns>유닛(Minute) 변경 여부</returns>
        private bool CheckTimeIsChanged(DataForLerpPosition dataForLerpPosition)
        {
            // Only hour and minute are compared, so any change of game minute triggers a new
            // estimate.
            var currentTime = TimeManager.CurrentTime;
            
            var currentHour = currentTime.Hour;
            var currentMinute = currentTime.Minute;

            // The check is true whenever the stored hour or minute differs from the current time,
            // whichever direction time moved.
            if (currentHour != dataForLerpPosition.LastHour || currentMinute != dataForLerpPosition.LastMinute)
            {
                return true;
            }
            
            return false;
        }

        private bool CheckIsArrived(DataForLerpPosition dataForLerpPosition)
        {
            if (dataForLerpPosition.LastPositionData.Position == dataForLerpPosition.GoalPositionData.Position)
            {
                return false;
            }

            return true;
        }
    }
}
