using NodeCanvas.Framework;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// 스케줄을 저장하는 ScriptableObject
    /// </summary>
    [CreateAssetMenu(menuName = "TalviNex/Make ScheduleContainer")]
    public class ScheduleContainer : ScriptableObject
    {
        /// <summary>
        /// 스케줄을 따르는 NPC의 GameObject
        /// </summary>
        public GameObject NpcGameObject;

        public string NpcKey = "NPC_Default";
        
        /// <summary>
        /// 1분당 움직이는 유닛의 수.
        /// </summary>
        public float UnitPerMinute;
        
        /// <summary>
        /// 스케줄이 시작되는 Scene의 이름.
        /// </summary>
        public string StartSceneName;
        
        /// <summary>
        /// 스케줄이 시작되는 지점의 이름.
        /// </summary>
        public string StartPointName;

        /// <summary>
        /// 시간 ID별 스케줄 목록.
        /// </summary>
        public BehaviorTreeForSchedule[] SchedulesByTime;

        /// <summary>
        /// 시간 ID와 선택된 Index에 맞는 스케줄을 반환하는 메서드.
        /// </summary>
        public Graph GetSelectedScheduleByTime(string timeID, System.Collections.Generic.List<int> selectedScheduleIndex)
        {
            // A time ID with no match falls back to index 0.
            int timeIndex = GetIndexByLetterTime(timeID);
            // The index list needs an entry for every time slot, or this indexing throws.
            int selectedScheduleIndex_ = selectedScheduleIndex[timeIndex];
            Graph selectedPosition = SchedulesByTime[timeIndex].SelectableSchedule[selectedScheduleIndex_];

            // An empty slot resets the caller's stored index to 0, so later lookups go straight to
            // the default schedule.
            if (selectedPosition == null)
            {
                selectedScheduleIndex[timeIndex] = 0;
                selectedPosition = SchedulesByTime[timeIndex].SelectableSchedule[0];
                Debug.LogError("[위치 보간] 지정된 스케줄 값을 찾을 수 없습니다. " + this.name + "에서 지정된 Index의 값이 비어있을 수 있습니다.");
                Debug.LogError("[위치 보간] " + this.name + "의 기본 스케줄 값인 " + selectedPosition + "을 실행합니다.");
            }
            return selectedPosition;
        }

        /// <summary>
        /// 입력받은 값이 Key와 일치하는 Value 값의 Index.
        /// </summary>
        private int GetIndexByLetterTime(string timeID)
        {
            // Index 0 is the default when nothing matches. With duplicate IDs, the first match
            // wins.
            var index = 0;

            for (int i = 0; i < SchedulesByTime.Length; i++)
            {
                if (SchedulesByTime[i].TimeID == timeID)
                {
                    index = i;
                    break;
                }
            }

            return index;
        }
    }
}
