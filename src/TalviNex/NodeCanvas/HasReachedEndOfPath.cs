/*
 * Condition task that succeeds when the agent's position is within ReachDistance of the last point
 * of a path's vectorPath.
 */
using System.Linq;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using Pathfinding;
using UnityEngine;


namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Pathfinding")]
    [Description("주어진 Path의 끝에 다다랐는지 검사합니다.")]
    public class HasReachedEndOfPath : ConditionTask<Transform>
    {
        public BBParameter<Path>   Path;
        public BBParameter<float>   ReachDistance = 0.25f;

        protected override string info =>
            $"현재 위치가 {Path}의 끝 지점에 {ReachDistance}내로 가까워졌는가?";

        protected override bool OnCheck()
        {
            // The comparison is strict: with ReachDistance 0.25, a gap of 0.2 passes and exactly
            // 0.25 fails. The path needs at least one point.
            if (UnityEngine.Vector3.Distance(agent.position, Path.value.vectorPath.Last()) < ReachDistance.value)
                return true;
            return false;
        }
    }
}
