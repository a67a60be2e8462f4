/// <summary>
/// 자동 생성된 코드
/// 대상: DG.Tweening.DOTweenAnimation.DOPlayBackwards
/// </summary>
using System;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas.Generated
{
    /// <summary>
    /// Calls DOPlayBackwards on the DOTweenAnimation component the task runs against, letting a
    /// graph run that animation in reverse from an action node. The node finishes in the same
    /// execution: success when the call returns, failure with a logged error when it throws.
    /// </summary>
    [Category("✫ TalviNex/DG/Tweening/DOTweenAnimation")]
    [Name("[GEF] DOPlayBackwards() (DOTweenAnimation)")]
    [Description("[자동 생성됨] DOTweenAnimation의 메서드 DOPlayBackwards을(를) 호출합니다.\n(DG.Tweening.DOTweenAnimation)")]
    public class GEF_DG_Tweening_DOTweenAnimation_DOPlayBackwards : ActionTask<global::DG.Tweening.DOTweenAnimation>
    {
        protected override string info => $"{agentInfo} → DOPlayBackwards()";

        protected override void OnExecute()
        {
            try
            {
                agent.DOPlayBackwards();
                // The node ends right after the call returns, without waiting for the reverse
                // playback to finish.
                EndAction(true);
            }
            catch (Exception e)
            {
                Debug.LogError($"[GEF : DOPlayBackwards()] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
            }
        }
    }
}
