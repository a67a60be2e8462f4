/*
 * Reads a spot position into the graph. It calls GetSpotPosition on the bound SelectableSpot,
 * writes the returned Vector3 into the blackboard parameter chosen as ReturnTarget, and then ends
 * the action with success. On an exception it logs the error and fails without writing anything.
 */
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [ParadoxNotion.Design.Category("✫ TalviNex/TalviNex/SelectableSpot")]
    [ParadoxNotion.Design.Name("[GEF] GetSpotPosition() (SelectableSpot)", 0)]
    [ParadoxNotion.Design.Description("[자동 생성됨] SelectableSpot의 메서드 GetSpotPosition을(를) 호출합니다.\n(TalviNex.SelectableSpot)")]
    public class GEF_TalviNex_SelectableSpot_GetSpotPosition : global::NodeCanvas.Framework.ActionTask<TalviNex.SelectableSpot>
    {
        /// <summary>
        /// Output slot, where the graph chooses which blackboard variable receives the position.
        /// </summary>
        [ParadoxNotion.Design.Name("(▲) 반환 값", 0)]
        [Tooltip("('Vector3' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
        public global::NodeCanvas.Framework.BBParameter<UnityEngine.Vector3> ReturnTarget;

        protected override string info
        {
            get { return agentInfo + " → GetSpotPosition() → " + ReturnTarget; }
        }

        protected override void OnExecute()
        {
            try
            {
                // The lambda only forwards to the agent; the call happens on the next line, inside
                // the try.
                System.Func<UnityEngine.Vector3> __method = () =>
                {
                    return agent.GetSpotPosition();
                };
                UnityEngine.Vector3 __result = __method();
                // Written only after the call returns, so a failed call leaves the target variable
                // with its previous value, for example an earlier (1, 0, 2) stays (1, 0, 2).
                this.ReturnTarget.value = __result;
                EndAction(true);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : " + "GetSpotPosition()" + "] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
