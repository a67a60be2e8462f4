/*
 * A NodeCanvas action that moves the agent's Transform toward a blackboard position at Speed units
 * per second, without overshooting. It finishes once the agent is within StopDistance; if
 * WaitActionFinish is off, it finishes after a single step.
 */
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [ParadoxNotion.Design.Category("✫ TalviNex/Movement")]
    public class MoveTowardsVector : global::NodeCanvas.Framework.ActionTask<Transform>
    {
        public global::NodeCanvas.Framework.BBParameter<Vector3> Target;
        public global::NodeCanvas.Framework.BBParameter<float> Speed;
        /// <summary>
        /// The default of 0.1 keeps the check from depending on floating-point positions being
        /// exactly equal.
        /// </summary>
        public global::NodeCanvas.Framework.BBParameter<float> StopDistance = 0.1f;
        public bool WaitActionFinish = false;
        protected override string info
        {
            get
            {
                return string.Format(string.Format("Move toward to {0} as {1}", Target, Speed));
            }
        }

        #region 노드 메서드
        protected override void OnUpdate()
        {
            // The distance is checked before moving, so an agent 0.05 units away with the default
            // StopDistance finishes without taking a step.
            if ((agent.position - Target.value).magnitude <= StopDistance.value)
            {
                EndAction();
                return;
            }
            // The step length is Speed times the frame time; for example, a speed of 2 at 0.02
            // seconds gives 0.04 units. MoveTowards stops at the target and does not pass it.
            agent.position = Vector3.MoveTowards(agent.position, Target.value, Speed.value * UnityEngine.Time.deltaTime);

            // Without waiting, only one step is taken per execution.
            if (WaitActionFinish == false)
            {
                EndAction();
            }
        }
        #endregion
    }
}
