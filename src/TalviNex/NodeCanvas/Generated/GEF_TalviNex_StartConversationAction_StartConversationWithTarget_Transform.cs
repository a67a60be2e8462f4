/*
 * Starts a conversation with a given Transform. OnExecute reads the target from its blackboard
 * parameter and calls StartConversationWithTarget on the bound StartConversationAction. It reports
 * success as soon as that call returns; it does not wait for the conversation itself. If the call
 * throws, the error is logged and the action fails.
 */
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [ParadoxNotion.Design.Category("✫ TalviNex/TalviNex/StartConversationAction")]
    [ParadoxNotion.Design.Name("[GEF] StartConversationWithTarget($Transform) (StartConversationAction)", 0)]
    [ParadoxNotion.Design.Description("[자동 생성됨] StartConversationAction의 메서드 StartConversationWithTarget을(를) 호출합니다.\n(TalviNex.StartConversationAction)")]
    public class GEF_TalviNex_StartConversationAction_StartConversationWithTarget_Transform : global::NodeCanvas.Framework.ActionTask<TalviNex.StartConversationAction>
    {
        /// <summary>
        /// Target input; it may be linked to a blackboard variable, and null is passed through
        /// unchecked.
        /// </summary>
        [ParadoxNotion.Design.Header("입력")]
        [ParadoxNotion.Design.Name("(▼) target", 0)]
        [Tooltip("'Transform' 타입의 인자입니다.")]
        public global::NodeCanvas.Framework.BBParameter<UnityEngine.Transform> Arg_target;

        protected override string info
        {
            get { return agentInfo + " → StartConversationWithTarget(" + Arg_target + ")"; }
        }

        protected override void OnExecute()
        {
            try
            {
                UnityEngine.Transform __target = Arg_target.value;
                System.Action<UnityEngine.Transform> __method = (target) =>
                {
                    agent.StartConversationWithTarget(target);
                };
                __method(__target);
                // Success here only means the call returned; anything the conversation does
                // afterwards is outside this node.
                EndAction(true);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : " + "StartConversationWithTarget($Transform)" + "] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
