/*
 * Converts a blackboard direction vector into an angle in degrees, stores it and ends the action
 * at once.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Utility")]
    [Description("방향 벡터를 받아 각도로 변환합니다.")]
    public class GetDirectionToAngle : ActionTask
    {
        public BBParameter<Vector2> Direction;
        public BBParameter<float> SaveAs;


        protected override string info => $"Get direction to angle ({this.Direction} to {this.SaveAs})";


        protected override void OnExecute()
        {
            // Atan2 takes y first and returns -180 to 180 degrees, so (0, -1) yields -90; only the
            // direction matters, not the length.
            this.SaveAs.value = Mathf.Atan2(this.Direction.value.y, this.Direction.value.x) * Mathf.Rad2Deg;
            this.EndAction();
        }
    }
}
