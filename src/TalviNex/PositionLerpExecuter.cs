using System;
using System.Collections.Generic;
using NaughtyAttributes;
using NodeCanvas.Framework;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// NPC 위치 보간를 시작하는 컴포넌트
    /// </summary>
    public class PositionLerpExecuter : MonoBehaviour
    {
        /// <summary>
        /// 스케줄이 저장된 ScriptableObject
        /// </summary>
        public ScheduleContainer ScheduleContainer;

        /// <summary>
        /// 시간 영역 목록이 저장된 ScriptableObject
        /// </summary>
        public LetterTimeSet LetterTimes;

        /// <summary>
        /// NPC가 이동할 스케줄 목록 각각의 Index를 저장한 Container
        /// </summary>
        public List<int> SelectedScheduleIndex;
        
        /// <summary>
        /// NPC의 現 위치를 나타내는 Data
        /// </summary>
        public PositionData LastPosition => _dataForLerpPosition.LastPositionData;
        
        /// <summary>
        /// 위치 보간에 필요한 데이터 구조체
        /// </summary>
        [SerializeField] private DataForLerpPosition _dataForLerpPosition;
        
        /// <summary>
        /// 이 NPC의 스케줄 시작 조건을 활성화 하는 글로벌 변수의 ID.
        /// </summary>
        [SerializeField] private int ActivateNpcGlobalId;

        /// <summary>
        /// 현재 게임 시간.
        /// </summary>
        private GameTime _currentTime;

        /// <summary>
        /// NPC 활성화 조건 ID의 Value
        /// </summary>
        private bool ActivateNpc => GlobalVariable.Get<bool>(ActivateNpcGlobalId);

        private void Awake()
        {
            // This subscribes to a static event, and OnDestroy must remove the handler so a
            // destroyed NPC is not called.
            NPCActivator.OnNpcActivate += ExecuteLerpPositionIfNPCActivate;
        }

        private void OnDestroy()
        {
            NPCActivator.OnNpcActivate -= ExecuteLerpPositionIfNPCActivate;
        }

        private void Update()
        {
            // This check runs every frame, but the estimate itself only runs when the game minute
            // changes.
            PositionLerpConditionChecker positionLerpConditionChecker = new PositionLerpConditionChecker();

            //조건 체크에 따라 위치 보간을 시작.
            if (!positionLerpConditionChecker.CheckCondition(_dataForLerpPosition))
            {
                return;
            }

            ExecuteLerpPosition();
        }

        /// <summary>
        /// NPC의 이름이 맞는 경우 ExecuteLerpPosition을 실행함.
        /// </summary>
        private void ExecuteLerpPositionIfNPCActivate(string npcName)
        {
            // The event name must contain '_', otherwise indexing [1] throws. For example, "NPC_A"
            // matches any object whose name contains "A".
            if (gameObject.name.Contains(npcName.Split('_')[1]))
            {
                ExecuteLerpPosition();
            }
        }

        public void ExecuteLerpPosition()
        {
            // While the global flag is false, no estimate or spawn happens for this NPC.
            if (!ActivateNpc)
            {
                return;
            }
            
            // This must run first, because it may rebuild the data read below.
            CheckException();

            _currentTime = TimeManager.CurrentTime.TimeOfDay;
            // The current time of day selects the letter-time slot whose Id picks the schedule.
            string currentTimeLetterTimeId = LetterTimes[_currentTime].Id;
            
            Graph goalPosition = GetGoalPosition(currentTimeLetterTimeId);

            if (goalPosition == null)
            {
                return;
            }
            
            //위치 보간에 필요한 변수들 초기화.
            _dataForLerpPosition = _dataForLerpPosition.UpdateGoalPosition(goalPosition);
            // The moved distance is derived from the hour, the minute and the units moved per
            // minute.
            _dataForLerpPosition.GetMovedDistance(_currentTime.Hours, _currentTime.Minutes, ScheduleContainer.UnitPerMinute);

            //위치 보간 연산.
            LerpPositionUpdater lerpPositionUpdater = new LerpPositionUpdater();
            lerpPositionUpdater.UpdateByLerpPosition(ScheduleContainer.NpcGameObject, _dataForLerpPosition);
        }

        /// <summary>
        /// 예외처리 모음 코드.
        /// </summary>
        private void CheckException()
        {
            // An empty scene name means no previous position exists, so the data is built from the
            // schedule start.
            if (string.IsNullOrEmpty(_dataForLerpPosition.LastPositionData.SceneName))
            {
                InitializeDataForLerpPosition();
            }

            if (ActivateNpcGlobalId == 0)
            {
                Debug.LogError("NPC의 글로벌 변수 ID가 입력되지 않았습니다.");
            }
        }

        /// <summary>
        /// [ExecuteLerpPosition]을 실행할 때 이전 위치 데이터가 비어있는 경우 초기화함.
        /// </summary>
        public void InitializeDataForLerpPosition()
        {
            _currentTime = TimeManager.CurrentTime.TimeOfDay;
            string currentTimeLetterTimeId = LetterTimes[_currentTime].Id;
            Graph goalPosition = GetGoalPosition(currentTimeLetterTimeId);

            //스케줄이 없는 경우 예외처리.
            if (goalPosition == null)
            {
                return;
            }

            // The stored time is set to 8:00, so the next Update sees a change unless the time is
            // exactly 8:00.
            _dataForLerpPosition = new DataForLerpPosition(_currentTime, ScheduleContainer.StartSceneName, ScheduleContainer.StartPointName, goalPosition)
            {
                LastHour = 8,
                LastMinute = 0
            };
        }

        /// <summary>
        /// 지정된 SelectedScheduleIndex로 GameTime과 맞는 스케줄 값을 반환하는 메서드.
        /// </summary>
        private Graph GetGoalPosition(string currentTimeLetterTimeId)
        {
            return ScheduleContainer.GetSelectedScheduleByTime(currentTimeLetterTimeId, SelectedScheduleIndex);
        }
        
        /// <summary>
        /// 외부에서 파괴된 NPC의 情報를 저장.
        /// </summary>
        public void ApplyDestroyedPosition(string sceneName, Vector3 position)
        {
            // This records where an NPC removed from its scene was, so the next estimate continues
            // from there.
            _dataForLerpPosition.LastPositionData.SceneName = sceneName;
            _dataForLerpPosition.LastPositionData.Position = position;
        }
        
        [Button("Validate Schedule Container Connection")]
        public void ValidateScheduleContainerConnection()
        {
            _currentTime = TimeManager.CurrentTime.TimeOfDay;
            Debug.Log(ScheduleContainer.GetSelectedScheduleByTime(LetterTimes[_currentTime].Id, SelectedScheduleIndex).name);
        }
    }
}
