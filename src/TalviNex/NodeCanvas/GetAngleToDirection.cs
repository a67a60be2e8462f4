/*
 * Converts a blackboard angle in degrees into a direction vector, stores it on the blackboard and
 * ends the action in the same call.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Utility")]
    [Description("각도를 받아 방향벡터로 변환합니다.")]
    public class GetAngleToDirection : ActionTask
    {
        public BBParameter<float> Angle;
        public BBParameter<Vector2> SaveAs;


        protected override string info => $"Get angle to direction ({this.Angle} to {this.SaveAs})";


        protected override void OnExecute()
        {
            float radian = this.Angle.value * Mathf.Deg2Rad;

            // Cosine and sine give a unit-length vector, so 0 degrees yields (1, 0) and 90 degrees
            // yields about (0, 1).
            this.SaveAs.value = new Vector2(Mathf.Cos(radian), Mathf.Sin(radian));
            this.EndAction();
        }
    }
}
