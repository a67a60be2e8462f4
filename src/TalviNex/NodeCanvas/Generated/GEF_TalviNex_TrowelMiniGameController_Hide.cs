/*
 * Exposes CircularTimingMiniGameController.Hide as a NodeCanvas action with no arguments. It calls
 * Hide on the bound agent and ends the action in the same call, with success if Hide returns and
 * failure after logging if it throws.
 */
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [ParadoxNotion.Design.Category("✫ TalviNex/TalviNex/CircularTimingMiniGameController")]
    [ParadoxNotion.Design.Name("[GEF] Hide() (TrowelMiniGameController)", 0)]
    [ParadoxNotion.Design.Description("[자동 생성됨] CircularTimingMiniGameController의 메서드 Hide을(를) 호출합니다.\n(TalviNex.CircularTimingMiniGameController)")]
    public class GEF_TalviNex_TrowelMiniGameController_Hide : global::NodeCanvas.Framework.ActionTask<TalviNex.CircularTimingMiniGameController>
    {
        protected override string info
        {
            get { return agentInfo + " → Hide()"; }
        }

        protected override void OnExecute()
        {
            try
            {
                // The node reports success as soon as Hide returns and does not inspect what Hide
                // changed.
                agent.Hide();
                EndAction(true);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : " + "Hide()" + "] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
