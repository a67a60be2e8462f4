/*
 * Lets a graph trigger a SetNPCActivationAction. OnExecute reads the instigator GameObject from
 * its blackboard parameter once, passes it to Execute through the GameplayIngredients.Callable
 * type, and ends with success. If reading or calling throws, it logs the error and ends with
 * failure.
 */
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [ParadoxNotion.Design.Category("✫ TalviNex/TalviNex/SetNPCActivationAction")]
    [ParadoxNotion.Design.Name("[GEF] Execute($GameObject) (SetNPCActivationAction)", 0)]
    [ParadoxNotion.Design.Description("[자동 생성됨] SetNPCActivationAction의 메서드 Execute을(를) 호출합니다.\n(TalviNex.SetNPCActivationAction)")]
    public class GEF_TalviNex_SetNPCActivationAction_Execute_GameObject : global::NodeCanvas.Framework.ActionTask<TalviNex.SetNPCActivationAction>
    {
        /// <summary>
        /// Input slot for the object passed as the instigator; it can be bound to a blackboard
        /// variable or set directly on the node.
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
                // The parameter is read once, before the call, so the method sees the value the
                // blackboard held when the node started.
                UnityEngine.GameObject __instigator = Arg_instigator.value;
                // The call is made on agent cast to GameplayIngredients.Callable, so it binds to
                // Execute as Callable declares it; if the cast is invalid, the exception is caught
                // below.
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
