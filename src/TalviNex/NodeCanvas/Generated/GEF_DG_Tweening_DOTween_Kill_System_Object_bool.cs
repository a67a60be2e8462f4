/// <summary>
/// 자동 생성된 코드
/// 대상: DG.Tweening.DOTween.Kill
/// </summary>
using System;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas.Generated
{
    /// <summary>
    /// Kills tweens by target or id through DOTween.Kill. It takes the target or id and the
    /// complete flag from the blackboard and stores the returned int in a blackboard variable. The
    /// task has no agent type and finishes in the same execution, failing only when the call
    /// throws.
    /// </summary>
    [Category("✫ TalviNex/DG/Tweening/DOTween")]
    [Name("[GEF] Kill($global::System.Object, $bool) (DOTween)")]
    [Description("[자동 생성됨] DOTween의 메서드 Kill을(를) 호출합니다.\n(DG.Tweening.DOTween)")]
    public class GEF_DG_Tweening_DOTween_Kill_System_Object_bool : ActionTask
    {
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) targetOrId")]
        [Tooltip("'Object' 타입의 인자입니다.")]
        public BBParameter<global::System.Object> Arg_targetOrId;

        [Name("(▼) complete")]
        [Tooltip("'bool' 타입의 인자입니다.")]
        public BBParameter<bool> Arg_complete;

        [Name("(▲) 반환 값")]
        [Tooltip("('int' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
        public BBParameter<int> ReturnTarget;

        protected override string info => $"DOTween.Kill({Arg_targetOrId}, {Arg_complete}) → {ReturnTarget}";

        protected override void OnExecute()
        {
            try
            {
                // targetOrId is typed as object, so any blackboard value can be passed through as
                // the target or id.
                var p0 = Arg_targetOrId.value;
                var p1 = Arg_complete.value;
                var ret = global::DG.Tweening.DOTween.Kill(p0,p1);
                // Whatever int Kill returns, including zero, is stored, and the node still
                // succeeds. Only an exception makes it fail.
                ReturnTarget.value = ret;
                EndAction(true);
            }
            catch (Exception e)
            {
                Debug.LogError($"[GEF : Kill($global::System.Object, $bool)] {(agent != null ? agent.name : "null")}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
            }
        }
    }
}
