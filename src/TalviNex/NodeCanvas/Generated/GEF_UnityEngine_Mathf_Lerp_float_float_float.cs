/*
 * Interpolates between two blackboard floats with Mathf.Lerp in a NodeCanvas action without an
 * agent. The values a, b and t are read in order and the result goes to ReturnTarget. The task
 * then ends with success. If anything throws, the exception is logged and the task fails instead.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [Category("✫ TalviNex/UnityEngine/Mathf")]
    [Name("[GEF] Lerp($float, $float, $float) (Mathf)")]
    [Description("[자동 생성됨] Mathf의 메서드 Lerp을(를) 호출합니다.\n(UnityEngine.Mathf)")]
    public class GEF_UnityEngine_Mathf_Lerp_float_float_float : ActionTask
    {
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) a")]
        [Tooltip("'float' 타입의 인자입니다.")]
        public BBParameter<System.Single> Arg_a;

        [Name("(▼) b")]
        [Tooltip("'float' 타입의 인자입니다.")]
        public BBParameter<System.Single> Arg_b;

        /// <summary>
        /// Mathf.Lerp clamps t to 0..1, so any t outside that range returns a or b.
        /// </summary>
        [Name("(▼) t")]
        [Tooltip("'float' 타입의 인자입니다.")]
        public BBParameter<System.Single> Arg_t;

        [Name("(▲) 반환 값")]
        [Tooltip("('float' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
        public BBParameter<System.Single> ReturnTarget;

        protected override string info
        {
            get
            {
                return "Mathf.Lerp(" +
                    $"{Arg_a}" + ", " +
                    $"{Arg_b}" + ", " +
                    $"{Arg_t}" + ") → " + $"{ReturnTarget}";
            }
        }

        // 노드 실행 시 호출되는 메서드
        protected override void OnExecute()
        {
            try
            {
                var __arg1 = Arg_a.value;
                var __arg2 = Arg_b.value;
                var __arg3 = Arg_t.value;
                // With a = 10 and b = 20, t = 0.25 gives 10 + (20 - 10) * 0.25 = 12.5. A t of -1
                // gives 10, and a t of 3 gives 20.
                var __result = UnityEngine.Mathf.Lerp(__arg1, __arg2, __arg3);
                ReturnTarget.value = __result;
                // Success is reported after ReturnTarget is written, so nodes that follow read the
                // new value.
                EndAction(true);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError($"[GEF : Lerp($float, $float, $float)] {(agent != null ? agent.name : "null")}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
            }
        }
    }
}
