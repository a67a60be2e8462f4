using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// 이동 시 위치를 계산해 주는 역할의 PositionLerp 컴포넌트 모듈.
    /// </summary>
    public class PositionLerp
    {
        /// <summary>
        /// 씬 내부에서의 위치 보간을 수행하는 메서드.
        /// </summary>
        /// <returns>보간된 Position(위치), SceneName(씬 이름)을 가진 PositionData(위치 데이터).</returns>
        public PositionData GetInterpolatedPositionInScene(DataForLerpPosition dataForLerpPosition)
        {
            var movedDistance = dataForLerpPosition.MovedDistance;
            var lastPositionData = dataForLerpPosition.LastPositionData;
            var goalPositionData = dataForLerpPosition.GoalPositionData;
            var result = new PositionData();
            
            // The stack may be null. Its top is the current scene and the next entry is the
            // following scene on the route.
            var sceneList = GetSceneList(lastPositionData.SceneName, goalPositionData.SceneName);

            if (sceneList != null && sceneList.Count > 1)
            {
                // Pop removes the current scene, so Peek returns the scene to enter next.
                var targetScene = sceneList.Pop();
                var nextScene = sceneList.Peek();

                //현재 씬에서 다음 씬으로 이어지는 가장 가까운 문을 찾아 그 위치로 보간함.
                var gate = targetScene.FindClosestGateToScene(lastPositionData.Position, nextScene.Name);

                // This is saved for the pathfinding that runs when the scene is loaded.
                dataForLerpPosition.GoalGatePosition = gate.Position;

                var startToGoalDistance = GetStartToGoalDistance(lastPositionData.Position, gate.Position);

                //목표 문 위치가 가까운 경우 해당 위치로 고정 시킴.
                //보간된 거리가 Scene 간의 도착 문까지의 거리보다 긴 경우 도착 문 위치 고정.
                if (startToGoalDistance < 0.5f || movedDistance > startToGoalDistance)
                {
                    // The exit position places the NPC on the far side of the gate, in the next
                    // scene.
                    result.Position = gate.ExitPosition;
                    result.SceneName = nextScene.Name;

                    //땅 위치, 문 위치, SceneName을 보간하는 과정에서 SceneName도 목표 씬으로 바뀌기 때문에,
                    //마지막 문 위치와 목표 문 위치를 비교해 다음 보간에서 Scene 간 보간을 방지함.
                    dataForLerpPosition.LastGatePosition = gate.ExitPosition;

                    return result;
                }
                
                //보간 값이 Scene 사이 거리 보다 짧은 경우 NPC 위치를 Scene 간의 문의 위치까지 보간함.
                if (movedDistance < startToGoalDistance && startToGoalDistance > 1f)
                {
                    result.Position = GetInterpolatedPositionByDistance(movedDistance, lastPositionData.Position, gate.Position);
                    result.SceneName = targetScene.Name;
                    return result;
                }
            }

            //목표 씬 안에서 이동하는 경우 목표 위치를 목표 문 위치로 설정.
            dataForLerpPosition.GoalGatePosition = goalPositionData.Position;
            result = GetInterpolatedPositionInGoalScene(movedDistance, lastPositionData, goalPositionData);

            return result;
        }

        /// <summary>
        /// 시작 위치부터 목표 위치까지 경로를 찾아 해당 경로에 존재하는 씬을 반환하는 함수.
        /// </summary>
        private Stack<SceneInfo> GetSceneList(string startSceneName, string goalSceneName)
        {
            // This returns whatever the scene container gives, and null is handled by the caller.
            return GlobalSceneInfoContainer.GetScenePath(startSceneName, goalSceneName);
        }

        private float GetStartToGoalDistance(Vector3 startPosition, Vector3 goalPosition)
        {
            return Vector3.Distance(startPosition, goalPosition);
        }

        /// <summary>
        /// 거리를 통해 지정된 방향으로 이동한 위치를 계산하는 메서드
        /// </summary>
        /// <param name="distance">이동한 거리</param>
        /// <param name="startPosition">이동을 시작하는 위치</param>
        /// <param name="endPosition">방향을 결정짓는 위치</param>
        private Vector3 GetInterpolatedPositionByDistance(float distance, Vector3 startPosition, Vector3 endPosition)
        {
            // For example, from (0,0,0) toward (10,0,0) with distance 3 the result is (3,0,0). If
            // the start equals the end, the direction is zero and the start is returned.
            return (endPosition - startPosition).normalized * distance + startPosition;
        }

        /// <summary>
        /// Scene 목록이 1개인 경우 Scene 내부에서 움직임을 연산하도록 설정한 메서드.
        /// </summary>
        private PositionData GetInterpolatedPositionInGoalScene(float movedDistance, PositionData lastPositionData, PositionData goalPositionData)
        {
            var result = new PositionData();
            
            var lastPosition = lastPositionData.Position;
            var goalPosition = goalPositionData.Position;

            var distanceToGoal = GetStartToGoalDistance(lastPosition, goalPosition);

            //스케줄 테이블에서 정해진 이동거리가 목표 위치에서 이동범위를 넘어선 경우 목표 위치로 고정.
            if (movedDistance > distanceToGoal)
            {
                // This returns the goal object itself rather than a copy, so the caller shares
                // that instance.
                return goalPositionData;
            }

            result.Position = GetInterpolatedPositionByDistance(movedDistance, lastPositionData.Position, goalPositionData.Position);
            result.SceneName = goalPositionData.SceneName;

            return result;
        }
    }
}
