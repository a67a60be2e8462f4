/*
 * Calls Save on the SelectedScheduleSaver component that is this task's agent, as a NodeCanvas
 * action that finishes in a single call: success if Save returns, failure after logging if it
 * throws.
 */
using System;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [Category("✫ TalviNex/SelectedScheduleSaver")]
    [Name("[GEF] Save() (SelectedScheduleSaver)")]
    [Description("[자동 생성됨] SelectedScheduleSaver의 메서드 Save을(를) 호출합니다.\n(SelectedScheduleSaver)")]
    public class GEF_SelectedScheduleSaver_Save : ActionTask<global::SelectedScheduleSaver>
    {
        protected override string info
        {
            // agentInfo shows the agent binding in the editor, followed by the method this task
            // calls.
            get { return base.agentInfo + " → Save()"; }
        }

        protected override void OnExecute()
        {
            try
            {
                agent.Save();
                EndAction(true);
            }
            catch (Exception e)
            {
                Debug.LogError("[GEF : Save()] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
