/*
 * Writes the unit vector from the agent's world position toward the Target point into
 * SaveDirectionAs, then succeeds.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Getter")]
    public class GetDirectionToVector : ActionTask<Transform> {
        public BBParameter<Vector3> Target;

        public BBParameter<Vector3> SaveDirectionAs;

        protected override string info {
            get { return string.Format("Get direction to {0} and save as {1}", Target, SaveDirectionAs); }
        }

        protected override void OnExecute() {
            // When Target equals the agent position, Unity's normalized gives a zero vector rather
            // than NaN.
            Vector3 directionToTarget = (Target.GetValue() - agent.position).normalized;
            SaveDirectionAs.value = directionToTarget;
            EndAction(true);
        }
    }
}
