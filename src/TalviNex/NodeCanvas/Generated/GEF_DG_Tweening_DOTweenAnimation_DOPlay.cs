/// <summary>
/// 자동 생성된 코드
/// 대상: DG.Tweening.DOTweenAnimation.DOPlay
/// </summary>
using System;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas.Generated
{
    /// <summary>
    /// Calls DOPlay on the DOTweenAnimation component the task runs against, so a NodeCanvas graph
    /// can start that animation from an action node. The node ends in the same execution: success
    /// when the call returns, failure with a logged error when it throws.
    /// </summary>
    [Category("✫ TalviNex/DG/Tweening/DOTweenAnimation")]
    [Name("[GEF] DOPlay() (DOTweenAnimation)")]
    [Description("[자동 생성됨] DOTweenAnimation의 메서드 DOPlay을(를) 호출합니다.\n(DG.Tweening.DOTweenAnimation)")]
    public class GEF_DG_Tweening_DOTweenAnimation_DOPlay : ActionTask<global::DG.Tweening.DOTweenAnimation>
    {
        protected override string info => $"{agentInfo} → DOPlay()";

        protected override void OnExecute()
        {
            try
            {
                agent.DOPlay();
                // The node does not wait for the tween to finish; it ends as soon as DOPlay
                // returns.
                EndAction(true);
            }
            catch (Exception e)
            {
                Debug.LogError($"[GEF : DOPlay()] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
            }
        }
    }
}
