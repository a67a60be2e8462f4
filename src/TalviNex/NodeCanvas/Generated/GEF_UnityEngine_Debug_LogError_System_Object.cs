/*
 * Passes a blackboard value to Debug.LogError from a NodeCanvas action that has no agent, then
 * ends the task with success. If the call throws, that exception is logged and the task fails.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [Category("✫ TalviNex/UnityEngine/Debug")]
    [Name("[GEF] LogError($global::System.Object) (Debug)")]
    [Description("[자동 생성됨] Debug의 메서드 LogError을(를) 호출합니다.\n(UnityEngine.Debug)")]
    public class GEF_UnityEngine_Debug_LogError_System_Object : ActionTask
    {
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) message")]
        [Tooltip("'Object' 타입의 인자입니다.")]
        public BBParameter<System.Object> Arg_message;

        protected override string info
        {
            get
            {
                return "Debug.LogError(" +
                    $"{Arg_message}" + ")";
            }
        }

        // 노드 실행 시 호출되는 메서드
        protected override void OnExecute()
        {
            try
            {
                var __arg1 = Arg_message.value;
                UnityEngine.Debug.LogError(__arg1);
                // The task finishes within the same call, so this node never stays running across
                // frames.
                EndAction(true);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError($"[GEF : LogError($global::System.Object)] {(agent != null ? agent.name : "null")}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
            }
        }
    }
}
