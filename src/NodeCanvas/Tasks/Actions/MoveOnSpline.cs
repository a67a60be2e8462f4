/*
 * Starts or stops a SplineMover. In Move state it sets the speed, optionally swaps the spline and
 * turns movement on; in Stop state it turns movement off. Either way the task ends immediately and
 * leaves the motion to the mover.
 */
using NodeCanvas.Framework;

using ParadoxNotion.Design;

using TalviNex;

using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{

    [Category("✫ TalviNex/Movement")]
    [Description("Spline을 따라 움직이게 합니다.")]
    public class MoveOnSpline : ActionTask
    {
        public BBParameter<SplineMover> SplineMover;

        [SerializeField][ExposeField]
        private BBParameter<MoveState> _state;
        [ShowIf(nameof(_moveState), (int)MoveState.Move)]
        public BBParameter<SplineEditor.BezierSpline> BezierSpline;
        [ShowIf(nameof(_moveState), (int)MoveState.Move)]
        public BBParameter<float> Speed;

        /// <summary>
        /// Read by the ShowIf attributes, which compare it with the enum's integer value, so Speed
        /// and BezierSpline appear only for Move.
        /// </summary>
        private MoveState _moveState => _state.value;

        protected override void OnExecute()
        {
            switch (_state.value)
            {
                case MoveState.Move:
                    SplineMover.value.Speed = Speed.value;

                    var spline = BezierSpline.value;
                    // A null spline keeps the mover's current one, so only speed and movement
                    // change.
                    if (spline != null)
                    {
                        SplineMover.value.BezierSpline = spline;
                    }

                    SplineMover.value.IsMoving = true;
                    break;
                case MoveState.Stop:
                    SplineMover.value.IsMoving = false;
                    break;
                default:
                    break;
            }
            EndAction();
        }
        private enum MoveState
        {
            Move,
            Stop,
        }
    }
}
