/*
 * Fetches a StatusEffectHandler for a GameObject by calling the static
 * StatusEffectUtility.GetStatusEffectHandler. The class derives from the plain ActionTask, so the
 * node needs no agent. OnExecute reads the subject from its input, calls the static method, stores
 * the result in ReturnTarget and succeeds. If anything throws, it logs the error and fails, with
 * no change to the output.
 */
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [ParadoxNotion.Design.Category("✫ TalviNex/TalviNex/StatusEffectUtility")]
    [ParadoxNotion.Design.Name("[GEF] GetStatusEffectHandler($GameObject) (StatusEffectUtility)", 0)]
    [ParadoxNotion.Design.Description("[자동 생성됨] StatusEffectUtility의 메서드 GetStatusEffectHandler을(를) 호출합니다.\n(TalviNex.StatusEffectUtility)")]
    public class GEF_TalviNex_StatusEffectUtility_GetStatusEffectHandler_GameObject : global::NodeCanvas.Framework.ActionTask
    {
        /// <summary>
        /// Subject input; this is the only object the lookup works from, since no agent is
        /// involved.
        /// </summary>
        [ParadoxNotion.Design.Header("입력")]
        [ParadoxNotion.Design.Name("(▼) subject", 0)]
        [Tooltip("'GameObject' 타입의 인자입니다.")]
        public global::NodeCanvas.Framework.BBParameter<UnityEngine.GameObject> Arg_subject;
        /// <summary>
        /// Output slot for the found handler; a null result is written as is, and the action still
        /// reports success.
        /// </summary>
        [ParadoxNotion.Design.Name("(▲) 반환 값", 0)]
        [Tooltip("('StatusEffectHandler' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
        public global::NodeCanvas.Framework.BBParameter<TalviNex.StatusEffectHandler> ReturnTarget;

        protected override string info
        {
            // The summary names the static method and class rather than agentInfo, since there is
            // no agent to describe.
            get { return "StatusEffectUtility.GetStatusEffectHandler(" + Arg_subject + ") → " + ReturnTarget; }
        }

        protected override void OnExecute()
        {
            try
            {
                UnityEngine.GameObject __subject = Arg_subject.value;
                System.Func<UnityEngine.GameObject, TalviNex.StatusEffectHandler> __method = (subject) =>
                {
                    // A static call, so it works the same whether or not the graph has an agent
                    // bound.
                    return TalviNex.StatusEffectUtility.GetStatusEffectHandler(subject);
                };
                TalviNex.StatusEffectHandler __result = __method(__subject);
                // Assigned after the call returns, so a throwing lookup leaves the previous
                // handler in this variable.
                this.ReturnTarget.value = __result;
                EndAction(true);
            }
            catch (System.Exception e)
            {
                // This node has no typed agent, so agent.name is read only when one is bound and the
                // logging line itself cannot throw.
                UnityEngine.Debug.LogError("[GEF : " + "GetStatusEffectHandler($GameObject)" + "] " + (agent != null ? agent.name : "null") + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
