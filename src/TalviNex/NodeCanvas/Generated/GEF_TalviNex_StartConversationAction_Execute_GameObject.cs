/*
 * Lets a graph run a StartConversationAction through its common Execute entry point. OnExecute
 * takes the instigator GameObject from the blackboard, calls Execute on the agent viewed as
 * GameplayIngredients.Callable, and ends with success. An exception from either step is logged and
 * ends the action with failure.
 */
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [ParadoxNotion.Design.Category("✫ TalviNex/TalviNex/StartConversationAction")]
    [ParadoxNotion.Design.Name("[GEF] Execute($GameObject) (StartConversationAction)", 0)]
    [ParadoxNotion.Design.Description("[자동 생성됨] StartConversationAction의 메서드 Execute을(를) 호출합니다.\n(TalviNex.StartConversationAction)")]
    public class GEF_TalviNex_StartConversationAction_Execute_GameObject : global::NodeCanvas.Framework.ActionTask<TalviNex.StartConversationAction>
    {
        /// <summary>
        /// Instigator input; whatever it holds, including null, is forwarded to Execute without
        /// checks.
        /// </summary>
        [ParadoxNotion.Design.Header("입력")]
        [ParadoxNotion.Design.Name("(▼) instigator", 0)]
        [Tooltip("'GameObject' 타입의 인자입니다.")]
        public global::NodeCanvas.Framework.BBParameter<UnityEngine.GameObject> Arg_instigator;

        protected override string info
        {
            get { return agentInfo + " → Execute(" + Arg_instigator + ")"; }
        }

        protected override void OnExecute()
        {
            try
            {
                // Read up front, so a change to the blackboard during the call does not alter the
                // argument.
                UnityEngine.GameObject __instigator = Arg_instigator.value;
                // Execute is called through the Callable type, not StartConversationAction's own
                // members, so it binds the way Callable declares it.
                System.Action<UnityEngine.GameObject> __method = (instigator) =>
                {
                    ((GameplayIngredients.Callable)agent).Execute(instigator);
                };
                __method(__instigator);
                EndAction(true);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : " + "Execute($GameObject)" + "] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
