/*
 * Reads a GrabbableObject's EstimatedThrowingDestination into SaveAs. It succeeds when Target is
 * set and fails otherwise, and its info text reflects that state at play time.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex.Grabbing;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Getter")]
    [Description("GrabbableObject로부터 던지기 목표 지점 좌표를 반환하는 액션 태스크")]
    public class GetEstimatedThrowingDestination : ActionTask {
        public BBParameter<GrabbableObject> Target;

        public BBParameter<Vector3> SaveAs;

        /// <summary>
        /// Valid only means the parameter is bound and not null.
        /// </summary>
        private bool _isValidTarget => !Target.isNoneOrNull;

        protected override string info
        {
            get
            {
                // Outside play mode the generic text is shown, because Target.value may not be
                // resolved yet.
                if (!Application.isPlaying)
                {
                    return "Target(GrabbableObject) 으로부터 던지기 목표 지점 찾아 SaveAs 변수에 저장합니다.";
                }
                else if (_isValidTarget)
                {
                    return Target.value.gameObject.name + "(GrabbableObject)로 부터 던지기 목표 지점 찾아 SaveAs 변수에 저장합니다.";
                }
                else
                {
                    return "Target 변수에 유효한 GrabbableObject를 할당해주세요.";
                }
            }
        }

        protected override void OnExecute() {
            // Vector3.negativeInfinity marks a failed lookup. A caller reading SaveAs should check
            // the task result first.
            SaveAs.value = _isValidTarget ? Target.value.EstimatedThrowingDestination : Vector3.negativeInfinity;
            EndAction(_isValidTarget);
        }
    }
}
