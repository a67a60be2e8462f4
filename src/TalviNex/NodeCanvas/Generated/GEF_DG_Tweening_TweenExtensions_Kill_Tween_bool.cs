/// <summary>
/// 자동 생성된 코드
/// 대상: DG.Tweening.TweenExtensions.Kill
/// </summary>
using System;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas.Generated
{
    /// <summary>
    /// Kills a single tween held in a blackboard variable through TweenExtensions.Kill, with the
    /// complete flag also taken from the blackboard. That variable can be one filled by a DOFade
    /// node. No result is stored, and the node succeeds as soon as the call returns.
    /// </summary>
    [Category("✫ TalviNex/DG/Tweening/TweenExtensions")]
    [Name("[GEF] Kill($Tween, $bool) (TweenExtensions)")]
    [Description("[자동 생성됨] TweenExtensions의 메서드 Kill을(를) 호출합니다.\n(DG.Tweening.TweenExtensions)")]
    public class GEF_DG_Tweening_TweenExtensions_Kill_Tween_bool : ActionTask
    {
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) t")]
        [Tooltip("'Tween' 타입의 인자입니다.")]
        public BBParameter<global::DG.Tweening.Tween> Arg_t;

        [Name("(▼) complete")]
        [Tooltip("'bool' 타입의 인자입니다.")]
        public BBParameter<bool> Arg_complete;

        protected override string info => $"TweenExtensions.Kill({Arg_t}, {Arg_complete})";

        protected override void OnExecute()
        {
            try
            {
                var p0 = Arg_t.value;
                var p1 = Arg_complete.value;
                // This is the extension method called in static form, which is equivalent to
                // p0.Kill(p1).
                global::DG.Tweening.TweenExtensions.Kill(p0,p1);
                EndAction(true);
            }
            catch (Exception e)
            {
                // The agent is optional here, so the log uses the text "null" when there is none.
                Debug.LogError($"[GEF : Kill($Tween, $bool)] {(agent != null ? agent.name : "null")}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
            }
        }
    }
}
