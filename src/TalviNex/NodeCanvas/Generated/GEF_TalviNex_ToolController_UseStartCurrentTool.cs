/*
 * Exposes ToolController.UseStartCurrentTool as a NodeCanvas action. It calls the method on the
 * bound agent once and ends in the same call, succeeding if the call returns and failing after
 * logging if it throws. The node does not wait for the tool use to end.
 */
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [ParadoxNotion.Design.Category("✫ TalviNex/TalviNex/ToolController")]
    [ParadoxNotion.Design.Name("[GEF] UseStartCurrentTool() (ToolController)", 0)]
    [ParadoxNotion.Design.Description("[자동 생성됨] ToolController의 메서드 UseStartCurrentTool을(를) 호출합니다.\n(TalviNex.ToolController)")]
    public class GEF_TalviNex_ToolController_UseStartCurrentTool : global::NodeCanvas.Framework.ActionTask<TalviNex.ToolController>
    {
        protected override string info
        {
            get { return agentInfo + " → UseStartCurrentTool()"; }
        }

        protected override void OnExecute()
        {
            try
            {
                // Any exception from this call is caught below, logged, and turned into a failed
                // action.
                agent.UseStartCurrentTool();
                EndAction(true);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : " + "UseStartCurrentTool()" + "] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
