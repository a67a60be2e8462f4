/*
 * Picks the smaller of two blackboard floats with Mathf.Min in a NodeCanvas action without an
 * agent. The result is written to ReturnTarget and the task ends with success. If anything throws,
 * the exception is logged and the task ends in failure.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [Category("✫ TalviNex/UnityEngine/Mathf")]
    [Name("[GEF] Min($float, $float) (Mathf)")]
    [Description("[자동 생성됨] Mathf의 메서드 Min을(를) 호출합니다.\n(UnityEngine.Mathf)")]
    public class GEF_UnityEngine_Mathf_Min_float_float : ActionTask
    {
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) a")]
        [Tooltip("'float' 타입의 인자입니다.")]
        public BBParameter<System.Single> Arg_a;

        [Name("(▼) b")]
        [Tooltip("'float' 타입의 인자입니다.")]
        public BBParameter<System.Single> Arg_b;

        /// <summary>
        /// Written only after Min returns and before EndAction(true), so a failed call leaves the
        /// old value and nodes that follow read the new one.
        /// </summary>
        [Name("(▲) 반환 값")]
        [Tooltip("('float' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
        public BBParameter<System.Single> ReturnTarget;

        protected override string info
        {
            get
            {
                return "Mathf.Min(" +
                    $"{Arg_a}" + ", " +
                    $"{Arg_b}" + ") → " + $"{ReturnTarget}";
            }
        }

        // 노드 실행 시 호출되는 메서드
        protected override void OnExecute()
        {
            // Both inputs are read inside the try, so a failure while reading either one also ends
            // the task in failure.
            try
            {
                var __arg1 = Arg_a.value;
                var __arg2 = Arg_b.value;
                // Min(3.5, -1) gives -1, and Min(2, 2) gives 2.
                var __result = UnityEngine.Mathf.Min(__arg1, __arg2);
                ReturnTarget.value = __result;
                EndAction(true);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError($"[GEF : Min($float, $float)] {(agent != null ? agent.name : "null")}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
            }
        }
    }
}
