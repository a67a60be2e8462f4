/*
 * Action task that scales a Vector3 by a float and writes the product to a blackboard variable,
 * e.g. (1, 2, 0) times 2 gives (2, 4, 0).
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Utility")]
    public class VectorMultiplier : ActionTask {
        public BBParameter<Vector3> Vector3;
        public BBParameter<float> Multiplier;

        /// <summary>
        /// BlackboardOnly means Result can only be bound to a blackboard variable.
        /// </summary>
        [BlackboardOnly]
        public BBParameter<Vector3> Result;

        protected override string info {
            get {
                return string.Format("(Vector) {0} * {1}", Vector3, Multiplier);
            }
        }

        protected override void OnExecute() {
            Result.SetValue(Vector3.value * Multiplier.value);
            EndAction(true);
        }
    }
}
