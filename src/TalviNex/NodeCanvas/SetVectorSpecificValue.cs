/*
 * Action task that copies a Vector3, replaces its X, Y or Z with a float, saves the result to
 * another blackboard variable and ends with success.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Utility")]
    [Description("Vector의 특정한 값을 변경합니다.")]
    public class SetVectorSpecificValue : ActionTask {
        public BBParameter<Vector3> Vector;
        public BBParameter<TalviNex.Utility.Utility.VectorElement> SelectedElement;
        public BBParameter<float> Value;
        public BBParameter<Vector3> SaveAs;

        protected override string info {
            get {
                return $"{Vector}.{SelectedElement}={Value.value}";
            }
        }

        protected override void OnExecute() {
            Vector3 result = Vector.value;
            // Any value other than X, Y or Z leaves the copy unchanged, so SaveAs gets the input
            // vector.
            switch (SelectedElement.value) {
                case TalviNex.Utility.Utility.VectorElement.X:
                    result.x = Value.value;
                    break;
                case TalviNex.Utility.Utility.VectorElement.Y:
                    result.y = Value.value;
                    break;
                case TalviNex.Utility.Utility.VectorElement.Z:
                    result.z = Value.value;
                    break;
            }
            // Vector itself is left as it was; e.g. (1, 2, 3) with Y and 5 saves (1, 5, 3).
            SaveAs.SetValue(result);
            EndAction(true);
        }
    }
}
