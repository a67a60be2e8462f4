/*
 * Wraps RepeatedlyHittable.InvokeRepeatedlyHittingSuccessEvent as a NodeCanvas action with no
 * inputs or outputs. It calls the method on the bound agent and ends within OnExecute. It reports
 * success if the call returns, and logs and reports failure if it throws.
 */
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [ParadoxNotion.Design.Category("✫ TalviNex/TalviNex/RepeatedlyHittable")]
    [ParadoxNotion.Design.Name("[GEF] InvokeRepeatedlyHittingSuccessEvent() (RepeatedlyHittable)", 0)]
    [ParadoxNotion.Design.Description("[자동 생성됨] RepeatedlyHittable의 메서드 InvokeRepeatedlyHittingSuccessEvent을(를) 호출합니다.\n(TalviNex.RepeatedlyHittable)")]
    public class GEF_TalviNex_RepeatedlyHittable_InvokeRepeatedlyHittingSuccessEvent : global::NodeCanvas.Framework.ActionTask<TalviNex.RepeatedlyHittable>
    {
        protected override string info
        {
            get { return agentInfo + " → InvokeRepeatedlyHittingSuccessEvent()"; }
        }

        /// <summary>
        /// NodeCanvas runs this when the action starts, and it ends the action before returning, so
        /// the node never stays in the running state across frames.
        /// </summary>
        protected override void OnExecute()
        {
            try
            {
                agent.InvokeRepeatedlyHittingSuccessEvent();
                // Only reached when the call returns normally; a throw skips it, and the catch
                // ends the action with false instead.
                EndAction(true);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : " + "InvokeRepeatedlyHittingSuccessEvent()" + "] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
