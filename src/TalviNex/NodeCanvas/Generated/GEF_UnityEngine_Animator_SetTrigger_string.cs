/*
 * Exposes Animator.SetTrigger as a NodeCanvas action on an Animator agent. The trigger name is
 * read from the blackboard, the trigger is set, and the task ends with success in the same call.
 * If anything throws, the exception is logged and the task fails.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [Category("✫ TalviNex/UnityEngine/Animator")]
    [Name("[GEF] SetTrigger($string) (Animator)")]
    [Description("[자동 생성됨] Animator의 메서드 SetTrigger을(를) 호출합니다.\n(UnityEngine.Animator)")]
    public class GEF_UnityEngine_Animator_SetTrigger_string : ActionTask<UnityEngine.Animator>
    {
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) name")]
        [Tooltip("'string' 타입의 인자입니다.")]
        public BBParameter<System.String> Arg_name;

        protected override string info
        {
            get
            {
                return base.agentInfo + " → SetTrigger(" +
                    $"{Arg_name}" + ")";
            }
        }

        // 노드 실행 시 호출되는 메서드
        protected override void OnExecute()
        {
            try
            {
                // The name is read inside the try, so an error while reading it also ends in
                // failure.
                var __arg1 = Arg_name.value;
                agent.SetTrigger(__arg1);
                EndAction(true);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError($"[GEF : SetTrigger($string)] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
            }
        }
    }
}
