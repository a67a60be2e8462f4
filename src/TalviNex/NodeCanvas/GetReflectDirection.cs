/*
 * Casts once from the agent along Direction, up to Distance, against the layer named by LayerTag.
 * If a collider is hit, it mirrors Direction about that surface's normal. The reflection, a hit
 * flag and the hit point go to blackboard parameters, and the task succeeds in the frame it
 * starts. LayerTag goes to LayerMask.GetMask, so it must hold a layer name rather than a
 * GameObject tag.
 */
using TalviNex.Layered2DSystem;
using NodeCanvas.Framework;
using UnityEngine;
using NodeCanvas.Tasks.Actions;

namespace TalviNex.NodeCanvas
{
    [ParadoxNotion.Design.Category("✫ TalviNex/Movement")]
    public class GetReflectDirection : global::NodeCanvas.Framework.ActionTask
    {
        public global::NodeCanvas.Framework.BBParameter<float> Distance;
        public global::NodeCanvas.Framework.BBParameter<string> LayerTag;
        public global::NodeCanvas.Framework.BBParameter<Vector2> Direction;
        public global::NodeCanvas.Framework.BBParameter<bool> UseCircleCast;
        [ParadoxNotion.Design.ShowIf("_useCircleCast", 1)]
        public global::NodeCanvas.Framework.BBParameter<float> Radius;
        public global::NodeCanvas.Framework.BBParameter<Vector2> ReflectDirection;
        public global::NodeCanvas.Framework.BBParameter<bool> HasHitPoint;
        public global::NodeCanvas.Framework.BBParameter<Vector2> HitPoint;

        /// <summary>
        /// Falls back to false while UseCircleCast is still null, which the ShowIf on Radius may
        /// read in the editor.
        /// </summary>
        private bool _useCircleCast => UseCircleCast?.value ?? false;

        #region NodeMethod
        protected override void OnExecute()
        {
            RaycastHit2D hitPoint = GetHitPoint();
            // RaycastHit2D converts to true only when the cast hit a collider.
            if(hitPoint)
            {
                // Reflect subtracts twice Direction's projection on the normal and keeps its
                // length. For example, Direction (1, 0) against a wall with normal (-1, 0) gives
                // (-1, 0).
                Vector3 curReflectDir = Vector3.Reflect(Direction.value, hitPoint.normal);
                ReflectDirection.SetValue((Vector2)curReflectDir);
                HasHitPoint.SetValue(true);
                Debug.DrawRay(hitPoint.point, Distance.value * curReflectDir, new Color(0f, 1f, 1));
            }
            else
            {
                HasHitPoint.SetValue(false);
            }
            // Written even on a miss, in which case the default hit point is stored.
            HitPoint.SetValue(hitPoint.point);
            EndAction(true);
        }

        private RaycastHit2D GetHitPoint()
        {
            Vector3 startPosition = agent.transform.position;

            Debug.DrawRay(startPosition, Distance.value * Direction.value, new Color(0f, 1f, 0f));

            if (UseCircleCast.value) 
            {
                // The circle-cast path uses the unlayered Physics2D query and ignores the agent's
                // z layer, unlike the raycast path.
                return Physics2D.CircleCast(startPosition, Radius.value, Distance.value * Direction.value, Distance.value, LayerMask.GetMask(LayerTag.value));
            }
            else
            {
                // useTriggers is set to true here, so trigger colliders count as hits whatever the
                // global Physics2D setting is.
                ContactFilter2D localContactFilter = new ContactFilter2D()
                {
                    useTriggers = true,
                    useLayerMask = true,
                    layerMask = LayerMask.GetMask(LayerTag.value)
                };
                return Layered2DPhysics.Raycast(startPosition.z, startPosition, Distance.value * Direction.value, localContactFilter, Distance.value);
            }
        }
        #endregion
    }
}
