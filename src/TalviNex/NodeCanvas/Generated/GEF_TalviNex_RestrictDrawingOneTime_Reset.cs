/*
 * Turns RestrictDrawingOneTime.Reset into a NodeCanvas action that takes no arguments. It calls
 * Reset on the bound agent and ends the action at once, with success if the call returns and
 * failure after logging if it throws.
 */
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [ParadoxNotion.Design.Category("✫ TalviNex/TalviNex/RestrictDrawingOneTime")]
    [ParadoxNotion.Design.Name("[GEF] Reset() (RestrictDrawingOneTime)", 0)]
    [ParadoxNotion.Design.Description("[자동 생성됨] RestrictDrawingOneTime의 메서드 Reset을(를) 호출합니다.\n(TalviNex.RestrictDrawingOneTime)")]
    public class GEF_TalviNex_RestrictDrawingOneTime_Reset : global::NodeCanvas.Framework.ActionTask<TalviNex.RestrictDrawingOneTime>
    {
        protected override string info
        {
            get { return agentInfo + " → Reset()"; }
        }

        protected override void OnExecute()
        {
            try
            {
                // Any exception from Reset, including one caused by a missing agent, lands in the
                // catch below rather than escaping into the graph.
                agent.Reset();
                EndAction(true);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : " + "Reset()" + "] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
