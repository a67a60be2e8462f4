/*
 * Records a character's last time and place, and the goal its schedule graph points to, so the
 * distance moved during elapsed game time can be worked out. Both constructors store the last
 * hour, minute and position. They then read the goal from the graph blackboard's "RegionName" and
 * "TargetName" variables and look that point up in the scene info container. UpdateGoalPosition
 * replaces only the goal. GetMovedDistance converts the minutes since the stored time into a
 * distance and then moves the stored time forward, so the next call measures from the new time.
 */
using NodeCanvas.BehaviourTrees;
using NodeCanvas.Framework;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using TalviNex;
using TalviNex.Time;

[System.Serializable]
public class DataForLerpPosition
{
    public int LastHour = 10;
    public int LastMinute = 0;
    public PositionData LastPositionData;
    public PositionData GoalPositionData;
    public float MovedDistance;
    public Vector3 LastGatePosition;
    public Vector3 GoalGatePosition;

    public DataForLerpPosition(GameTime lastTime, PositionData lastPositionData, Graph goalGraph)
    {
        LastHour = lastTime.Hours;
        LastMinute = lastTime.Minutes;
        LastPositionData = lastPositionData;
        GoalPositionData = GetPositionDataByGraph(goalGraph);
        // LastGatePosition starts at the last known position; neither constructor sets
        // GoalGatePosition.
        LastGatePosition = lastPositionData.Position;
    }

    public DataForLerpPosition(GameTime lastTime, string lastSceneName, string lastPointName, Graph goalGraph)
    {
        LastHour = lastTime.Hours;
        LastMinute = lastTime.Minutes;
        LastPositionData = new PositionData()
        {
            SceneName = lastSceneName,
            Position = GetPointPositionInScene(lastSceneName, lastPointName)
        };
        GoalPositionData = GetPositionDataByGraph(goalGraph);
        LastGatePosition = LastPositionData.Position;
    }

    public DataForLerpPosition UpdateGoalPosition(Graph goalGraph)
    {
        GoalPositionData = GetPositionDataByGraph(goalGraph);
        // Returns the same instance so calls can be chained.
        return this;
    }
    
    private PositionData GetPositionDataByGraph(Graph goalGraph)
    {
        var goalScheduleRegionName = goalGraph.blackboard.GetVariable("RegionName").value as string;
        var goalPointName = goalGraph.blackboard.GetVariable("TargetName").value as string;

        return new PositionData()
        {
            SceneName = goalScheduleRegionName,
            Position = GetPointPositionInScene(goalScheduleRegionName, goalPointName)
        };
    }
    /// <summary>
    /// Returns the position of the first point in the scene's info whose name matches; with no
    /// match it falls back to Vector3.zero, so an unknown point name yields the origin.
    /// </summary>
    private Vector3 GetPointPositionInScene(string goalSceneName, string goalPointName)
    {
        var goalPoint = GlobalSceneInfoContainer.GetSceneInfo(goalSceneName).Points
            .Where(point => point.Name == goalPointName);

        foreach (var point in goalPoint)
        {
            return point.Position;
        }

        return Vector3.zero;
    }

    public void GetMovedDistance(int currentHour, int currentMinuet, float unitPerMinute)
    {
        var minute = currentMinuet;
        var hour = currentHour;

        // Borrows an hour when the current minute is behind, e.g. 11:05 measured from 10:50
        // becomes 10:65, giving 15 minutes.
        if (minute < LastMinute)
        {
            minute += 60;
            hour--;
        }
        
        // Crossing midnight makes this negative, e.g. 00:10 from 23:50 gives -1420 minutes, so a
        // full day is added back to give the 20 minutes that passed.
        var movedMinute = (hour - LastHour) * 60 + (minute - LastMinute);
        if (movedMinute < 0)
        {
            movedMinute += 24 * 60;
        }
        
        MovedDistance = unitPerMinute * movedMinute;
        
        // A negative unitPerMinute would make the distance negative, so the sign is dropped and
        // the result is a magnitude.
        if (MovedDistance < 0)
        {
            MovedDistance = -MovedDistance;
        }

        // The stored time takes the caller's unadjusted hour and minute, not the borrowed values,
        // so the next call measures from the real clock time.
        LastHour = currentHour;
        LastMinute = currentMinuet;
    }
}
