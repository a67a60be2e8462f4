/*
 * Samples the agent BezierSpline at fraction Percent, writes the resulting point to the
 * blackboard, then ends successfully.
 */
using NodeCanvas.Framework;

using ParadoxNotion.Design;

using SplineEditor;

using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{

    [Category("✫ TalviNex/Getter")]
    [Description("Spline의 Point를 가져옵니다.")]
    public class GetSplinePoint : ActionTask<BezierSpline>
    {
        public BBParameter<float> Percent;
        public BBParameter<Vector3> Point;

        /// <summary>
        /// Falls back to the type name when no agent is bound, so the inspector label still
        /// renders.
        /// </summary>
        private string _bezierSplineName => agent != null ? agent.name : typeof(BezierSpline).ToString();

        protected override string info
        {
            get
            {
                return $"{_bezierSplineName} 의 경로 중 {Percent.value * 100}% 위치의 Point를 가져옵니다.";
            }
        }

        protected override void OnExecute()
        {
            var point = agent.GetPoint(Percent.value);
            Point.SetValue(point);
            EndAction(true);
        }
    }
}
