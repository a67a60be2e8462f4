/*
 * Two variants of the IsPathPossible condition that differ only in the path's starting point. Each
 * assigns the protected _from field and then defers to the base check.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using Pathfinding;
using TalviNex;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Pathfinding")]
    [Description("주어진 Transform의 position으로 부터 입력된 Vector까지 경로가 있는지 판단합니다.")]
    public class IsPathPossibleFromTransform : IsPathPossible
    {
        protected override bool OnCheck()
        {
            // _from must be set before base.OnCheck runs. Here it is refreshed from the agent's
            // position on every check.
            _from = agent.transform.position;
            return base.OnCheck();
        }
    }
    
    [Category("✫ TalviNex/Pathfinding")]
    [Description("주어진 좌표(from)로 부터 입력된 좌표(To)까지 경로가 있는지 판단합니다.")]
    public class IsPathPossibleFromVector : IsPathPossible
    {
        public BBParameter<Vector3> From;

        protected override bool OnCheck()
        {
            // Uses the blackboard From value, read fresh on each check.
            _from = From.value;
            return base.OnCheck();
        }
    }
}
