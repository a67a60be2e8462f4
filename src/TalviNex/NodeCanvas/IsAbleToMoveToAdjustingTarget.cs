/*
 * Condition task that succeeds when the agent's GameObject carries a
 * NearestAdjustingTargetSelector component.
 */
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using ParadoxNotion;
using ParadoxNotion.Design;
using TalviNex.Utility.Selector;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Input")]
    [Description("보정 위치를 가지고 있는 물체인지 판단합니다.")]
    public class IsAbleToMoveToAdjustingTarget : ConditionTask<Transform>
    {
        /// <summary>
        /// A null agent is shown as NULL in the editor label.
        /// </summary>
        protected override string info =>
            $"{(agent == null ? "NULL" : agent.name)}이 보정 위치를 가지고 있는 물체인지 판단합니다.";

        protected override bool OnCheck()
        {
            // TryGetComponent only tests for presence. The found component is discarded.
            return agent.TryGetComponent(out NearestAdjustingTargetSelector _);
        }
    }
}
