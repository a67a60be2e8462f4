/*
 * Starts a manual bubble ride on the agent's BubbleCarrier along a path built from a spline, and
 * keeps the task running until the carrier raises OnPopped.
 */
using JetBrains.Annotations;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Splines;

namespace TalviNex.NodeCanvas
{
    [UsedImplicitly, Category("✫ TalviNex/Puzzle/StarSeaCave")]
    [Description("수동으로 버블 서클에 탑승합니다.")]
    public class CarryBubbleManually : ActionTask<BubbleCarrier>
    {
        [RequiredField]
        public BBParameter<SplineContainer> SplineContainer;
        [RequiredField]
        public BBParameter<float>           BubbleActivateAnimationSpeed;
        [RequiredField]
        public BBParameter<float>           CarrySpeed;
        [RequiredField]
        public BBParameter<DG.Tweening.Ease>     CarryEase;
        /// <summary>
        /// Subscribes to OnPopped before calling CarryManually, so a pop at any point of the ride
        /// is caught. The private EndAction overload detaches that handler before ending the task,
        /// which keeps repeated runs from stacking handlers.
        /// </summary>
        protected override void OnExecute()
        {
            // 각 매개변수 획득
            agent.OnPopped += EndAction;
            BubbleCarrierOptions bubbleCarrierOptions = new(BubbleActivateAnimationSpeed.value, CarrySpeed.value, CarryEase.value, CalculatePath(), BubbleCarrier.RequestSource.Manual);
            agent.CarryManually(bubbleCarrierOptions);
        }
        private void EndAction(BubbleCarrier bubbleCarrier)
        {
            agent.OnPopped -= EndAction;
            EndAction();
        }
        private Vector3[] CalculatePath()
        {
            SplineContainer container = SplineContainer.value;
            Spline spline = container.Spline;
            int count = spline.Count;
            // Two extra slots hold the evaluated start and end around the knots. With 3 knots the
            // path is start, knot 0, knot 1, knot 2, end, which makes 5 points.
            Vector3[] waypoints = new Vector3[count + 2];
            // 시작 지점: Spline 기준 원점의 위치
            waypoints[0] = (Vector3)container.EvaluatePosition(0f);
                
            // 끝 지점: Spline 기준 끝 지점의 위치
            waypoints[^1] = (Vector3)container.EvaluatePosition(1f);

            for (int i = 0; i < count; i++)
            {
                // Knot positions are local to the container, so they are converted to world space
                // to match the evaluated endpoints.
                waypoints[i + 1] = container.transform.TransformPoint(spline[i].Position);
            }
            return waypoints;
        }
    }
}
