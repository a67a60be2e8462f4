/*
 * Emits particles from the ParticleSystem agent of a NodeCanvas action, taking the count from a
 * blackboard int. The task succeeds right after the call. If anything throws, the exception is
 * logged and the task fails.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [Category("✫ TalviNex/UnityEngine/ParticleSystem")]
    [Name("[GEF] Emit($int) (ParticleSystem)")]
    [Description("[자동 생성됨] ParticleSystem의 메서드 Emit을(를) 호출합니다.\n(UnityEngine.ParticleSystem)")]
    public class GEF_UnityEngine_ParticleSystem_Emit_int : ActionTask<UnityEngine.ParticleSystem>
    {
        /// <summary>
        /// The count is read each time the node runs, so a blackboard change takes effect on the
        /// next execution.
        /// </summary>
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) count")]
        [Tooltip("'int' 타입의 인자입니다.")]
        public BBParameter<System.Int32> Arg_count;

        protected override string info
        {
            get
            {
                return base.agentInfo + " → Emit(" +
                    $"{Arg_count}" + ")";
            }
        }

        // 노드 실행 시 호출되는 메서드
        protected override void OnExecute()
        {
            try
            {
                var __arg1 = Arg_count.value;
                // Emit(5) spawns five particles at once, independent of the system's own emission
                // rate, and a count of 0 emits nothing.
                agent.Emit(__arg1);
                EndAction(true);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError($"[GEF : Emit($int)] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
            }
        }
    }
}
