/// <summary>
/// 자동 생성된 코드
/// 대상: DG.Tweening.DOTweenAnimation.DOPlayForward
/// </summary>
using System;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas.Generated
{
    /// <summary>
    /// Calls DOPlayForward on the DOTweenAnimation component the task runs against, letting a graph
    /// run that animation forward from an action node. The node finishes in the same execution:
    /// success when the call returns, failure with a logged error when it throws.
    /// </summary>
    [Category("✫ TalviNex/DG/Tweening/DOTweenAnimation")]
    [Name("[GEF] DOPlayForward() (DOTweenAnimation)")]
    [Description("[자동 생성됨] DOTweenAnimation의 메서드 DOPlayForward을(를) 호출합니다.\n(DG.Tweening.DOTweenAnimation)")]
    public class GEF_DG_Tweening_DOTweenAnimation_DOPlayForward : ActionTask<global::DG.Tweening.DOTweenAnimation>
    {
        protected override string info => $"{agentInfo} → DOPlayForward()";

        protected override void OnExecute()
        {
            try
            {
                agent.DOPlayForward();
                // The node ends right after the call returns, without waiting for the forward
                // playback to finish.
                EndAction(true);
            }
            catch (Exception e)
            {
                Debug.LogError($"[GEF : DOPlayForward()] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
            }
        }
    }
}
