/*
 * Limits which tools a ToolController offers. OnExecute reads a TalviNex.Tool.Type value from its
 * input and passes it to RestrictAvailableToolsWithinArguments on the bound agent, then succeeds.
 * The ReleaseRestrictedTools node calls the agent's method with that name. Any exception is logged
 * and ends the action with failure.
 */
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [ParadoxNotion.Design.Category("✫ TalviNex/TalviNex/ToolController")]
    [ParadoxNotion.Design.Name("[GEF] RestrictAvailableToolsWithinArguments($Type) (ToolController)", 0)]
    [ParadoxNotion.Design.Description("[자동 생성됨] ToolController의 메서드 RestrictAvailableToolsWithinArguments을(를) 호출합니다.\n(TalviNex.ToolController)")]
    public class GEF_TalviNex_ToolController_RestrictAvailableToolsWithinArguments_Type : global::NodeCanvas.Framework.ActionTask<TalviNex.ToolController>
    {
        /// <summary>
        /// Input holding the tool type or types allowed; its value is forwarded unchanged, with no
        /// checks here.
        /// </summary>
        [ParadoxNotion.Design.Header("입력")]
        [ParadoxNotion.Design.Name("(▼) availableToolTypes", 0)]
        [Tooltip("'Type' 타입의 인자입니다.")]
        public global::NodeCanvas.Framework.BBParameter<TalviNex.Tool.Type> Arg_availableToolTypes;

        protected override string info
        {
            get { return agentInfo + " → RestrictAvailableToolsWithinArguments(" + Arg_availableToolTypes + ")"; }
        }

        protected override void OnExecute()
        {
            try
            {
                // Read once before the call, so the agent gets the value the blackboard held when
                // the node started.
                TalviNex.Tool.Type __availableToolTypes = Arg_availableToolTypes.value;
                System.Action<TalviNex.Tool.Type> __method = (availableToolTypes) =>
                {
                    agent.RestrictAvailableToolsWithinArguments(availableToolTypes);
                };
                __method(__availableToolTypes);
                // Success means the call returned; the node does not read back which tools remain
                // available.
                EndAction(true);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : " + "RestrictAvailableToolsWithinArguments($Type)" + "] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
