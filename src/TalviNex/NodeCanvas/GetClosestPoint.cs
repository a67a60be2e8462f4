/*
 * Node action that writes the point on the agent's 2D collider nearest to TargetPoint into a
 * blackboard variable.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Utility")]
    public class GetClosestPoint : ActionTask<Collider2D>
    {
        public BBParameter<Vector3> TargetPoint;
        
        [BlackboardOnly]
        public BBParameter<Vector3> SaveAs;
        
        protected override void OnExecute()
        {
            // Collider2D.ClosestPoint works in 2D, so TargetPoint's z is dropped and the saved
            // vector has a z of 0.
            Vector3 closestPoint = agent.ClosestPoint(TargetPoint.value);
            SaveAs.SetValue(closestPoint);
            EndAction();
        }
    }
}
