/*
 * Exposes ToolController.UseEndCurrentTool as a NodeCanvas action. It calls the method on the
 * bound agent once and ends immediately, with success if the call returns and failure after
 * logging if it throws. Its counterpart, UseStartCurrentTool, has its own node.
 */
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [ParadoxNotion.Design.Category("✫ TalviNex/TalviNex/ToolController")]
    [ParadoxNotion.Design.Name("[GEF] UseEndCurrentTool() (ToolController)", 0)]
    [ParadoxNotion.Design.Description("[자동 생성됨] ToolController의 메서드 UseEndCurrentTool을(를) 호출합니다.\n(TalviNex.ToolController)")]
    public class GEF_TalviNex_ToolController_UseEndCurrentTool : global::NodeCanvas.Framework.ActionTask<TalviNex.ToolController>
    {
        protected override string info
        {
            get { return agentInfo + " → UseEndCurrentTool()"; }
        }

        protected override void OnExecute()
        {
            try
            {
                // Failure inside this call is reported to the graph only through EndAction(false)
                // and the log line.
                agent.UseEndCurrentTool();
                EndAction(true);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : " + "UseEndCurrentTool()" + "] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
