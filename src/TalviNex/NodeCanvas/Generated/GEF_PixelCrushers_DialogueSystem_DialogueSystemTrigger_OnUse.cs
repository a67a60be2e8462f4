/// <summary>
/// 자동 생성된 코드
/// 대상: PixelCrushers.DialogueSystem.DialogueSystemTrigger.OnUse
/// </summary>
using System;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas.Generated
{
    /// <summary>
    /// Triggers the DialogueSystemTrigger the task runs against by calling its OnUse, so a graph
    /// can start whatever that trigger is set up to do. No arguments are passed. The node ends at
    /// once: success when OnUse returns, failure with a logged error when it throws.
    /// </summary>
    [Category("✫ TalviNex/PixelCrushers/DialogueSystem/DialogueSystemTrigger")]
    [Name("[GEF] OnUse() (DialogueSystemTrigger)")]
    [Description("[자동 생성됨] DialogueSystemTrigger의 메서드 OnUse을(를) 호출합니다.\n(PixelCrushers.DialogueSystem.DialogueSystemTrigger)")]
    public class GEF_PixelCrushers_DialogueSystem_DialogueSystemTrigger_OnUse : ActionTask<global::PixelCrushers.DialogueSystem.DialogueSystemTrigger>
    {
        protected override string info => $"{agentInfo} → OnUse()";

        protected override void OnExecute()
        {
            try
            {
                agent.OnUse();
                // The node does not wait for anything OnUse starts; it finishes right after the
                // call returns.
                EndAction(true);
            }
            catch (Exception e)
            {
                Debug.LogError($"[GEF : OnUse()] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
            }
        }
    }
}
