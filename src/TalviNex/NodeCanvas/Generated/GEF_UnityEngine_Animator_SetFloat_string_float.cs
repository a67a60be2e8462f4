/*
 * Exposes Animator.SetFloat as a NodeCanvas action whose agent is the Animator. Both blackboard
 * parameters are read when the node runs and passed to the call. The task then ends with success
 * in the same call. If anything throws, the exception is logged and the task ends with failure.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [Category("✫ TalviNex/UnityEngine/Animator")]
    [Name("[GEF] SetFloat($string, $float) (Animator)")]
    [Description("[자동 생성됨] Animator의 메서드 SetFloat을(를) 호출합니다.\n(UnityEngine.Animator)")]
    public class GEF_UnityEngine_Animator_SetFloat_string_float : ActionTask<UnityEngine.Animator>
    {
        /// <summary>
        /// Arg_name selects the Animator parameter by its name, and Arg_value is the float written
        /// to it.
        /// </summary>
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) name")]
        [Tooltip("'string' 타입의 인자입니다.")]
        public BBParameter<System.String> Arg_name;

        [Name("(▼) value")]
        [Tooltip("'float' 타입의 인자입니다.")]
        public BBParameter<System.Single> Arg_value;

        protected override string info
        {
            get
            {
                return base.agentInfo + " → SetFloat(" +
                    $"{Arg_name}" + ", " +
                    $"{Arg_value}" + ")";
            }
        }

        // 노드 실행 시 호출되는 메서드
        protected override void OnExecute()
        {
            try
            {
                // Both values are read inside the try, so an error while reading a parameter also
                // ends the task with failure.
                var __arg1 = Arg_name.value;
                var __arg2 = Arg_value.value;
                agent.SetFloat(__arg1, __arg2);
                EndAction(true);
            }
            catch (System.Exception e)
            {
                // The message and stack trace go to the Unity console, and EndAction(false) then
                // reports failure so the graph does not wait on this node.
                UnityEngine.Debug.LogError($"[GEF : SetFloat($string, $float)] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
            }
        }
    }
}
