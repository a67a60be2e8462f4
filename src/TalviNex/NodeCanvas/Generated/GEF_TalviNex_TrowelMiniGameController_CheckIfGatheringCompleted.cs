/*
 * Asks the bound CircularTimingMiniGameController whether gathering is complete. It writes the
 * returned bool into ReturnTarget and ends the action with success whichever value comes back. An
 * exception is logged and makes the action fail, leaving the output as it was.
 */
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [ParadoxNotion.Design.Category("✫ TalviNex/TalviNex/CircularTimingMiniGameController")]
    [ParadoxNotion.Design.Name("[GEF] CheckIfGatheringCompleted() (TrowelMiniGameController)", 0)]
    [ParadoxNotion.Design.Description("[자동 생성됨] CircularTimingMiniGameController의 메서드 CheckIfGatheringCompleted을(를) 호출합니다.\n(TalviNex.CircularTimingMiniGameController)")]
    public class GEF_TalviNex_TrowelMiniGameController_CheckIfGatheringCompleted : global::NodeCanvas.Framework.ActionTask<TalviNex.CircularTimingMiniGameController>
    {
        /// <summary>
        /// Output for the check's result; the node's own success does not depend on this value.
        /// </summary>
        [ParadoxNotion.Design.Name("(▲) 반환 값", 0)]
        [Tooltip("('bool' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
        public global::NodeCanvas.Framework.BBParameter<bool> ReturnTarget;

        protected override string info
        {
            get { return agentInfo + " → CheckIfGatheringCompleted() → " + ReturnTarget; }
        }

        protected override void OnExecute()
        {
            try
            {
                System.Func<bool> __method = () =>
                {
                    return agent.CheckIfGatheringCompleted();
                };
                // A false result is still a successful run: the answer goes to the blackboard and
                // not to the action's outcome.
                bool __result = __method();
                // Only written when the check returns, so a thrown exception leaves the last
                // stored answer unchanged.
                this.ReturnTarget.value = __result;
                EndAction(true);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : " + "CheckIfGatheringCompleted()" + "] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
