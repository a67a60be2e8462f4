/*
 * Copies the fields of the agent prop's interaction schedule data into blackboard variables, so
 * later nodes can read the interact object, its collider, the positions, prop height, animation
 * names, duration and facing direction. When the prop has no schedule data, the task ends without
 * writing anything and the variables keep their previous values.
 */
using NodeCanvas.Framework;

using ParadoxNotion.Design;

using TalviNex.Cat;

using UnityEngine;

namespace TalviNex
{

    [Category("✫ TalviNex/Break")]
    public class BreakInteractScheduleData : global::NodeCanvas.Framework.ActionTask<InteractScheduleProp>
    {
        /// <summary>
        /// Each output is marked BlackboardOnly, so it must be bound to a blackboard variable,
        /// which is where the copied value lands.
        /// </summary>
        [BlackboardOnly]
        public global::NodeCanvas.Framework.BBParameter<GameObject> InteractObject;
        [BlackboardOnly]
        public global::NodeCanvas.Framework.BBParameter<Collider2D> InteractObjectCollider;
        [BlackboardOnly]
        public global::NodeCanvas.Framework.BBParameter<Vector3> StartPosition;
        [BlackboardOnly]
        public global::NodeCanvas.Framework.BBParameter<Vector3> ActingPosition;
        [BlackboardOnly]
        public global::NodeCanvas.Framework.BBParameter<int> PropHeight;
        [BlackboardOnly]
        public global::NodeCanvas.Framework.BBParameter<string> CharacterAnimationName;
        [BlackboardOnly]
        public global::NodeCanvas.Framework.BBParameter<string> ObjectAnimationName;
        [BlackboardOnly]
        public global::NodeCanvas.Framework.BBParameter<float> ScheduleDuration;
        [BlackboardOnly]
        public global::NodeCanvas.Framework.BBParameter<Utility.Utility.LookDirection> LookDirection;


        protected override void OnExecute()
        {
            InteractScheduleProp.InteractScheduleData data = agent.ScheduleData;
            if (data == null)
            {
                EndAction();
                return;
            }

            InteractObject.SetValue(data.InteractObject);
            InteractObjectCollider.SetValue(data.ObjectCollider);
            // Positions are copied once as world positions; later moves of the start or acting
            // transforms are not reflected.
            StartPosition.SetValue(data.StartTransform.position);
            ActingPosition.SetValue(data.ActingTransform.position);
            PropHeight.SetValue(data.PropHeight);
            CharacterAnimationName.SetValue(data.CharacterAnimationName);
            ObjectAnimationName.SetValue(data.ObjectAnimationName);
            ScheduleDuration.SetValue(data.ScheduleDuration);
            LookDirection.SetValue(data.Direction);

            EndAction(true);
        }
    }
}
