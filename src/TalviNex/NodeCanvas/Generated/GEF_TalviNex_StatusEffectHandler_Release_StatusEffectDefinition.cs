/*
 * Lets a graph release a status effect. OnExecute reads a StatusEffectDefinition from its input
 * parameter and passes it to Release on the bound StatusEffectHandler. The action then succeeds.
 * If Release throws, for example because of the value it was given, the node logs the exception
 * and fails.
 */
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [ParadoxNotion.Design.Category("✫ TalviNex/TalviNex/StatusEffectHandler")]
    [ParadoxNotion.Design.Name("[GEF] Release($StatusEffectDefinition) (StatusEffectHandler)", 0)]
    [ParadoxNotion.Design.Description("[자동 생성됨] StatusEffectHandler의 메서드 Release을(를) 호출합니다.\n(TalviNex.StatusEffectHandler)")]
    public class GEF_TalviNex_StatusEffectHandler_Release_StatusEffectDefinition : global::NodeCanvas.Framework.ActionTask<TalviNex.StatusEffectHandler>
    {
        /// <summary>
        /// Input naming which definition to release; the graph supplies it directly or through a
        /// blackboard variable.
        /// </summary>
        [ParadoxNotion.Design.Header("입력")]
        [ParadoxNotion.Design.Name("(▼) definition", 0)]
        [Tooltip("'StatusEffectDefinition' 타입의 인자입니다.")]
        public global::NodeCanvas.Framework.BBParameter<TalviNex.StatusEffectDefinition> Arg_definition;

        protected override string info
        {
            get { return agentInfo + " → Release(" + Arg_definition + ")"; }
        }

        protected override void OnExecute()
        {
            try
            {
                // The definition is fetched once, so a single Release call sees one consistent
                // value.
                TalviNex.StatusEffectDefinition __definition = Arg_definition.value;
                System.Action<TalviNex.StatusEffectDefinition> __method = (definition) =>
                {
                    agent.Release(definition);
                };
                __method(__definition);
                // Success is reported only once Release has returned; nothing else from the agent
                // is checked.
                EndAction(true);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : " + "Release($StatusEffectDefinition)" + "] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
